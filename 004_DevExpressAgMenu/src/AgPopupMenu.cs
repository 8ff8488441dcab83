/*
 * Popup menu that hosts itself in an AgAnimatedPopup and positions itself against an owner
 * rectangle, which is either a menu item (for submenus) or a point or rectangle given by the
 * caller. Popup() detaches the menu from its panel, discards any earlier popup, creates a new one,
 * measures and positions itself through SetPopupBounds, then opens it. OnPopupOpened adds the menu
 * to a static list of visible menus, and the first entry hooks a root-visual click that closes the
 * whole chain when a click lands outside it. CloseUp closes submenus and notifies
 * CloseUpController; the popup's Closed event then unregisters the menu and drops the popup.
 * Submenus report opening and closing to their owning item, while other menus raise their own
 * events.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using DevExpress.AgMenu.Internal;
using DevExpress.AgMenu.Utils;
namespace DevExpress.AgMenu {
	public class AgPopupMenu : AgMenuBase {
		/// <summary>
		/// Shared by every instance in registration order, so index 0 is the first menu opened;
		/// CloseUpController reads it by index, and the count going from 0 to 1 and back controls
		/// the root click hook.
		/// </summary>
		static List<AgPopupMenu> visiblePopupMenus = new List<AgPopupMenu>();
		public static readonly DependencyProperty PopupOffsetProperty = DependencyProperty.Register("PopupOffset", typeof(Thickness), typeof(AgPopupMenu), null);
		/// <summary>
		/// An AgMenuItemBase when this is a submenu; IsItemSubMenu and ParentMenu depend on this
		/// type test.
		/// </summary>
		UIElement popupElement;
		/// <summary>
		/// Rectangle the popup is placed against; Popup(element, point) stores a zero-size
		/// rectangle, which the X and Y calculations treat as a point.
		/// </summary>
		Rect popupElementRect;
		/// <summary>
		/// Horizontal places the popup below the owner (drop-down); any other value places it to
		/// the owner's right (cascade).
		/// </summary>
		Orientation popupAlign;
		AgAnimatedPopup popup;
		public Popup Container { get; set; }
		public override bool IsPopupMenu {
			get { return true; }
		}
		public AgAnimatedPopup MenuPopup {
			get { return popup; }
		}
		public UIElement PopupElement {
			get { return popupElement; }
			set {
				popupElement = value;
				UpdateScrollButtonClickModeFromParentMenu();
			}
		}
		public Rect PopupElementRect {
			get { return popupElementRect; }
			set { popupElementRect = value; }
		}
		public Thickness PopupOffset {
			get { return (Thickness)GetValue(PopupOffsetProperty); }
			set { SetValue(PopupOffsetProperty, value); }
		}
		public Orientation PopupAlign {
			get { return popupAlign; }
			set { popupAlign = value; }
		}
		public override AgMenuBase ParentMenu {
			get {
				// Only item-owned submenus have a parent menu; menus opened at a point or against
				// another element return null.
				return IsItemSubMenu ? ((AgMenuItemBase)PopupElement).Menu : null;
			}
		}
		public static int VisiblePopupMenuCount {
			get { return visiblePopupMenus.Count; }
		}
		protected bool IsItemSubMenu {
			get { return PopupElement is AgMenuItemBase; }
		}
		protected Rect RealOwnerBounds {
			// Owner rectangle grown by PopupOffset; CalcRealOwnerBounds recomputes it before each
			// positioning pass.
			get; set;
		}
		public AgPopupMenu() {
			DefaultStyleKey = typeof(AgPopupMenu);
			// Hidden until Popup shows it; HandlePopupClosed hides it again.
			this.SetVisible(false);
		}
		public override void CloseAllSubMenus() {
			// Read before the base call; only a root popup menu closes itself after its submenus
			// close.
			var rootMenu = IsRootMenu;
			base.CloseAllSubMenus();
			if(rootMenu)
				CloseUp();
		}
		public virtual void CloseUp() {
			// No-op when the menu was never opened or is already closed.
			if(popup == null || !popup.IsOpen)
				return;
			CloseSubMenus();
			CloseUpController.CloseUp(this);
			// The Closed handler is attached only here, so a normal close runs
			// HandlePopupClosed(true) through OnPopupClosed.
			popup.Closed += OnPopupClosed;
			// When the item's or menu's animate handler returns true, closing is left to it;
			// otherwise the popup is closed at once.
			if(!DoAnimation(false))
				popup.IsOpen = false;
		}
		public static AgPopupMenu GetVisiblePopupMenu(int index) {
			// The List indexer throws ArgumentOutOfRangeException outside
			// 0..VisiblePopupMenuCount-1.
			return visiblePopupMenus[index];
		}
		Panel ParentPanel {
			get { return this.GetParent() as Panel; }
		}
		public virtual void Popup() {
			// Only a root menu raises BeforePopup, and a false result cancels showing.
			if(IsRootMenu && !RaiseBeforePopup(null))
				return;
			if(ParentPanel != null)
				ParentPanel.Children.Remove(this);
			if(popup != null) {
				// Reopening an already open menu closes the old popup first, without its Closed
				// handler.
				ForcedCloseUp();
			}
			popup = new AgAnimatedPopup(IsItemSubMenu ? PopupElement as AgMenuItemBase : null, Container);
			popup.IsOpen = false;
			popup.SlideOrientation = GetSlideOrientation();
			this.SetVisible(true);
			popup.Child = this;
			// Without an applied template there is nothing to measure yet; ItemsHostChanged
			// positions the popup later.
			if(ItemsHost != null) {
				SetPopupBounds();
			}
			popup.Opened += OnPopupOpened;
			// Opening raises Opened, which registers the menu as visible in OnPopupOpened.
			popup.IsOpen = true;
		}
		public void Popup(UIElement popupElement, Point position) {
			// A point becomes a zero-size rectangle, handled by the point branches of
			// GetXPositionForPopup and GetYPositionForPopup.
			Popup(popupElement, new Rect(position, position));
		}
		public void Popup(UIElement popupElement, Rect popupElementRect) {
			PopupElement = popupElement;
			PopupElementRect = popupElementRect;
			Popup();
		}
		protected internal virtual void ForcedCloseUp() {
			// Unhooking Closed first makes HandlePopupClosed run once, here, with false so a menu
			// that was never registered is tolerated.
			popup.Closed -= OnPopupClosed;
			popup.IsOpen = false;
			HandlePopupClosed(false);
		}
		/// <summary>
		/// Grows the owner rectangle by PopupOffset, but only for a rectangle with a non-zero width
		/// and height, and per axis only while the result stays positive. Example: owner
		/// (10,50,100,20) with offset (1,-3,0,-3) gives X 9, width 101, Y 53, height 14.
		/// </summary>
		protected void CalcRealOwnerBounds() {
			var myRect = PopupElementRect; 
			var rect = PopupElementRect;
			if(rect.Width != 0 && PopupElementRect.Height != 0) {
				if(-(PopupOffset.Left + PopupOffset.Right) < myRect.Width) {
					myRect.X -= PopupOffset.Left;
					myRect.Width += (PopupOffset.Left + PopupOffset.Right);
				}
				if(-(PopupOffset.Top + PopupOffset.Bottom) < myRect.Height) {
					myRect.Y -= PopupOffset.Top;
					myRect.Height += (PopupOffset.Top + PopupOffset.Bottom);
				}
			}
			RealOwnerBounds = myRect;
		}
		protected override void OnMouseMove(object sender, MouseEventArgs e) {
			base.OnMouseMove(sender, e);
			// Close-up tracking applies only when the root is a popup menu or opens submenus on
			// click.
			if(!RootMenu.IsPopupMenu && !RootMenu.OpenSubMenuOnClick)
				return;
			var item = GetDroppedDownItem();
			// A dropped-down item that is not the highlighted one becomes the close-up timer
			// target; otherwise the target is cleared.
			CloseUpController.SetCloseUpTimerTarget(item == null || item == CloseUpController.HighlightedItem ? null : item);
		}
		/// <summary>
		/// Keeps the menu inside the host vertically. Above the top, MaxHeight is cut to the
		/// visible part and the offset recomputed; for example, an offset of -30 with a height of
		/// 200 gives MaxHeight 170 and then an offset of 0. Past the bottom, MaxHeight is limited
		/// to the space that is left.
		/// </summary>
		protected virtual void CheckHeight() {
			if(popup.VerticalOffset < 0) {
				var height = popup.VerticalOffset + DesiredSize.Height;
				MaxHeight = height;
				InvalidateMeasureWithChildren(this);
				this.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
				popup.VerticalOffset = height - DesiredSize.Height;
			}
			else if(popup.VerticalOffset + DesiredSize.Height > Application.Current.Host.Content.ActualHeight) {
				MaxHeight = Application.Current.Host.Content.ActualHeight - popup.VerticalOffset;
				InvalidateMeasureWithChildren(this);
				this.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
			}
		}
		/// <summary>
		/// The owning item (for a submenu) or the PopupAnimate event decides first; a false answer
		/// sets cancelShowing. When showing and the handler declined, the popup's own animation
		/// runs and its result is returned; otherwise the handler's answer is returned.
		/// </summary>
		protected virtual bool DoAnimation(bool isShowing) {
			bool cancelShowing = false;
			if(IsItemSubMenu) {
				cancelShowing = !MenuItemDoAnimateSubMenu(PopupElement as AgMenuItemBase, isShowing);
			}
			else {
				cancelShowing = !RaisePopupAnimate(null, isShowing);
			}
			if(isShowing && cancelShowing) {
				return popup.Animate(GetPopupAnimationType());
			}
			return !cancelShowing;
		}
		/// <summary>
		/// Relies on the Measure call in SetPopupBounds, because both coordinates use DesiredSize.
		/// </summary>
		protected virtual Point GetPositionForPopup() {
			CalcRealOwnerBounds();
			return new Point(GetXPositionForPopup(), GetYPositionForPopup());
		}
		bool BoundsXTest {
			get { return RealOwnerBounds.Left + DesiredSize.Width > HostContentWidth; }
		}
		bool BoundsYTest {
			get { return RealOwnerBounds.Top + DesiredSize.Height > HostContentHeight; }
		}
		double HostContentWidth {
			get { return Application.Current.Host.Content.ActualWidth; }
		}
		double HostContentHeight {
			get { return Application.Current.Host.Content.ActualHeight; }
		}
		/// <summary>
		/// Point case: opens at the point, or left of it if it would overflow on the right, falling
		/// back to the right edge of the host. Drop-down: aligns left edges and is pulled in from
		/// the right edge. Cascade: opens to the right with a 1px overlap, otherwise flips left and
		/// animates right-to-left. If neither side fits, it takes the side that is cut off less.
		/// Example: host 800, menu 300, owner 200..600 gives 899 &gt; 800, then -99 &lt; 0; the
		/// shortfall is 100 on both sides, so x = 499.
		/// </summary>
		protected virtual double GetXPositionForPopup() {
			double x;
			if(RealOwnerBounds.Width == 0) {
				if(BoundsXTest) {
					x = RealOwnerBounds.Left - DesiredSize.Width;
					if(x < 0) {
						x = Math.Max(HostContentWidth - DesiredSize.Width, 0);
					}
				}
				else {
					x = Math.Max(RealOwnerBounds.Left, 0);
				}
			}
			else if(PopupAlign == Orientation.Horizontal) {
				x = RealOwnerBounds.Left;
				if(BoundsXTest)
					x = HostContentWidth - DesiredSize.Width;
				x = Math.Max(x, 0);
			}
			else {
				x = RealOwnerBounds.Right - 1;
				if(x + DesiredSize.Width > HostContentWidth) {  
					x = RealOwnerBounds.Left - DesiredSize.Width + 1;
					popup.IsRightToLeftAnimation = true;
					if(x < 0) {
						if(DesiredSize.Width - RealOwnerBounds.Left >= RealOwnerBounds.Right - (HostContentWidth - DesiredSize.Width)) {
							x = Math.Max(HostContentWidth - DesiredSize.Width - 1, 0);
							popup.IsRightToLeftAnimation = false;
						}
						else {
							x = 0;
						}
					}
				}
			}
			return x;
		}
		/// <summary>
		/// Point case: opens at the point, or above it if it overflows at the bottom and fits
		/// above, otherwise pinned to the bottom. Drop-down: opens below with a 1px overlap and
		/// flips above, animating bottom-to-top, only when there is more room above the owner than
		/// below. Cascade: aligns tops and is pulled up from the bottom, but not above 0;
		/// CheckHeight trims anything left over.
		/// </summary>
		protected virtual double GetYPositionForPopup() {
			double y;
			if (RealOwnerBounds.Height == 0) {
				y = RealOwnerBounds.Top;
				if (BoundsYTest) {
					if (DesiredSize.Height <= RealOwnerBounds.Top) {
						y = RealOwnerBounds.Top - DesiredSize.Height;
					}
					else {
						y = Math.Max(HostContentHeight - DesiredSize.Height, 0);
					}
				}
			}
			else if (PopupAlign == Orientation.Horizontal) {
				y = RealOwnerBounds.Bottom - 1;
				if (y + DesiredSize.Height > HostContentHeight) {
					if (RealOwnerBounds.Top > HostContentHeight - RealOwnerBounds.Bottom) {
						y = RealOwnerBounds.Top - DesiredSize.Height + 1;
						popup.IsBottomToTopAnimation = true;
					}
				}
			}
			else {
				y = RealOwnerBounds.Top;
				if(BoundsYTest)
					y = HostContentHeight - DesiredSize.Height;
				y = Math.Max(y, 0);
			}
			return y;
		}
		/// <summary>
		/// A true value requires the menu to be registered as visible; the forced path passes
		/// false.
		/// </summary>
		protected virtual void HandlePopupClosed(bool checkPopupMenuVisibility) {
			UnregisterVisiblePopupMenu(this, checkPopupMenuVisibility);
			popup.Opened -= OnPopupOpened;
			// With popup cleared, CloseUp becomes a no-op and the next Popup builds a fresh one.
			popup = null;
			this.SetVisible(false);
			if(IsItemSubMenu) {
				MenuItemSubMenuClosed();
			}
			else
				RaisePopupClosed(null);
		}
		protected override void ItemsHostChanged() {
			base.ItemsHostChanged();
			// Positions the popup once the items host appears, for a Popup call made before the
			// template was applied.
			this.SetPopupBounds();
		}
		protected bool MenuItemDoAnimateSubMenu(AgMenuItemBase item, bool isShowing) {
			return item.DoAnimateSubMenu(isShowing);
		}
		protected void MenuItemSubMenuClosed() {
			(PopupElement as AgMenuItemBase).OnSubMenuClosed();
		}
		protected void MenuItemSubMenuOpened() {
			(PopupElement as AgMenuItemBase).OnSubMenuOpened();
		}
		protected virtual void OnPopupClosed(object sender, EventArgs e) {
			HandlePopupClosed(true);
		}
		protected virtual void OnPopupOpened(object sender, EventArgs e) {
			if(ItemsHost == null)
				UpdateLayout();
			RegisterVisiblePopupMenu(this);
			if(IsItemSubMenu) {
				MenuItemSubMenuOpened();
			}
			else
				RaisePopupOpened(null);
		}
		protected virtual void RegisterVisiblePopupMenu() {
			// Registering twice throws, so each open must be matched by exactly one unregister.
			if(visiblePopupMenus.Contains(this))
				throw new Exception("RegisterVisiblePopupMenu requires not fit");
			visiblePopupMenus.Add(this);
			// The first visible menu hooks the root click; it is unhooked when the count returns
			// to 0.
			if(VisiblePopupMenuCount == 1) {
				RootVisualHelper.SubscribeOnClick();
				RootVisualHelper.OnClick += OnRootMouseLeftButtonDown;
			}
		}
		protected static void RegisterVisiblePopupMenu(AgPopupMenu menu) {
			if(menu != null)
				menu.RegisterVisiblePopupMenu();
		}
		protected virtual void SetPopupBounds() {
			// Invalidates the whole subtree so the unconstrained Measure recomputes DesiredSize,
			// including after an earlier MaxHeight limit.
			InvalidateMeasureWithChildren(this);
			this.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
			var position = GetPositionForPopup();
			popup.HorizontalOffset = position.X;
			popup.VerticalOffset = position.Y;
			CheckHeight();
			// Position and height are settled before the show animation starts.
			DoAnimation(true);
		}
		protected static void UnregisterVisiblePopupMenu(AgPopupMenu menu, bool checkPopupMenuVisibility) {
			if(menu != null)
				menu.UnregisterVisiblePopupMenu(checkPopupMenuVisibility);
		}
		protected virtual void UnregisterVisiblePopupMenu(bool checkPopupMenuVisibility) {
			// A missing entry is an error only on the Closed-event path; a forced close may run
			// for a menu that never finished opening.
			if(!visiblePopupMenus.Contains(this)) {
				if(checkPopupMenuVisibility)
					throw new Exception("UnregisterVisiblePopupMenu requires not fit");
				return;
			}
			visiblePopupMenus.Remove(this);
			if(visiblePopupMenus.Count == 0) {
				RootVisualHelper.UnsubscribeOnClick();
				RootVisualHelper.OnClick -= OnRootMouseLeftButtonDown;
			}
		}
		/// <summary>
		/// Recursive over the visual tree, so the call depth equals the depth of the tree.
		/// </summary>
		void InvalidateMeasureWithChildren(UIElement element) {
			element.InvalidateMeasure();
			for(int i = 0; i < VisualTreeHelper.GetChildrenCount(element); i++) {
				InvalidateMeasureWithChildren((UIElement)VisualTreeHelper.GetChild(element, i));
			}
		}
		AgPopupAnimationType GetPopupAnimationType() {
			// Root menus use Fade unless None is configured; submenus use their configured type
			// unchanged.
			return IsRootMenu ?
				PopupAnimationType == AgPopupAnimationType.None ? AgPopupAnimationType.None : AgPopupAnimationType.Fade :
				PopupAnimationType;
		}
		Orientation GetSlideOrientation() {
			return PopupAlign != Orientation.Horizontal ? Orientation.Vertical : Orientation.Horizontal;
		}
		static void OnRootMouseLeftButtonDown(object sender, MouseEventArgs e) {
			// A click inside any visible menu or its root menu leaves them all open, and the
			// handler stays attached.
			var position = e.GetPosition(null);
			foreach(var menu in visiblePopupMenus) {
				var rect = menu.GetBoundsNew(null);
				if(rect.Contains(position) || menu.RootMenu.GetBoundsNew(null).Contains(position))
					return;
			}
			// Detached before closing, so the same click, bubbling to other hooked elements, does
			// not close the chain again.
			RootVisualHelper.UnsubscribeOnClick();
			RootVisualHelper.OnClick -= OnRootMouseLeftButtonDown;
			// The first visible menu's RootMenu is the root of the chain. A root popup closes
			// itself and its submenus, while a fixed root menu closes only its submenus.
			var rootMenu = visiblePopupMenus[0].RootMenu;
			if (rootMenu.IsPopupMenu)
				((AgPopupMenu)rootMenu).CloseUp();
			else
				rootMenu.CloseAllSubMenus();
		}
		void UpdateScrollButtonClickModeFromParentMenu() {
			// Root menus keep their own mode; submenus copy it from the parent menu when their
			// owner is assigned.
			if(!IsRootMenu)
				ScrollButtonClickMode = ParentMenu.ScrollButtonClickMode;
		}
		public override Orientation GetOrientation() {
			return Orientation.Horizontal;
		}
	}
}
