/*
 * Process-wide state for hover-driven menus: the highlighted item, the menu under the mouse, and a
 * close-up timer target. The target is a dropped-down item that is closed after the first visible
 * popup's PopupDelay unless the highlight moves back into its submenu. Changing the highlight or
 * the mouse menu recomputes the target from the visible-popup list. Changing the target stops the
 * old timer, refreshes item states and starts a new timer. Popup menus call CloseUp when closing
 * and items call CheckItemBeforeDeletion, so no stale references remain.
 */
using System;
using System.Windows;
using System.Windows.Threading;

namespace DevExpress.AgMenu.Internal {
	public static class CloseUpController {
		static DispatcherTimer closeUpTimer;
		static AgMenuItemBase closeUpTimerTarget, highlightedItem;
		static AgMenuBase mouseSelectedMenu;
		static AgMenuItemBase CloseUpTimerTarget { get { return closeUpTimerTarget; } }
		internal static AgMenuItemBase HighlightedItem { get { return highlightedItem; } }
		internal static AgMenuBase MouseSelectedMenu {
			get { return mouseSelectedMenu; }
			set {
				// An unchanged value skips the recomputation.
				if(mouseSelectedMenu == value) return;
				mouseSelectedMenu = value;
				CheckSubMenusToCloseUp();
			}
		}
		static void CheckHighlightedItemAndMenuBeforeHiding(AgMenuBase menu) {
			// Drops references into a menu that is being hidden.
			if(HighlightedItem != null && HighlightedItem.Menu == menu)
				SetHighlightedItem(null);
			if(MouseSelectedMenu == menu)
				MouseSelectedMenu = null;
		}
		internal static void CloseUp(AgPopupMenu menu) {
			CheckHighlightedItemAndMenuBeforeHiding(menu);
			// Cancels a pending close whose target is this menu's owning item.
			if(menu.PopupElement is AgMenuItemBase && menu.PopupElement == CloseUpTimerTarget) SetCloseUpTimerTarget(null);
		}
		/// <summary>
		/// Returns null unless the chain is hover-driven. It walks visible popups from newest to
		/// oldest and stops at a root or at the menu under the mouse; the last owner item found
		/// that is not highlighted wins. Example: visible A, B, C with the mouse over A gives C's
		/// owner, then B's owner, then stops, so the result is B's owner.
		/// </summary>
		static AgMenuItemBase GetNewCloseUpTimerTarget() {
			if(AgPopupMenu.VisiblePopupMenuCount == 0) return null;
			var menu = AgPopupMenu.GetVisiblePopupMenu(0);
			if(menu.IsRootMenu || menu.ParentMenu.OpenSubMenuOnClick) return null;
			AgMenuItemBase target = null;
			for(int i = AgPopupMenu.VisiblePopupMenuCount - 1; i >= 0; i--) {
				menu = AgPopupMenu.GetVisiblePopupMenu(i);
				if(menu.IsRootMenu || menu == MouseSelectedMenu) break;
				if(menu.PopupElement is AgMenuItemBase && menu.PopupElement != HighlightedItem)
					target = menu.PopupElement as AgMenuItemBase;
			}
			return target;
		}
		/// <summary>
		/// Walks up ParentItem links; returns true when the item or one of its ancestors belongs to
		/// the menu.
		/// </summary>
		static bool FindParentMenuForSelectedItem(AgMenuItemBase item, AgMenuBase menu) {
			if(item == null || menu == null) return false;
			if(item.Menu == menu) return true;
			return FindParentMenuForSelectedItem(item.ParentItem, menu);
		}
		static void OnCloseUpTimerTick(object sender, EventArgs e) {
			StopCloseUpTimer();
			if(CloseUpTimerTarget != null) {
				// On a tick the target is closed, unless the highlighted item sits inside its
				// submenu chain.
				if(HighlightedItem == null || !FindParentMenuForSelectedItem(HighlightedItem, CloseUpTimerTarget.SubMenu)) {
					CloseUpTimerTarget.IsDroppedDown = false;
					SetCloseUpTimerTarget(null);
				}
			}
		}
		static void StartCloseUpTimer() {
			// Throws if a timer already runs or no popup is visible; SetCloseUpTimerTarget stops
			// the old timer before calling this.
			if(closeUpTimer != null || AgPopupMenu.VisiblePopupMenuCount == 0) throw new Exception("StartCloseUpTimer requires not fit");
			TimeSpan delay = AgPopupMenu.GetVisiblePopupMenu(0).PopupDelay;
			// A zero delay closes synchronously, inside this call.
			if(delay == TimeSpan.Zero) {
				OnCloseUpTimerTick(null, null);
				return;
			}
			closeUpTimer = new DispatcherTimer();
			closeUpTimer.Interval = delay;
			closeUpTimer.Tick += OnCloseUpTimerTick;
			closeUpTimer.Start();
		}
		static void StopCloseUpTimer() {
			if(closeUpTimer == null) return;
			closeUpTimer.Stop();
			// Clearing the field lets the guard in StartCloseUpTimer pass next time.
			closeUpTimer = null;
		}
		internal static bool IsTargetForClosingUp(AgMenuItemBase item) {
			return item == CloseUpTimerTarget;
		}
		internal static void CheckItemBeforeDeletion(AgMenuItemBase item) {
			item.IsDroppedDown = false;
			// Assigned directly, skipping the state refresh and recomputation that
			// SetHighlightedItem would run.
			if(item == HighlightedItem) highlightedItem = null;
			if(item == CloseUpTimerTarget) {
				StopCloseUpTimer();
				closeUpTimerTarget = null;
			}
		}
		internal static void CheckSubMenusToCloseUp() {
			if(AgPopupMenu.VisiblePopupMenuCount > 0) {
				var menu = AgPopupMenu.GetVisiblePopupMenu(0);
				// Only hover-driven chains get a target: the first visible popup is not a root and
				// its parent menu does not open submenus on click.
				if(!menu.IsRootMenu && !menu.ParentMenu.OpenSubMenuOnClick)
					SetCloseUpTimerTarget(GetNewCloseUpTimerTarget());
			}
			else SetCloseUpTimerTarget(null);
		}
		internal static void SetHighlightedItem(AgMenuItemBase value) {
			SetHighlightedItem(value, false);
		}
		internal static void SetHighlightedItem(AgMenuItemBase value, bool closeUpUnhighlightedItem) {
			if(value == highlightedItem)
				return;
			// Items of a menu that is not Visible cannot become highlighted; the call is ignored.
			if(value != null && value.Menu != null && value.Menu.Visibility != Visibility.Visible)
				return;
			// States are captured before the swap so CheckItemState can compare each item's old
			// state with its new one.
			AgMenuItemState oldState = highlightedItem != null ? highlightedItem.State : AgMenuItemState.Normal, newState = value != null ? value.State : AgMenuItemState.Normal;
			var oldValue = highlightedItem; highlightedItem = value;
			if(oldValue != null) {
				AgMenuBase.CheckItemState(oldValue, oldState);
				if(closeUpUnhighlightedItem)
					oldValue.IsDroppedDown = false;
			}
			if(highlightedItem != null)
				AgMenuBase.CheckItemState(highlightedItem, newState);
			// Any change of highlight may move the close-up target.
			CheckSubMenusToCloseUp();
		}
		internal static void SetCloseUpTimerTarget(AgMenuItemBase value) {
			if(CloseUpTimerTarget == value)
				return;
			AgMenuItemState oldState = closeUpTimerTarget != null ? closeUpTimerTarget.State : AgMenuItemState.Normal, newState = value != null ? value.State : AgMenuItemState.Normal;
			var oldValue = closeUpTimerTarget; closeUpTimerTarget = value;
			if(oldValue != null) {
				StopCloseUpTimer();
				AgMenuBase.CheckItemState(oldValue, oldState);
			}
			if(closeUpTimerTarget != null) {
				AgMenuBase.CheckItemState(closeUpTimerTarget, newState);
				// The timer starts after the state refresh; with a zero delay the close happens
				// right here.
				StartCloseUpTimer();
			}
		}
	}
}
