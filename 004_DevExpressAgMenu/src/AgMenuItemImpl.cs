/*
 * Runs a menu item whose children live in a sub-menu popup that is created on first use, and turns
 * mouse input into highlighting, dropping down, clicking and checking. Entering the item
 * highlights it through CloseUpController and may open the sub-menu. Button down and up set and
 * clear a pressed flag, and the release either toggles the sub-menu or runs the click path. Every
 * flag change is bracketed: the old State is captured first and then passed to MenuCheckItemState.
 * Opening, closing, animating and clicking are reported to Menu.RootMenu, which can also veto a
 * popup.
 */
using System;
using System.Collections;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using DevExpress.AgMenu.Internal;
using DevExpress.AgMenu.Utils;

namespace DevExpress.AgMenu {
	/// <summary>
	/// A menu item that can be clicked, checked (also as a radio item of a group) and that drops
	/// down its children in a sub-menu; the children it holds are the sub-menu's items.
	/// </summary>
	public class AgMenuItem : AgMenuItemBase {
		public static readonly DependencyProperty IsCheckableProperty = DependencyProperty.Register("IsCheckable", typeof(bool), typeof(AgMenuItem),
			new PropertyMetadata((d, e) => ((AgMenuItem)d).UpdateCheckAreaVisibility()));
		/// <summary>
		/// Changing IsChecked recomputes the check area, and when the new value is true it also
		/// calls Menu.OnItemChecked.
		/// </summary>
		public static readonly DependencyProperty IsCheckedProperty = DependencyProperty.Register("IsChecked", typeof(bool), typeof(AgMenuItem),
			new PropertyMetadata((d, e) => ((AgMenuItem)d).IsCheckedChanged()));
		public static readonly DependencyProperty IsRadioItemProperty = DependencyProperty.Register("IsRadioItem", typeof(bool), typeof(AgMenuItem), null);
		public static readonly DependencyProperty GroupNameProperty = DependencyProperty.Register("GroupName", typeof(string), typeof(AgMenuItem), null);
		public static readonly DependencyProperty ClosePopupOnClickProperty = DependencyProperty.Register("ClosePopupOnClick", typeof(bool), typeof(AgMenuItem),
			new PropertyMetadata(true));
		/// <summary>
		/// Has no public setter; only UpdateCheckAreaVisibility writes it.
		/// </summary>
		public static readonly DependencyProperty CheckAreaVisibilityProperty = DependencyProperty.Register("CheckAreaVisibility", typeof(AgMenuItemCheckAreaVisibility), typeof(AgMenuItem), null);
		/// <summary>
		/// Stays null until SubMenu is first read, so IsSubItem can answer false without creating a
		/// popup.
		/// </summary>
		AgPopupMenu subMenu;
		/// <summary>
		/// isPressed is true from a left button press on this item until the release or until the
		/// mouse leaves.
		/// </summary>
		bool isDroppedDown, isPressed;
		public event EventHandler Click;
		public event AgMenuItemBeforePopupEventHandler BeforePopup;
		public event AgMenuItemPopupAnimateEventHandler PopupAnimate;
		public event EventHandler SubMenuClosed;
		public event EventHandler SubMenuOpened;
		public AgMenuItem() {
			MouseEnter += OnMouseEnter;
			MouseLeave += OnMouseLeave;
			MouseLeftButtonDown += OnMouseLeftButtonDown;
			MouseLeftButtonUp += OnMouseLeftButtonUp;
		}
		public bool IsCheckable {
			get { return (bool)GetValue(IsCheckableProperty); }
			set { SetValue(IsCheckableProperty, value); }
		}
		public bool IsChecked {
			get { return (bool)GetValue(IsCheckedProperty); }
			set { SetValue(IsCheckedProperty, value); }
		}
		public bool IsRadioItem {
			get { return (bool)GetValue(IsRadioItemProperty); }
			set { SetValue(IsRadioItemProperty, value); }
		}
		/// <summary>
		/// Radio items of one menu with the same group name (or none) uncheck each other.
		/// </summary>
		public string GroupName {
			get { return (string)GetValue(GroupNameProperty); }
			set { SetValue(GroupNameProperty, value); }
		}
		public bool ClosePopupOnClick {
			get { return (bool)GetValue(ClosePopupOnClickProperty); }
			set { SetValue(ClosePopupOnClickProperty, value); }
		}
		public AgMenuItemCheckAreaVisibility CheckAreaVisibility {
			get { return (AgMenuItemCheckAreaVisibility)GetValue(CheckAreaVisibilityProperty); }
		}
		/// <summary>
		/// PopupElement ties the new popup back to this item.
		/// </summary>
		public override AgPopupMenu SubMenu {
			get {
				if(subMenu == null) {
					subMenu = new AgPopupMenu();
					subMenu.PopupElement = this;
				}
				return subMenu;
			}
		}
		/// <summary>
		/// Reading Items or ItemsSource creates the sub-menu, because both forward to it.
		/// </summary>
		public override ItemCollection Items {
			get { return SubMenu.Items; }
		}
		public override IEnumerable ItemsSource {
			get { return SubMenu.ItemsSource; }
			set { SubMenu.ItemsSource = value; }
		}
		/// <summary>
		/// Is false both before the sub-menu exists and while it is empty; checking it never
		/// creates the sub-menu.
		/// </summary>
		public override bool IsSubItem {
			get { return subMenu != null && subMenu.HasItems; }
		}
		/// <summary>
		/// Setting true calls DropDown, which can return without opening (no menu, no items,
		/// disabled or vetoed), so isDroppedDown may stay false afterwards.
		/// </summary>
		public override bool IsDroppedDown {
			get { return isDroppedDown; }
			set {
				if(value == isDroppedDown) return;
				if(value) DropDown();
				else CloseUp();
			}
		}
		/// <summary>
		/// Checks run in priority order: Disabled, DroppedDown, Pressed, Hot, then the base state.
		/// For example, an item that is pressed while dropped down reports DroppedDown.
		/// </summary>
		public override AgMenuItemState State {
			get {
				if(!IsEnabled) return AgMenuItemState.Disabled;
				if(IsDroppedDown) return AgMenuItemState.DroppedDown;
				if(isPressed) return AgMenuItemState.Pressed;
				if(CloseUpController.HighlightedItem == this) return AgMenuItemState.Hot;
				return base.State;
			}
		}
		protected override MenuItemVisualState VisualState {
			get {
				if(!IsEnabled) return MenuItemVisualState.Disabled;
				// An item counts as hot only if it is highlighted and is not the controller's
				// current target for closing up.
				bool hot = CloseUpController.HighlightedItem == this && !CloseUpController.IsTargetForClosingUp(this);
				if(IsDroppedDown) {
					if(isPressed) return MenuItemVisualState.DroppedDownPressed;
					return hot ? MenuItemVisualState.DroppedDownHot : MenuItemVisualState.DroppedDown;
				}
				if(isPressed) return MenuItemVisualState.Pressed;
				if(hot) return MenuItemVisualState.Hot;
				return base.VisualState;
			}
		}
		/// <summary>
		/// Children declared in markup land in the item's own collection; once it is read they
		/// move, in order, to the sub-menu.
		/// </summary>
		protected override void OnInitialized(EventArgs e) {
			base.OnInitialized(e);
			// Reading through the ItemsControl type reaches the control's own collections, not the
			// Items and ItemsSource that this class forwards to the sub-menu.
			ItemsControl markupItems = this;
			if(markupItems.ItemsSource == null && markupItems.Items.Count > 0)
				markupItems.MoveItemsTo(SubMenu);
		}
		/// <summary>
		/// Data templates pass the item template of the children on to the sub-menu.
		/// </summary>
		protected override void OnItemsSourceChanged(IEnumerable oldValue, IEnumerable newValue) {
			base.OnItemsSourceChanged(oldValue, newValue);
			SubMenu.ItemsSource = newValue;
		}
		protected override void OnItemTemplateChanged(DataTemplate oldItemTemplate, DataTemplate newItemTemplate) {
			base.OnItemTemplateChanged(oldItemTemplate, newItemTemplate);
			SubMenu.ItemTemplate = newItemTemplate;
		}
		/// <summary>
		/// The item's handlers see the sub-menu animation first; the root menu's PopupAnimate
		/// decides whether its handlers animate it instead of the popup.
		/// </summary>
		protected internal override bool DoAnimateSubMenu(bool isShowing) {
			// The item's own PopupAnimate handlers run first, and only the root menu's result is
			// returned.
			if(PopupAnimate != null)
				PopupAnimate(this, new AgMenuItemPopupAnimateEventArgs(isShowing));
			return Menu.RootMenu.RaisePopupAnimate(this, isShowing);
		}
		protected internal override void OnSubMenuOpened() {
			base.OnSubMenuOpened();
			if(SubMenuOpened != null)
				SubMenuOpened(this, EventArgs.Empty);
			Menu.RootMenu.RaisePopupOpened(this);
		}
		protected internal override void OnSubMenuClosed() {
			base.OnSubMenuClosed();
			// State is captured before isDroppedDown is cleared, so MenuCheckItemState can compare
			// the old state with the new one.
			AgMenuItemState oldState = State;
			isDroppedDown = false;
			MenuCheckItemState(oldState);
			if(SubMenuClosed != null)
				SubMenuClosed(this, EventArgs.Empty);
			if(Menu != null)
				Menu.RootMenu.RaisePopupClosed(this);
		}
		/// <summary>
		/// Opens the sub-menu beside the item (below it on a horizontal menu bar), closing the one
		/// another item of the menu has open.
		/// </summary>
		protected virtual void DropDown() {
			if(Menu == null || !IsSubItem || !IsEnabled) return;
			AgMenuItemBeforePopupEventArgs e = new AgMenuItemBeforePopupEventArgs();
			if(BeforePopup != null)
				BeforePopup(this, e);
			// The item's BeforePopup can cancel the popup first; otherwise the root menu can still
			// refuse it by returning false.
			if(e.Cancel || !Menu.RootMenu.RaiseBeforePopup(this)) return;
			// Sub-menus already open on this menu are closed before this item is marked dropped
			// down.
			Menu.CloseSubMenus();
			AgMenuItemState oldState = State;
			isDroppedDown = true;
			AgMenuBase root = Menu.RootMenu;
			if(root.SubMenuStyleSelector != null) {
				Style style = root.SubMenuStyleSelector.SelectStyle(SubMenu);
				if(style != null) SubMenu.Style = style;
			}
			SubMenu.PopupAnimationType = root.PopupAnimationType;
			SubMenu.PopupDelay = root.PopupDelay;
			// Horizontal alignment is used only for an item on a horizontal bar that is not itself
			// a popup. An item in a popup menu or on a vertical bar gets Vertical.
			SubMenu.PopupAlign = !Menu.IsPopupMenu && Menu.GetOrientation() == Orientation.Horizontal ? Orientation.Horizontal : Orientation.Vertical;
			SubMenu.Popup(this, this.GetBoundsNew(null));
			MenuCheckItemState(oldState);
		}
		protected virtual void CloseUp() {
			// When a popup is showing, closing goes through the sub-menu; the flag is cleared
			// directly only when no popup exists.
			if(subMenu != null && subMenu.MenuPopup != null)
				subMenu.CloseUp();
			else {
				AgMenuItemState oldState = State;
				isDroppedDown = false;
				MenuCheckItemState(oldState);
			}
		}
		/// <summary>
		/// A checkable item toggles (a radio item only checks), then Click and the root menu's
		/// ItemClick are raised, and the menus close unless ClosePopupOnClick is off.
		/// </summary>
		protected virtual void OnClick() {
			if(IsCheckable)
				IsChecked = IsRadioItem ? true : !IsChecked;
			if(Click != null)
				Click(this, EventArgs.Empty);
			// Click is raised even for an item outside any menu; the root's ItemClick and the
			// closing are not.
			if(Menu == null) return;
			AgMenuBase root = Menu.RootMenu;
			root.RaiseItemClick(this);
			if(!ClosePopupOnClick) return;
			// A popup root closes as a whole, while a menu bar keeps showing and only closes its
			// open sub-menus.
			if(root.IsPopupMenu)
				((AgPopupMenu)root).CloseUp();
			else
				root.CloseAllSubMenus();
		}
		protected override void MenuChanged() {
			base.MenuChanged();
			// The check area depends on the root menu's display mode, so it is recomputed whenever
			// the item's menu changes.
			UpdateCheckAreaVisibility();
		}
		void IsCheckedChanged() {
			UpdateCheckAreaVisibility();
			if(IsChecked && Menu != null)
				Menu.OnItemChecked(this);
		}
		/// <summary>
		/// Where the check mark goes, by the menu's CheckAreaDisplayMode.
		/// </summary>
		void UpdateCheckAreaVisibility() {
			// Stays None when the item is not checkable or not in a menu.
			AgMenuItemCheckAreaVisibility visibility = AgMenuItemCheckAreaVisibility.None;
			if(IsCheckable && Menu != null) {
				// For example, an unchecked item gives ShowEmptyCheckArea under
				// AlwaysShowCheckArea, but None under ReplaceIcon or any other mode.
				switch(Menu.RootMenu.CheckAreaDisplayMode) {
					case AgMenuCheckAreaDisplayMode.ReplaceIcon:
						visibility = IsChecked ? AgMenuItemCheckAreaVisibility.ReplaceIcon : AgMenuItemCheckAreaVisibility.None;
						break;
					case AgMenuCheckAreaDisplayMode.AlwaysShowCheckArea:
						visibility = IsChecked ? AgMenuItemCheckAreaVisibility.ShowCheckInSeparateArea : AgMenuItemCheckAreaVisibility.ShowEmptyCheckArea;
						break;
					default:
						visibility = IsChecked ? AgMenuItemCheckAreaVisibility.ShowCheckInSeparateArea : AgMenuItemCheckAreaVisibility.None;
						break;
				}
			}
			SetValue(CheckAreaVisibilityProperty, visibility);
		}
		void OnMouseEnter(object sender, MouseEventArgs e) {
			if(Menu == null) return;
			CloseUpController.SetHighlightedItem(this);
			Select();
			AgMenuItemBase droppedDown = Menu.GetDroppedDownItem();
			// Hovering opens the sub-menu in a popup menu, or when the root does not wait for a
			// click, or when another item of this menu is already dropped down. The last case lets
			// the open sub-menu follow the mouse across a menu bar.
			if(Menu.IsPopupMenu || !Menu.RootMenu.OpenSubMenuOnClick || (droppedDown != null && droppedDown != this))
				IsDroppedDown = true;
		}
		void OnMouseLeave(object sender, MouseEventArgs e) {
			AgMenuItemState oldState = State;
			isPressed = false;
			// When the item was the highlighted one, the highlight is cleared through the
			// controller; otherwise the item reports its own state change.
			if(CloseUpController.HighlightedItem == this)
				CloseUpController.SetHighlightedItem(null);
			else if(Menu != null)
				MenuCheckItemState(oldState);
		}
		void OnMouseLeftButtonDown(object sender, MouseButtonEventArgs e) {
			// The press is marked handled even when the item has no menu.
			e.Handled = true;
			if(Menu == null) return;
			AgMenuItemState oldState = State;
			isPressed = true;
			MenuCheckItemState(oldState);
		}
		void OnMouseLeftButtonUp(object sender, MouseButtonEventArgs e) {
			// The release counts only if the press began on this item and was not cleared by the
			// mouse leaving.
			if(Menu == null || !isPressed) return;
			e.Handled = true;
			AgMenuItemState oldState = State;
			isPressed = false;
			MenuCheckItemState(oldState);
			if(IsSubItem)
				IsDroppedDown = !IsDroppedDown || Menu.IsPopupMenu;
			else
				OnClick();
		}
	}
}
