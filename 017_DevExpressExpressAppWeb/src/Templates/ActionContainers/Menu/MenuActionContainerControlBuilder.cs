/*
 * Builds an ASPxMenu container in which every action becomes a menu item. Three dictionaries are
 * filled as action items are created: menu item to clickable action item, action to its source
 * container, and action to its menu action item. A server-side click looks up the clicked menu
 * item and forwards it to its owner. On load, a client-side ItemClick script is generated so that
 * parent items and items with their own client handlers skip the server round trip. UpdateGroups
 * places group separators wherever the active actions switch from one source container to another;
 * it runs after the items are added and again whenever an action's Active state changes.
 */
using System;
using System.Collections.Generic;
using System.Web.UI;
using DevExpress.ExpressApp.Model;
using DevExpress.ExpressApp.Templates;
using DevExpress.Web.ASPxMenu;
using DevExpress.ExpressApp.Actions;

namespace DevExpress.ExpressApp.Web.Templates.ActionContainers.Menu {
	public class MenuActionContainerControlBuilder : ActionContainerControlBuilderBase {
		/// <summary>
		/// Holds nested child menu items as well, each pointing at its top-level owner, so a click
		/// anywhere in a submenu reaches the right action item.
		/// </summary>
		private Dictionary<MenuItem, ClickableMenuActionItem> menuItemToActionItemMap;
		/// <summary>
		/// Records which container each action came from; UpdateGroups reads it to decide where
		/// separators go.
		/// </summary>
		private Dictionary<ActionBase, IActionContainer> actionToContainerMap;
		private Dictionary<ActionBase, MenuActionItemBase> actionToActionItemMap;
		private void menu_ItemClick(object source, MenuItemEventArgs e) {
			ProcessMenuItemClick(e.Item);
		}
		/// <summary>
		/// Recurses depth first, so every descendant, however deep, is registered under the same
		/// owner.
		/// </summary>
		private void ProcessChildMenuItems(MenuItem menuItem, ClickableMenuActionItem owner) {
			if(menuItem.Items.Count > 0) {
				foreach(MenuItem childMenuItem in menuItem.Items) {
					menuItemToActionItemMap.Add(childMenuItem, owner);
					ProcessChildMenuItems(childMenuItem, owner);
				}
			}
		}
		private void menu_Load(object sender, EventArgs e) {
			ASPxMenu menu = (ASPxMenu)sender;
			Control PageErrorLabel = menu.FindControl("PageErrorLabel");
			// The script opens a JavaScript function. Items that have children never post back,
			// because clicking them only opens the submenu.
			string eventedMenuClickHandler = @"function(s, e){ if(e.item.GetItemCount() != 0) { e.processOnServer = false;} ";
			foreach(MenuItem menuItem in menuItemToActionItemMap.Keys) {
				MenuItemWithClientClickHandler menuItemWithClientClickHandler = menuItem as MenuItemWithClientClickHandler;
				if(menuItemWithClientClickHandler != null) {
					string clientSideClickHandler = menuItemWithClientClickHandler.ClientSideClickHandler;
					if(!string.IsNullOrEmpty(clientSideClickHandler)) {
						clientSideClickHandler = clientSideClickHandler.Trim();
						// Adds a missing terminator so the next appended code stays valid; for
						// example, "doIt()" becomes "doIt();".
						if(!clientSideClickHandler.EndsWith(";")) {
							clientSideClickHandler += ";";
						}
						// Each custom handler runs only for the item with that name, and it
						// cancels server processing for that item.
						eventedMenuClickHandler += "\n\tif (e.item.name == '" + menuItem.Name + "') {\n\t\te.processOnServer=false; " + clientSideClickHandler + "\n\t}";
					}
				}
			}
			// Closes the function body; the finished text replaces the menu's client ItemClick
			// handler.
			eventedMenuClickHandler += "\n}";
			Control.ClientSideEvents.ItemClick = eventedMenuClickHandler;
		}
		protected virtual void ProcessMenuItemClick(MenuItem menuItem) {
			ClickableMenuActionItem actionItem;
			// Clicks on items not in the map are ignored.
			if(menuItemToActionItemMap.TryGetValue(menuItem, out actionItem)) {
				actionItem.OnClick(menuItem);
			}
		}
		protected override void AddActionItemControlsToContainerControl() {
			base.AddActionItemControlsToContainerControl();
			UpdateGroups();
		}
		protected override Control CreateContainerControlCore() {
			ASPxMenu menu = RenderHelper.CreateASPxMenu();
			menu.CssClass = "Menu";
			menu.Orientation = Orientation == ActionContainerOrientation.Horizontal ? DevExpress.Web.ASPxMenu.Orientation.Horizontal : DevExpress.Web.ASPxMenu.Orientation.Vertical;
			menu.Load += new EventHandler(menu_Load);
			menu.ItemClick += new MenuItemEventHandler(menu_ItemClick);
			return menu;
		}
		protected override ActionItem CreateActionItemCore(IActionContainer container, ActionBase action) {
			// The container is recorded before the base creates the item. Each action can be added
			// only once, because Dictionary.Add throws on a duplicate key.
			actionToContainerMap.Add(action, container);
			action.Changed += new EventHandler<ActionChangedEventArgs>(action_Changed);
			MenuActionItemBase result = (MenuActionItemBase)base.CreateActionItemCore(container, action);
			ClickableMenuActionItem clickableMenuActionItem = result as ClickableMenuActionItem;
			if(clickableMenuActionItem != null) {
				menuItemToActionItemMap.Add(clickableMenuActionItem.MenuItem, clickableMenuActionItem);
				ProcessChildMenuItems(result.MenuItem, clickableMenuActionItem);
			}
			actionToActionItemMap.Add(action, result);
			return result;
		}
		private void action_Changed(object sender, ActionChangedEventArgs e) {
			if(e.ChangedPropertyType == ActionChangedType.Active) {
				UpdateGroups();
			}
		}
		private void UpdateGroups() {
			if(ActionItems != null) {
				// The last container that had an active action; separators are placed relative to
				// it.
				IActionContainer currentGroup = null;
				foreach(ActionItem actionItem in ActionItems) {
					ActionBase action = actionItem.Action;
					MenuActionItemBase menuActionItem = (MenuActionItemBase)actionItem;
					IActionContainer localContainer = actionToContainerMap[action];
					// For example, with a1 and a2 from container c1, b1 (inactive) and b2 from c2:
					// a1 gets no separator because no group came before, a2 none, b1 none because
					// it is inactive, and b2 begins a group.
					if(action.Active.ResultValue && localContainer != currentGroup) {
						menuActionItem.MenuItem.BeginGroup = currentGroup != null;
						currentGroup = localContainer;
					}
					else {
						menuActionItem.MenuItem.BeginGroup = false;
					}
				}
			}
		}
		protected override ActionItem CreateDefaultActionItem(ActionBase action) {
			return new DefaultMenuActionItem(action);
		}
		protected override ActionItem CreateActionUrlItem(ActionUrl actionUrl) {
			return new DefaultMenuActionItem(actionUrl);
		}
		protected override ActionItem CreatePopupWindowShowActionItem(PopupWindowShowAction popupWindowShowAction) {
			return new PopupWindowActionMenuActionItem(popupWindowShowAction);
		}
		protected override ActionItem CreateParametrizedActionItem(ParametrizedAction parametrizedAction) {
			return new ParametrizedActionMenuActionItem(parametrizedAction);
		}
		protected override ActionItem CreateSingleChoiceActionItem(SingleChoiceAction singleChoiceAction) {
			// Mode items render as a selection-style menu item and all other item types as
			// operation items.
			if(singleChoiceAction.ItemType == SingleChoiceActionItemType.ItemIsMode) {
				return new SingleChoiceActionAsModeMenuActionItem(singleChoiceAction);
			}
			return new ChoiceActionItemAsOperationActionMenuItem(singleChoiceAction);
		}
		protected override ActionItem CreateSimpleActionItem(SimpleAction simpleAction) {
			return new SimpleActionMenuActionItem(simpleAction);
		}
		protected override void AddActionItemControlToContainerControlCore(ActionItem actionItem) {
			MenuActionItemBase menuActionItem = (MenuActionItemBase)actionItem;
			// Appends only the top-level menu item; its children arrive already attached to it.
			Control.Items.Add(menuActionItem.MenuItem);
		}
		public ASPxMenu Control {
			get {
				return (ASPxMenu)base.Control;
			}
		}
		public MenuActionContainerControlBuilder()
			: base() {
			menuItemToActionItemMap = new Dictionary<MenuItem, ClickableMenuActionItem>();
			actionToContainerMap = new Dictionary<ActionBase, IActionContainer>();
			actionToActionItemMap = new Dictionary<ActionBase, MenuActionItemBase>();
		}
		/// <summary>
		/// Detaches the Changed handlers that CreateActionItemCore attached, and drops all three
		/// maps before the base disposal.
		/// </summary>
		public override void Dispose() {
			if(ActionItems != null) {
				foreach(ActionItem actionItem in ActionItems) {
					actionItem.Action.Changed -= new EventHandler<ActionChangedEventArgs>(action_Changed);
				}
			}
			if(menuItemToActionItemMap != null) {
				menuItemToActionItemMap.Clear();
				menuItemToActionItemMap = null;
			}
			if(actionToContainerMap != null) {
				actionToContainerMap.Clear();
				actionToContainerMap = null;
			}
			if(actionToActionItemMap != null) {
				actionToActionItemMap.Clear();
				actionToActionItemMap = null;
			}
			base.Dispose();
		}
	}
}
