/*
 * Runs the shared item machinery of menu bars and popup menus: data items are wrapped in
 * AgMenuItem containers bound to this menu, while menu items placed directly in Items serve as
 * their own containers. Item templates, the template list and the selector are read from the root
 * menu, reached by following ParentMenu. Selection refreshes an item only when its State really
 * changed. Radio groups are handled by an AgMenuCheckingController that reads groups and checks
 * through index-based interface methods and learns of new checks from ItemChecked. Mouse moves
 * publish this menu to CloseUpController as the one under the pointer.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using DevExpress.AgMenu.Internal;
using DevExpress.AgMenu.Utils;

namespace DevExpress.AgMenu {
	/// <summary>
	/// Common part of the menu bar and the popup menu: the items and their panel, the item
	/// templates, the dropped-down sub-menu, selection, radio groups and the popup events.
	/// Sub-menus ask their root menu (the one with no parent) for these settings.
	/// </summary>
	public abstract class AgMenuBase : ItemsControl, IAgMenuPanelOwner, IAgMenuCheckingControllerClient {
		/// <summary>
		/// When the template has no part of this name and type, scrollViewer stays null and
		/// UpdateScrollViewer does nothing.
		/// </summary>
		const string ElementScrollViewerName = "ElementScrollViewer";
		/// <summary>
		/// Null metadata leaves this and OpenSubMenuOnClick at false until set.
		/// </summary>
		public static readonly DependencyProperty AllowSelectItemsProperty = DependencyProperty.Register("AllowSelectItems", typeof(bool), typeof(AgMenuBase), null);
		public static readonly DependencyProperty CheckAreaDisplayModeProperty = DependencyProperty.Register("CheckAreaDisplayMode", typeof(AgMenuCheckAreaDisplayMode), typeof(AgMenuBase),
			new PropertyMetadata(AgMenuCheckAreaDisplayMode.ShowCheckAreaIfChecked));
		public static readonly DependencyProperty ItemContainerTemplatesProperty = DependencyProperty.Register("ItemContainerTemplates", typeof(AgMenuTemplateList), typeof(AgMenuBase), null);
		public static readonly DependencyProperty ItemContainerTemplateSelectorProperty = DependencyProperty.Register("ItemContainerTemplateSelector", typeof(AgMenuItemContainerTemplateSelector), typeof(AgMenuBase), null);
		public static readonly DependencyProperty OpenSubMenuOnClickProperty = DependencyProperty.Register("OpenSubMenuOnClick", typeof(bool), typeof(AgMenuBase), null);
		public static readonly DependencyProperty PopupAnimationTypeProperty = DependencyProperty.Register("PopupAnimationType", typeof(AgPopupAnimationType), typeof(AgMenuBase),
			new PropertyMetadata(AgPopupAnimationType.Fade));
		public static readonly DependencyProperty PopupDelayProperty = DependencyProperty.Register("PopupDelay", typeof(TimeSpan), typeof(AgMenuBase),
			new PropertyMetadata(TimeSpan.FromMilliseconds(500)));
		/// <summary>
		/// A change is pushed to the template's scroll viewer at once; OnApplyTemplate pushes it
		/// again to a newly found one.
		/// </summary>
		public static readonly DependencyProperty ScrollButtonClickModeProperty = DependencyProperty.Register("ScrollButtonClickMode", typeof(AgMenuScrollButtonClickMode), typeof(AgMenuBase),
			new PropertyMetadata(AgMenuScrollButtonClickMode.Hover, (d, e) => ((AgMenuBase)d).UpdateScrollViewer()));
		public static readonly DependencyProperty SubMenuStyleSelectorProperty = DependencyProperty.Register("SubMenuStyleSelector", typeof(AgMenuSubMenuStyleSelector), typeof(AgMenuBase), null);
		/// <summary>
		/// Panel that lays the items out; HasEmptyArea compares its actual size with its desired
		/// size.
		/// </summary>
		IAgMenuPanel itemsHost;
		AgMenuItemBase selectedItem;
		AgMenuScrollViewer scrollViewer;
		/// <summary>
		/// One controller per menu, given this menu as its client; it works through the
		/// IAgMenuCheckingControllerClient members below.
		/// </summary>
		AgMenuCheckingController checkingController;
		/// <summary>
		/// Handlers of the explicit ItemChecked event; OnItemChecked raises them with the checked
		/// item's index.
		/// </summary>
		AgMenuCheckingControllerClientItemCheckedEventHandler itemChecked;
		public event AgMenuBeforePopupEventHandler BeforePopup;
		public event AgMenuItemEventHandler ItemClick;
		public event EventHandler OrientationChanged;
		public event AgMenuPopupAnimateEventHandler PopupAnimate;
		public event AgMenuPopupEventHandler PopupClosed;
		public event AgMenuPopupEventHandler PopupOpened;
		protected AgMenuBase() {
			// Mouse handlers are attached in the constructor, so pointer tracking works regardless
			// of any template.
			checkingController = new AgMenuCheckingController(this);
			MouseMove += OnMouseMove;
			MouseLeave += OnMouseLeave;
		}
		public bool AllowSelectItems {
			get { return (bool)GetValue(AllowSelectItemsProperty); }
			set { SetValue(AllowSelectItemsProperty, value); }
		}
		public AgMenuCheckAreaDisplayMode CheckAreaDisplayMode {
			get { return (AgMenuCheckAreaDisplayMode)GetValue(CheckAreaDisplayModeProperty); }
			set { SetValue(CheckAreaDisplayModeProperty, value); }
		}
		public AgMenuTemplateList ItemContainerTemplates {
			get { return (AgMenuTemplateList)GetValue(ItemContainerTemplatesProperty); }
			set { SetValue(ItemContainerTemplatesProperty, value); }
		}
		public AgMenuItemContainerTemplateSelector ItemContainerTemplateSelector {
			get { return (AgMenuItemContainerTemplateSelector)GetValue(ItemContainerTemplateSelectorProperty); }
			set { SetValue(ItemContainerTemplateSelectorProperty, value); }
		}
		public bool OpenSubMenuOnClick {
			get { return (bool)GetValue(OpenSubMenuOnClickProperty); }
			set { SetValue(OpenSubMenuOnClickProperty, value); }
		}
		public AgPopupAnimationType PopupAnimationType {
			get { return (AgPopupAnimationType)GetValue(PopupAnimationTypeProperty); }
			set { SetValue(PopupAnimationTypeProperty, value); }
		}
		/// <summary>
		/// How long a dropped-down sub-menu stays open after the mouse has left it.
		/// </summary>
		public TimeSpan PopupDelay {
			get { return (TimeSpan)GetValue(PopupDelayProperty); }
			set { SetValue(PopupDelayProperty, value); }
		}
		public AgMenuScrollButtonClickMode ScrollButtonClickMode {
			get { return (AgMenuScrollButtonClickMode)GetValue(ScrollButtonClickModeProperty); }
			set { SetValue(ScrollButtonClickModeProperty, value); }
		}
		public AgMenuSubMenuStyleSelector SubMenuStyleSelector {
			get { return (AgMenuSubMenuStyleSelector)GetValue(SubMenuStyleSelectorProperty); }
			set { SetValue(SubMenuStyleSelectorProperty, value); }
		}
		public IAgMenuPanel ItemsHost {
			get { return itemsHost; }
			set {
				if(itemsHost == value) return;
				itemsHost = value;
				ItemsHostChanged();
			}
		}
		/// <summary>
		/// A popup menu lays its items out vertically and never reports an empty area.
		/// </summary>
		public virtual bool IsPopupMenu { get { return false; } }
		public virtual AgMenuBase ParentMenu { get { return null; } }
		public bool IsRootMenu { get { return ParentMenu == null; } }
		/// <summary>
		/// Follows ParentMenu links to the top; a menu with no parent returns itself.
		/// </summary>
		public AgMenuBase RootMenu {
			get {
				AgMenuBase menu = this;
				while(menu.ParentMenu != null)
					menu = menu.ParentMenu;
				return menu;
			}
		}
		/// <summary>
		/// The selected item of the root menu; only items of a menu that allows selection are
		/// selected (see AgMenuItemBase.Select).
		/// </summary>
		public AgMenuItemBase SelectedItem {
			get { return selectedItem; }
			set {
				if(selectedItem == value) return;
				AgMenuItemBase oldItem = selectedItem;
				// Both states are read before the field changes, so CheckItemState can compare
				// them with the states after it; an item whose State did not move with the change
				// is not refreshed.
				AgMenuItemState oldState = oldItem != null ? oldItem.State : AgMenuItemState.Normal, newState = value != null ? value.State : AgMenuItemState.Normal;
				selectedItem = value;
				if(oldItem != null) CheckItemState(oldItem, oldState);
				if(value != null) CheckItemState(value, newState);
			}
		}
		public abstract Orientation GetOrientation();
		Orientation IAgMenuPanelOwner.Orientation {
			// Popup menus always list their items in a column.
			get { return IsPopupMenu ? Orientation.Vertical : GetOrientation(); }
		}
		public override void OnApplyTemplate() {
			base.OnApplyTemplate();
			scrollViewer = GetTemplateChild(ElementScrollViewerName) as AgMenuScrollViewer;
			UpdateScrollViewer();
		}
		public virtual void CloseAllSubMenus() {
			CloseSubMenus();
		}
		public void CloseSubMenus() {
			// Only the first dropped-down item that GetDroppedDownItem finds is closed.
			AgMenuItemBase item = GetDroppedDownItem();
			if(item != null)
				item.IsDroppedDown = false;
		}
		public AgMenuItemBase GetDroppedDownItem() {
			foreach(object item in Items) {
				// The generated container is tried first and the entry itself second, so a menu
				// item placed directly in Items is found even when ContainerFromItem gives no
				// container for it.
				AgMenuItemBase menuItem = ItemContainerGenerator.ContainerFromItem(item) as AgMenuItemBase ?? item as AgMenuItemBase;
				if(menuItem != null && menuItem.IsDroppedDown)
					return menuItem;
			}
			return null;
		}
		/// <summary>
		/// Refreshes the item's look when its state differs from the state it had before a change.
		/// </summary>
		public static void CheckItemState(AgMenuItemBase item, AgMenuItemState oldState) {
			// Items not attached to a menu are not refreshed.
			if(item.Menu != null && item.State != oldState)
				item.StateChanged();
		}
		public ControlTemplate GetItemContainerTemplate(AgMenuItemBase item) {
			AgMenuBase root = RootMenu;
			// Selector and template list both come from the root menu, so every sub-menu shares
			// them; without a selector the result is null and UpdateItemTemplate leaves items with
			// their templates.
			if(root.ItemContainerTemplateSelector == null) return null;
			return root.ItemContainerTemplateSelector.GetTemplate(item, item.GetType(), root.ItemContainerTemplates);
		}
		/// <summary>
		/// True when a menu bar is longer than its items, so the last item is not at its end.
		/// </summary>
		public bool HasEmptyArea() {
			FrameworkElement panel = ItemsHost as FrameworkElement;
			// Popup menus and hosts that are not FrameworkElements never report an empty area.
			if(IsPopupMenu || panel == null) return false;
			// The desired size is rounded up before comparing, so fractions do not count as empty
			// space: actual width 200 with desired 199.4 gives 200 > 200, false; actual 201 gives
			// true.
			if(GetOrientation() == Orientation.Horizontal)
				return panel.ActualWidth > Math.Ceiling(ItemsHost.DesiredSize.Width);
			return panel.ActualHeight > Math.Ceiling(ItemsHost.DesiredSize.Height);
		}
		public void ItemStateChanged(AgMenuItemBase item) {
			item.StateChanged();
		}
		/// <summary>
		/// Gives the item the template that fits its current orientation, position and view style,
		/// when the templates chosen by the root menu have one.
		/// </summary>
		public void UpdateItemTemplate(AgMenuItemBase item) {
			ControlTemplate template = GetItemContainerTemplate(item);
			// Skips PrepareForTemplateChanging when there is no template or the item already has
			// it.
			if(template == null || template == item.Template) return;
			item.PrepareForTemplateChanging();
			item.Template = template;
		}
		/// <summary>
		/// Re-picks every item's template, after a change that alters all of them.
		/// </summary>
		protected void UpdateTemplate() {
			foreach(object item in Items) {
				AgMenuItemBase menuItem = ItemContainerGenerator.ContainerFromItem(item) as AgMenuItemBase;
				// Containers whose Menu is another menu are left to that menu.
				if(menuItem != null && menuItem.Menu == this)
					UpdateItemTemplate(menuItem);
			}
		}
		protected void RaiseOrientationChanged() {
			if(OrientationChanged != null)
				OrientationChanged(this, EventArgs.Empty);
		}
		protected virtual void ItemsHostChanged() {
		}
		protected virtual void OnMouseMove(object sender, MouseEventArgs e) {
			// Marks this menu as the one under the pointer in the shared CloseUpController.
			CloseUpController.MouseSelectedMenu = this;
		}
		void OnMouseLeave(object sender, MouseEventArgs e) {
			// Cleared only while it still names this menu, so a menu that took the mark meanwhile
			// keeps it.
			if(CloseUpController.MouseSelectedMenu == this)
				CloseUpController.MouseSelectedMenu = null;
		}
		void UpdateScrollViewer() {
			// Public Click maps to the internal Press mode; every other value maps to Hover.
			if(scrollViewer != null)
				scrollViewer.ScrollButtonClickMode = ScrollButtonClickMode == AgMenuScrollButtonClickMode.Click ? Internal.AgMenuScrollButtonClickMode.Press : Internal.AgMenuScrollButtonClickMode.Hover;
		}

		#region items
		protected override bool IsItemItsOwnContainerOverride(object item) {
			// Menu items in Items are used as they are; other entries get a new AgMenuItem.
			return item is AgMenuItemBase;
		}
		protected override DependencyObject GetContainerForItemOverride() {
			return new AgMenuItem();
		}
		/// <summary>
		/// A data item gets an AgMenuItem that shows it with the menu's ItemTemplate.
		/// </summary>
		protected override void PrepareContainerForItemOverride(DependencyObject element, object item) {
			base.PrepareContainerForItemOverride(element, item);
			AgMenuItemBase menuItem = (AgMenuItemBase)element;
			// Only a wrapped data item gets Item, Header and, when set, the menu's ItemTemplate; a
			// menu item that is its own container keeps its own header.
			if(element != item) {
				menuItem.Item = item;
				menuItem.Header = item;
				if(ItemTemplate != null)
					menuItem.AssignTemplate(ItemTemplate);
			}
			// Every container is bound to this menu; ClearContainerForItemOverride sets Menu back
			// to null.
			menuItem.Menu = this;
		}
		protected override void ClearContainerForItemOverride(DependencyObject element, object item) {
			AgMenuItemBase menuItem = (AgMenuItemBase)element;
			// CloseUpController is told before the item loses its menu, and the selection is
			// dropped so SelectedItem never keeps a removed container.
			CloseUpController.CheckItemBeforeDeletion(menuItem);
			if(SelectedItem == menuItem) SelectedItem = null;
			menuItem.Menu = null;
			base.ClearContainerForItemOverride(element, item);
		}
		AgMenuItem GetMenuItem(int index) {
			// Same container-then-entry lookup, but only AgMenuItem counts; any other entry gives
			// null, which the interface members below read as no group, unchecked and not a radio
			// item.
			return ItemContainerGenerator.ContainerFromIndex(index) as AgMenuItem ?? Items[index] as AgMenuItem;
		}
		internal void OnItemChecked(AgMenuItemBase item) {
			int index = ItemContainerGenerator.IndexFromContainer(item);
			// Falls back to the item's position in Items when it has no generated container; an
			// item found in neither is not reported.
			if(index < 0) index = Items.IndexOf(item);
			if(index >= 0 && itemChecked != null)
				itemChecked(this, new AgMenuCheckingControllerClientItemCheckedEventArgs(index));
		}
		#endregion

		#region events
		protected internal bool RaiseBeforePopup(AgMenuItemBase item) {
			AgMenuBeforePopupEventArgs e = new AgMenuBeforePopupEventArgs(item);
			if(BeforePopup != null)
				BeforePopup(this, e);
			// False when a handler set Cancel; with no handler the popup goes ahead.
			return !e.Cancel;
		}
		/// <summary>
		/// True when a handler animated the popup itself (Handled left true).
		/// </summary>
		protected internal bool RaisePopupAnimate(AgMenuItemBase item, bool isShowing) {
			// With no handler nobody animated the popup, so false is returned.
			if(PopupAnimate == null) return false;
			AgMenuPopupAnimateEventArgs e = new AgMenuPopupAnimateEventArgs(item, isShowing);
			PopupAnimate(this, e);
			return e.Handled;
		}
		protected internal void RaisePopupOpened(AgMenuItemBase item) {
			if(PopupOpened != null)
				PopupOpened(this, new AgMenuPopupEventArgs(item));
		}
		protected internal void RaisePopupClosed(AgMenuItemBase item) {
			if(PopupClosed != null)
				PopupClosed(this, new AgMenuPopupEventArgs(item));
		}
		protected internal void RaiseItemClick(AgMenuItemBase item) {
			if(ItemClick != null)
				ItemClick(this, new AgMenuEventEventArgs(item));
		}
		#endregion

		#region IAgMenuCheckingControllerClient
		event AgMenuCheckingControllerClientItemCheckedEventHandler IAgMenuCheckingControllerClient.ItemChecked {
			// Handlers are kept in itemChecked, which OnItemChecked invokes.
			add { itemChecked += value; }
			remove { itemChecked -= value; }
		}
		int IAgMenuCheckingControllerClient.GetItemCount() {
			// Indexes passed to the members below range over Items, from zero to this count minus
			// one.
			return Items.Count;
		}
		object IAgMenuCheckingControllerClient.GetItemGroup(int itemIndex) {
			AgMenuItem item = GetMenuItem(itemIndex);
			return item != null ? item.GroupName : null;
		}
		bool IAgMenuCheckingControllerClient.IsItemChecked(int itemIndex) {
			AgMenuItem item = GetMenuItem(itemIndex);
			return item != null && item.IsChecked;
		}
		bool IAgMenuCheckingControllerClient.IsRadioItem(int itemIndex) {
			AgMenuItem item = GetMenuItem(itemIndex);
			return item != null && item.IsRadioItem;
		}
		void IAgMenuCheckingControllerClient.UncheckItem(int itemIndex) {
			AgMenuItem item = GetMenuItem(itemIndex);
			// Entries that are not AgMenuItem instances are left untouched.
			if(item != null)
				item.IsChecked = false;
		}
		#endregion
	}
}
