/*
 * Defines the base control for menu items, plus two event-argument types used around popups.
 * AgMenuItemBase is an ItemsControl that keeps a reference to its owning menu. On each layout pass
 * it reads orientation, view style and edge position from that menu, then asks the menu to refresh
 * its container template. As a panel child it exposes icon-area geometry from its templated
 * content presenter, so a vertical panel can line up icons across items. Visual state comes from
 * the enabled flag and the root menu's selected item, and is mapped to a list of state names tried
 * in order. Many members dereference Menu directly, so the item must be attached to a menu before
 * they run.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Controls.Primitives;
using DevExpress.AgMenu.Internal;
using DevExpress.AgMenu.UI;
using DevExpress.AgMenu.Utils;

namespace DevExpress.AgMenu {
	/// <summary>
	/// Event data for the step before a popup opens; Cancel starts false, so a handler has to set
	/// it to true to stop the popup.
	/// </summary>
	public class AgMenuItemBeforePopupEventArgs : EventArgs {
		public bool Cancel { get; set; }
		public AgMenuItemBeforePopupEventArgs():base() {
			this.Cancel = false;
		}
	}

	/// <summary>
	/// IsShowing tells whether the animation is for showing or hiding the popup; Handled starts as
	/// true.
	/// </summary>
	public class AgMenuItemPopupAnimateEventArgs : EventArgs {
		public bool IsShowing { get; private set; }
		public bool Handled { get; set; }
		public AgMenuItemPopupAnimateEventArgs(bool isShowing) : base() {
			IsShowing = isShowing;
			Handled = true;
		}
	}

	/// <summary>
	/// Base for all menu item containers; it also implements IAgMenuPanelChild so the menu panel
	/// can measure, align and mark the first and last visible items.
	/// </summary>
	public class AgMenuItemBase : ItemsControl, IAgMenuPanelChild {
		private const string ElementContentPresenterName = "ElementContentPresenter";
		private const string ElementRootName = "ElementRoot";
		/// <summary>
		/// Filled by OnApplyTemplate from the named template parts; null until a template is
		/// applied or when the template lacks a part of that name or type.
		/// </summary>
		private UIElement contentPresenter;
		private AgMenuBase menu;
		private FrameworkElement rootElement;
		/// <summary>
		/// Set by the panel through IAgMenuPanelChild and read only by UpdatePosition to choose the
		/// Position value.
		/// </summary>
		private bool isFirstVisibleItem, isLastVisibleItem;
		/// <summary>
		/// The callback forwards the old value to the virtual HeaderChanged, which does nothing in
		/// this base class.
		/// </summary>
		public static readonly DependencyProperty HeaderProperty =
			DependencyProperty.Register("Header", typeof(object), typeof(AgMenuItemBase),
				new PropertyMetadata((d, e) => { ((AgMenuItemBase)d).HeaderChanged(e.OldValue); })
			);
		public static readonly DependencyProperty HeaderTemplateProperty =
			DependencyProperty.Register("HeaderTemplate", typeof(DataTemplate), typeof(AgMenuItemBase),
				new PropertyMetadata((d, e) => { ((AgMenuItemBase)d).HeaderTemplateChanged((DataTemplate)e.OldValue); })
			);
		public static readonly DependencyProperty IconProperty =
			DependencyProperty.Register("Icon", typeof(object), typeof(AgMenuItemBase),
				new PropertyMetadata((d, e) => { ((AgMenuItemBase)d).IconChanged(e.OldValue); })
			);
		/// <summary>
		/// Has only a public getter; the value is pushed in by UpdateMenuOrientation from
		/// Menu.GetOrientation().
		/// </summary>
		public static readonly DependencyProperty MenuOrientationProperty =
			DependencyProperty.Register("MenuOrientation", typeof(System.Windows.Controls.Orientation), typeof(AgMenuItemBase),
				new PropertyMetadata((d, e) => { ((AgMenuItemBase)d).MenuOrientationChanged(); })
			);
		public static readonly DependencyProperty ViewStyleProperty =
			DependencyProperty.Register("ViewStyle", typeof(AgMenuItemViewStyle), typeof(AgMenuItemBase),
				new PropertyMetadata((d, e) => { ((AgMenuItemBase)d).ViewStyleChanged((AgMenuItemViewStyle)e.OldValue); })
			);
		public static readonly DependencyProperty PositionProperty =
			DependencyProperty.Register("Position", typeof(AgMenuItemPosition), typeof(AgMenuItemBase),
				new PropertyMetadata((d, e) => { ((AgMenuItemBase)d).PositionChanged(); })
			);
		public object Header {
			get { return GetValue(HeaderProperty); }
			set { SetValue(HeaderProperty, value); }
		}
		public DataTemplate HeaderTemplate {
			get { return (DataTemplate)GetValue(HeaderTemplateProperty); }
			set { SetValue(HeaderTemplateProperty, value); }
		}
		public object Icon {
			get { return GetValue(IconProperty); }
			set { SetValue(IconProperty, value); }
		}
		/// <summary>
		/// The base item never drops down: the getter is always false and the setter ignores its
		/// value.
		/// </summary>
		public virtual bool IsDroppedDown {
			get { return false; }
			set { }
		}
		public object Item { get; protected internal set; }
		public Orientation MenuOrientation {
			get { return (Orientation)GetValue(MenuOrientationProperty); }
		}
		public virtual ItemCollection Items {
			get { return base.Items; }
		}
		public virtual System.Collections.IEnumerable ItemsSource {
			get { return base.ItemsSource; }
			set { base.ItemsSource = value; }
		}
		/// <summary>
		/// Assigning the same menu again is a no-op; a new menu triggers MenuChanged, which
		/// refreshes orientation and view style.
		/// </summary>
		public AgMenuBase Menu {
			get { return menu; }
			internal set {
				if(value == menu) return;
				menu = value;
				MenuChanged();
			}
		}
		public AgMenuItemBase ParentItem {
			// Null for an item in the root menu; otherwise Menu must be an AgPopupMenu whose
			// PopupElement is an AgMenuItemBase, or the casts throw InvalidCastException.
			get { return Menu.IsRootMenu ? null : (AgMenuItemBase)((AgPopupMenu)Menu).PopupElement; }
		}
		public AgMenuItemViewStyle ViewStyle {
			get { return (AgMenuItemViewStyle)GetValue(ViewStyleProperty); }
		}
		public AgMenuItemPosition Position {
			get { return (AgMenuItemPosition)GetValue(PositionProperty); }
		}
		/// <summary>
		/// Disabled wins over selection; Selected applies only when this exact item is the root
		/// menu's SelectedItem. Requires Menu to be set.
		/// </summary>
		public virtual AgMenuItemState State {
			get {
				if(!IsEnabled) return AgMenuItemState.Disabled;
				if(this != Menu.RootMenu.SelectedItem) return AgMenuItemState.Normal;
				return AgMenuItemState.Selected;
			}
		}
		public virtual AgPopupMenu SubMenu {
			get { return null; }
		}
		public virtual bool IsSubItem {
			get { return false; }
		}

		#region IAgMenuPanelChild members
		/// <summary>
		/// Adds the presenter's own icon offset to the presenter's X position from
		/// GetPositionNew(this); for example, an offset of 4 and an X of 2 give 6. Returns 0 when
		/// the presenter does not implement IAgMenuItemContentPresenter.
		/// </summary>
		double IAgMenuPanelChild.IconAreaLeft {
			get {
				if(contentPresenter is IAgMenuItemContentPresenter)
					return (contentPresenter as IAgMenuItemContentPresenter).IconAreaLeft + ((FrameworkElement)contentPresenter).GetPositionNew(this).X;
				return 0;
			}
		}
		double IAgMenuPanelChild.IconAreaWidth {
			get { return contentPresenter is IAgMenuItemContentPresenter ? (contentPresenter as IAgMenuItemContentPresenter).IconAreaWidth : 0d; }
			// Silently ignored when there is no suitable presenter, so the panel cannot widen the
			// icon area of such items.
			set {
				if(contentPresenter is IAgMenuItemContentPresenter)
					(contentPresenter as IAgMenuItemContentPresenter).IconAreaWidth = value;
			}
		}
		bool IAgMenuPanelChild.IsFirstVisibleChild { set { IsFirstVisibleItem = value; } }
		bool IAgMenuPanelChild.IsLastVisibleChild { set { IsLastVisibleItem = value; } }
		/// <summary>
		/// Rounds both dimensions up, so 20.3 by 17.1 becomes 21 by 18 and the panel works with
		/// whole-unit sizes.
		/// </summary>
		Size IAgMenuPanelChild.DesiredSize {
			get {
				var desiredSize = DesiredSize;
				return new Size(Math.Ceiling(desiredSize.Width), Math.Ceiling(DesiredSize.Height));
			}
		}
		HorizontalAlignment IAgMenuPanelChild.HorizontalAlignment {
			get { return HorizontalAlignment; }
		}
		VerticalAlignment IAgMenuPanelChild.VerticalAlignment {
			get { return GetVerticalAlignment(); }
		}
		/// <summary>
		/// Gathers the presenters of every item that has one; the first presenter gets the whole
		/// list to coordinate their layout. Items without a presenter are skipped, and an empty
		/// result does nothing. Each item must be an AgMenuItemBase, or the cast throws.
		/// </summary>
		void IAgMenuPanelChild.PrepareForVerticalLayout(List<IAgMenuPanelChild> items) {
			List<IAgMenuItemContentPresenter> presenters = new List<IAgMenuItemContentPresenter>();
			foreach(var item in items) {
				if(((AgMenuItemBase)item).contentPresenter is IAgMenuItemContentPresenter)
					presenters.Add(((AgMenuItemBase)item).contentPresenter as IAgMenuItemContentPresenter);
			}
			if(presenters.Count > 0) {
				presenters[0].PrepareForVerticalLayout(presenters);
			}
		}
		/// <summary>
		/// Hook for derived items to report a different vertical alignment to the panel than their
		/// own VerticalAlignment.
		/// </summary>
		protected virtual VerticalAlignment GetVerticalAlignment() {
			return VerticalAlignment;
		}
		#endregion

		public AgMenuItemBase()
			: base() {
			// Makes the item pick up the default style registered for AgMenuItemBase unless a
			// derived class changes the key.
			DefaultStyleKey = typeof(AgMenuItemBase);
			IsEnabledChanged += OnIsEnabledChanged;
			LayoutUpdated += OnLayoutUpdated;
			Loaded += OnLoaded;
		}
		public virtual bool CanFocus() { return false; }
		public override void OnApplyTemplate() {
			base.OnApplyTemplate();
			contentPresenter = GetTemplateChild(ElementContentPresenterName) as UIElement;
			rootElement = GetTemplateChild(ElementRootName) as FrameworkElement;
		}
		protected internal virtual bool DoAnimateSubMenu(bool isShowing) {
			return false;
		}

		#region Implementation
		/// <summary>
		/// A sub-item template binds ItemsSource only when it has a binding. It always replaces
		/// ItemTemplate, even with null. It sets HeaderTemplate only when non-null. Any other
		/// template is used directly as the header template.
		/// </summary>
		protected internal virtual void AssignTemplate(DataTemplate template) {
			if(template is AgMenuSubItemDataTemplate) {
				AgMenuSubItemDataTemplate subTemplate = template as AgMenuSubItemDataTemplate;
				if(subTemplate.ItemsSource != null)
					this.SetBinding(ItemsSourceProperty, subTemplate.ItemsSource);
				this.ItemTemplate = subTemplate.ItemTemplate;
				if(subTemplate.HeaderTemplate != null) HeaderTemplate = subTemplate.HeaderTemplate;
			} else HeaderTemplate = template;
		}
		protected internal virtual void OnSubMenuClosed() {
		}
		protected internal virtual void OnSubMenuOpened() {
		}
		/// <summary>
		/// Detaches Header and Icon elements from their current parent before a new template places
		/// them again, because a FrameworkElement can have only one parent.
		/// </summary>
		protected internal virtual void PrepareForTemplateChanging() {
			if(Header is FrameworkElement) ((FrameworkElement)Header).ClearParent();
			if(Icon is FrameworkElement) ((FrameworkElement)Icon).ClearParent();
		}
		/// <summary>
		/// Refreshes this item and also the menu's dropped-down item, if that is a different item,
		/// so it leaves its highlighted look.
		/// </summary>
		protected internal virtual void StateChanged() {
			UpdateAppearance();
			AgMenuItemBase oldItem = Menu.GetDroppedDownItem();
			if(oldItem != null && oldItem != this)
				oldItem.UpdateAppearance();
		}
		protected virtual void HeaderChanged(object oldValue) {
		}
		protected virtual void HeaderTemplateChanged(DataTemplate oldValue) {
		}
		protected virtual void IconChanged(object oldValue) {
		}
		protected virtual void MenuChanged() {
			UpdateMenuOrientation();
			UpdateViewStyle();
		}
		protected void MenuCheckItemState(AgMenuItemState oldState) {
			AgMenuBase.CheckItemState(this, oldState);
		}
		protected ControlTemplate MenuGetItemContainerTemplate(AgMenuItemBase item) {
			return Menu.GetItemContainerTemplate(item);
		}
		protected bool MenuHasEmptyArea() {
			return Menu.HasEmptyArea();
		}
		protected void MenuItemStateChanged() {
			Menu.ItemStateChanged(this);
		}
		protected void MenuUpdateItemTemplate() {
			if(Menu == null) return;
			Menu.UpdateItemTemplate(this);
		}
		/// <summary>
		/// State changes are reported only once the item belongs to a menu.
		/// </summary>
		protected virtual void OnIsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e) {
			if(Menu != null) MenuItemStateChanged();
		}
		/// <summary>
		/// Runs on every layout pass. Orientation, view style and position are updated before the
		/// template refresh, since the default template selector builds its keys from those three
		/// values.
		/// </summary>
		protected virtual void OnLayoutUpdated(object sender, EventArgs e) {
			if(Menu != null) {
				UpdateMenuOrientation();
				UpdateViewStyle();
				UpdatePosition();
				MenuUpdateItemTemplate();
			}
		}
		/// <summary>
		/// Requires Menu to be set. In a non-popup menu it gives each child item that lacks a
		/// template the menu's container template, and applies it at once. ItemsSource is used when
		/// set, otherwise Items.
		/// </summary>
		protected virtual void OnLoaded(object sender, RoutedEventArgs e) {
			UpdateAppearance();
			if(Menu.IsPopupMenu) return;
			System.Collections.IEnumerable items = ItemsSource != null ? ItemsSource : Items;
			foreach(object item in items) {
				if(item is AgMenuItemBase) {
					AgMenuItemBase child = item as AgMenuItemBase;
					if(child.Template == null) {
						child.Template = MenuGetItemContainerTemplate(child);
						child.ApplyTemplate();
					}
				}
			}
		}
		/// <summary>
		/// Selection is stored on the root menu, so at most one item in the whole menu tree is
		/// selected at a time, and only when the root allows it.
		/// </summary>
		protected virtual void Select() {
			AgMenuBase mainMenu = Menu.RootMenu;
			if(mainMenu.AllowSelectItems)
				mainMenu.SelectedItem = this;
		}
		/// <summary>
		/// The base item handles no keys and returns false, leaving the key to the caller.
		/// </summary>
		protected internal virtual bool HandleKeyDown(Key key) {
			return false;
		}
		#endregion

		#region VisualStates
		protected enum MenuItemVisualState {
			Normal, Hot, Pressed, DroppedDown, DroppedDownSelected, DroppedDownHot, DroppedDownPressed,
			Disabled, Selected
		}
		/// <summary>
		/// Changing the flag recomputes Position; setting the same value does nothing.
		/// </summary>
		private bool IsFirstVisibleItem {
			get { return isFirstVisibleItem; }
			set {
				if(value == isFirstVisibleItem) return;
				isFirstVisibleItem = value;
				UpdatePosition();
			}
		}
		private bool IsLastVisibleItem {
			get { return isLastVisibleItem; }
			set {
				if(value == isLastVisibleItem) return;
				isLastVisibleItem = value;
				UpdatePosition();
			}
		}
		/// <summary>
		/// Mirrors State: only Disabled, Normal and Selected are produced here; the other values
		/// are for derived items.
		/// </summary>
		protected virtual MenuItemVisualState VisualState {
			get {
				if(!IsEnabled) return MenuItemVisualState.Disabled;
				if(this != Menu.RootMenu.SelectedItem) return MenuItemVisualState.Normal;
				return MenuItemVisualState.Selected;
			}
		}
		/// <summary>
		/// Stops at the first name the template defines, so a missing state falls back to the next
		/// one; for example, { "Hot", "Normal" } ends in Normal when there is no Hot state. An
		/// empty array changes nothing.
		/// </summary>
		protected void GoToState(string[] stateNames, bool useTransitions) {
			foreach(string stateName in stateNames) {
				if(VisualStateManager.GoToState(this, stateName, useTransitions))
					break;
			}
		}
		protected virtual void MenuOrientationChanged() {
		}
		protected virtual void ViewStyleChanged(AgMenuItemViewStyle oldValue) {
		}
		protected virtual void PositionChanged() {
		}
		protected virtual void UpdateAppearance() {
			GoToState(GetVisualStateNames(VisualState), true);
		}
		/// <summary>
		/// Each state maps to a fallback chain ending in Normal; a value outside the enum throws.
		/// </summary>
		protected virtual string[] GetVisualStateNames(MenuItemVisualState state) {
			switch(state) {
				case MenuItemVisualState.Normal:
					return new string[] { "Normal" };

				case MenuItemVisualState.Hot:
					return new string[] { "Hot", "Normal" };

				case MenuItemVisualState.Pressed:
					return new string[] { "Pressed", "Hot", "Normal" };

				case MenuItemVisualState.DroppedDown:
					return new string[] { "DroppedDown", "DroppedDownSelected", "Normal" };

				case MenuItemVisualState.DroppedDownSelected:
					return new string[] { "DroppedDownSelected", "Normal" };

				case MenuItemVisualState.DroppedDownHot:
					return new string[] { "DroppedDownHot", "DroppedDownSelected", "Normal" };

				case MenuItemVisualState.DroppedDownPressed:
					return new string[] { "DroppedDownPressed", "DroppedDownHot", "DroppedDownSelected", "Normal" };

				case MenuItemVisualState.Disabled:
					return new string[] { "Disabled", "Normal" };

				case MenuItemVisualState.Selected:
					return new string[] { "Selected", "Normal" };

				default:
					throw new Exception();
			}
		}
		private void UpdateMenuOrientation() {
			if(Menu == null) return;
			SetValue(MenuOrientationProperty, Menu.GetOrientation());
		}
		/// <summary>
		/// First and last: First if the menu has empty area, else Single. First only: First. Last
		/// only: Middle if the menu has empty area, else Last. Neither: Middle. For example, a lone
		/// item in a bar with free space becomes First, not Single.
		/// </summary>
		private void UpdatePosition() {
			if(Menu == null) return;
			bool hasEmptyArea = MenuHasEmptyArea();
			if(IsFirstVisibleItem) {
				if(isLastVisibleItem) {
					if(hasEmptyArea) {
						SetValue(PositionProperty, AgMenuItemPosition.First);
						return;
					} else {
						SetValue(PositionProperty, AgMenuItemPosition.Single);
						return;
					}
				} else {
					SetValue(PositionProperty, AgMenuItemPosition.First);
					return;
				}
			} else {
				if(isLastVisibleItem) {
					if(hasEmptyArea) {
						SetValue(PositionProperty, AgMenuItemPosition.Middle);
						return;
					} else {
						SetValue(PositionProperty, AgMenuItemPosition.Last);
						return;
					}
				} else {
					SetValue(PositionProperty, AgMenuItemPosition.Middle);
					return;
				}
			}
		}
		/// <summary>
		/// Chooses one of four styles from the kind of menu and whether this item is a sub-item.
		/// </summary>
		private void UpdateViewStyle() {
			if(Menu == null) return;
			if(Menu.IsPopupMenu) {
				SetValue(ViewStyleProperty, IsSubItem ? AgMenuItemViewStyle.PopupMenuSubItem : AgMenuItemViewStyle.PopupMenuItem);
				return;
			} else {
				SetValue(ViewStyleProperty, IsSubItem ? AgMenuItemViewStyle.MenuSubItem : AgMenuItemViewStyle.MenuItem);
				return;
			}
		}
		#endregion
	}
}
