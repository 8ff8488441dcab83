/*
 * Turns framework actions into web controls and menu items. Each item class builds its control or
 * menu item in the constructor and then calls SynchronizeWithAction; its Set overrides write
 * caption, enabled and visible state, tool tip, image and confirmation onto that control. Single
 * choice actions become menu trees. Each created MenuItem is mapped to its ChoiceActionItem in a
 * dictionary, so a server click looks up the chosen item and executes it. Templated menu items
 * create their control only when the menu instantiates the template, and synchronize again at that
 * point. Where Dispose is overridden, it detaches handlers or drops the created control.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Web.UI;
using System.Web.UI.Design;
using System.Web.UI.WebControls;
using DevExpress.ExpressApp.Actions;
using DevExpress.ExpressApp.Templates;
using DevExpress.ExpressApp.Utils;
using DevExpress.ExpressApp.Web.TestScripts;

using DevExpress.Web.ASPxEditors;
using DevExpress.Web.ASPxMenu;

namespace DevExpress.ExpressApp.Web.Templates.ActionContainers {
	/// <summary>
	/// An action shown as a button: caption, image, tool tip and state follow the action.
	/// </summary>
	public class ButtonActionItem : ControlActionItem, ISupportCallbackUpdate {
		ASPxButton button;
		/// <summary>
		/// The button must exist before SynchronizeWithAction runs, because the Set overrides write
		/// straight into it.
		/// </summary>
		public ButtonActionItem(ActionBase action) : base(action) {
			button = RenderHelper.CreateASPxButton();
			button.ID = WebIdHelper.GetCorrectedActionId(action);
			SynchronizeWithAction();
		}
		public ASPxButton Button {
			get { return button; }
		}
		public override Control Control {
			get { return button; }
		}
		protected override void SetCaption(string caption) {
			ActionItemPaintStyle style = ResultPaintStyle;
			// In image-only style the text is dropped only when the button already has an image,
			// so a button without an image keeps its caption. The result depends on whether
			// SetImage has already set the URL.
			button.Text = style == ActionItemPaintStyle.Image && !button.Image.IsEmpty ? string.Empty : caption;
		}
		protected override void SetEnabled(bool enabled) {
			// Both the browser-side and server-side enabled flags follow the action.
			button.ClientEnabled = enabled;
			button.Enabled = enabled;
		}
		protected override void SetVisible(bool visible) {
			button.Visible = visible;
		}
		protected override void SetToolTip(string toolTip) {
			button.ToolTip = toolTip;
		}
		protected override void SetImage(ImageInfo imageInfo) {
			// The image URL is cleared for caption-only style as well as for an empty ImageInfo.
			button.Image.Url = imageInfo.IsEmpty || ResultPaintStyle == ActionItemPaintStyle.Caption ? null : imageInfo.ImageUrl;
		}
		protected override void SetConfirmationMessage(string message) {
			ConfirmationsHelper.SetConfirmationScript(button, message);
		}
		public override string TestCaption {
			get { return Action.Caption; }
		}
		public override string ClientId {
			get { return button.ClientID; }
		}
		public override IJScriptTestControl TestControl {
			get { return new ASPxButtonTestControlScriptsDeclaration(); }
		}
		public string GetUpdateScript(ControlUpdateReason reason) {
			// Returns the script that refreshes this button in the browser after a callback, for
			// the given reason.
			return JSUpdateScriptHelper.GetControlUpdateScript(button, Action, reason);
		}
		public override void Dispose() {
			// The null check and the cleared field let Dispose run more than once without
			// disposing the button twice.
			if(button != null) {
				button.Dispose();
				button = null;
			}
			base.Dispose();
		}
	}
	/// <summary>
	/// An ActionUrl as a link: its address is the action's URL for the current object.
	/// </summary>
	public class ActionUrlItem : ControlActionItem {
		ASPxHyperLink link;
		public ActionUrlItem(ActionUrl action) : base(action) {
			link = RenderHelper.CreateASPxHyperLink();
			link.ID = WebIdHelper.GetCorrectedActionId(action);
			// A null target adds no target, so the link opens in the same window.
			link.Target = action.OpenInNewWindow ? "_blank" : null;
			link.NavigateUrl = action.UrlFormatString;
			SynchronizeWithAction();
		}
		public override Control Control {
			get { return link; }
		}
		protected override void SetCaption(string caption) {
			// The caption is HTML-encoded, so any markup in it shows as text.
			link.Text = System.Web.HttpUtility.HtmlEncode(caption);
		}
		protected override void SetEnabled(bool enabled) {
			link.Enabled = enabled;
		}
		protected override void SetVisible(bool visible) {
			link.Visible = visible;
		}
		protected override void SetToolTip(string toolTip) {
			link.ToolTip = toolTip;
		}
		/// <summary>
		/// A link shows no image and asks no confirmation, so these two overrides ignore the
		/// action's values.
		/// </summary>
		protected override void SetImage(ImageInfo imageInfo) {
		}
		protected override void SetConfirmationMessage(string message) {
		}
		public override string TestCaption {
			get { return Action.Caption; }
		}
		public override string ClientId {
			get { return link.ClientID; }
		}
		public override IJScriptTestControl TestControl {
			get { return new JSDefaultTestControl(); }
		}
	}
	/// <summary>
	/// A label and a drop-down of a single choice action's items.
	/// </summary>
	public abstract class DropDownSingleChoiceActionControlBase : Table, INamingContainer {
		readonly System.Web.UI.WebControls.Label label = new System.Web.UI.WebControls.Label();
		readonly ASPxComboBox comboBox;
		protected DropDownSingleChoiceActionControlBase() {
			comboBox = RenderHelper.CreateASPxComboBox();
			// The fixed ID DD is unique only within this naming container; INamingContainer
			// prefixes each instance's client ID.
			comboBox.ID = "DD";
		}
		public System.Web.UI.WebControls.Label Label {
			get { return label; }
		}
		public ASPxComboBox ComboBox {
			get { return comboBox; }
		}
		/// <summary>
		/// Derived classes choose the table layout and call these two methods to put the label and
		/// the combo box into cells they create.
		/// </summary>
		protected void FillLabelCell(TableCell cell) {
			cell.Controls.Add(label);
		}
		protected void FillEditorCell(TableCell cell) {
			cell.Controls.Add(comboBox);
		}
	}
	/// <summary>
	/// A single choice action's items as a menu (the tree of its items).
	/// </summary>
	public class TreeSingleChoiceActionControl : WebControl, INamingContainer {
		readonly ASPxMenu menu;
		/// <summary>
		/// Renders as a div that holds the menu. The ID Menu only has to be unique inside this
		/// naming container.
		/// </summary>
		public TreeSingleChoiceActionControl() : base(HtmlTextWriterTag.Div) {
			menu = RenderHelper.CreateASPxMenu();
			menu.ID = "Menu";
			Controls.Add(menu);
		}
		public ASPxMenu Menu {
			get { return menu; }
		}
	}
	/// <summary>
	/// A single choice action as a menu: a root item with the action's items; a click runs the
	/// chosen item.
	/// </summary>
	public class TreeSingleChoiceActionItem : ControlActionItem {
		readonly TreeSingleChoiceActionControl control = new TreeSingleChoiceActionControl();
		/// <summary>
		/// Maps each created MenuItem to its choice item so that a server click can find it.
		/// FillItems rebuilds the map together with the menu.
		/// </summary>
		readonly Dictionary<MenuItem, ChoiceActionItem> items = new Dictionary<MenuItem, ChoiceActionItem>();
		MenuItem rootItem;
		public TreeSingleChoiceActionItem(SingleChoiceAction action) : base(action) {
			control.ID = WebIdHelper.GetCorrectedActionId(action);
			control.Menu.ItemClick += Menu_ItemClick;
			// Rebuilds the menu whenever the action's items change; Dispose detaches this handler.
			action.ItemsChanged += Action_ItemsChanged;
			FillItems();
			SynchronizeWithAction();
		}
		public new SingleChoiceAction Action {
			get { return (SingleChoiceAction)base.Action; }
		}
		void Action_ItemsChanged(object sender, EventArgs e) {
			FillItems();
		}
		void FillItems() {
			// The menu and the map are cleared together, so the map never keeps keys for menu
			// items that are gone. The new root item carries the action's caption and id and holds
			// all the choices.
			control.Menu.Items.Clear();
			items.Clear();
			rootItem = new MenuItem(Action.Caption, Action.Id);
			control.Menu.Items.Add(rootItem);
			AddItems(Action.Items, rootItem.Items);
		}
		/// <summary>
		/// Recurses into each item's children, so choices nested two levels deep become menu items
		/// nested two levels deep. Inactive items are hidden; disabled items are disabled in the
		/// browser only.
		/// </summary>
		void AddItems(ChoiceActionItemCollection source, MenuItemCollection target) {
			foreach(ChoiceActionItem item in source) {
				MenuItem menuItem = new MenuItem(item.Caption, item.Id);
				menuItem.Visible = item.Active;
				menuItem.ClientEnabled = item.Enabled;
				menuItem.BeginGroup = item.BeginGroup;
				items[menuItem] = item;
				target.Add(menuItem);
				AddItems(item.Items, menuItem.Items);
			}
		}
		void Menu_ItemClick(object source, MenuItemEventArgs e) {
			ChoiceActionItem item;
			// The root item is never put in the map, so a click on it, or on any unmapped item,
			// does nothing.
			if(items.TryGetValue(e.Item, out item)) {
				Action.DoExecute(item);
			}
		}
		public override Control Control {
			get { return control; }
		}
		protected override void SetCaption(string caption) {
			// Guards against a call made before FillItems has created the root item.
			if(rootItem != null) {
				rootItem.Text = caption;
			}
		}
		protected override void SetEnabled(bool enabled) {
			// Only the browser-side flag is set; the menu's server-side Enabled is left as it is.
			control.Menu.ClientEnabled = enabled;
		}
		protected override void SetVisible(bool visible) {
			control.Visible = visible;
		}
		protected override void SetToolTip(string toolTip) {
			control.ToolTip = toolTip;
		}
		protected override void SetImage(ImageInfo imageInfo) {
		}
		protected override void SetConfirmationMessage(string message) {
		}
		public override string TestCaption {
			get { return Action.Caption; }
		}
		public override string ClientId {
			get { return control.ClientID; }
		}
		public override IJScriptTestControl TestControl {
			get { return new JSASPxTreeSingleChoiceActionControl(); }
		}
		public override void Dispose() {
			// Checked for null before the items handler is detached from the action.
			if(Action != null) {
				Action.ItemsChanged -= Action_ItemsChanged;
			}
			control.Menu.ItemClick -= Menu_ItemClick;
			base.Dispose();
		}
	}
	/// <summary>
	/// Behaves exactly like TreeSingleChoiceActionItem; only the type differs.
	/// </summary>
	public class TreeSingleChoiceActionItemOld : TreeSingleChoiceActionItem {
		public TreeSingleChoiceActionItemOld(SingleChoiceAction action) : base(action) { }
	}
	/// <summary>
	/// Same behaviour as TreeSingleChoiceActionItem under another type name.
	/// </summary>
	public class SingleChoiceActionItemAsOperationList : TreeSingleChoiceActionItem {
		public SingleChoiceActionItemAsOperationList(SingleChoiceAction action) : base(action) { }
	}
	/// <summary>
	/// The designer of the action container holder in Visual Studio: shows the container as a
	/// box with its ID.
	/// </summary>
	public class ActionContainerHolderDesigner : ControlDesigner {
		/// <summary>
		/// Shows the component's site name, HTML-encoded, or the text ActionContainerHolder when
		/// the component has no site.
		/// </summary>
		public override string GetDesignTimeHtml() {
			return "<div style=\"border:1px dashed gray;padding:2px\">" + System.Web.HttpUtility.HtmlEncode(Component.Site != null ? Component.Site.Name : "ActionContainerHolder") + "</div>";
		}
	}
}
namespace DevExpress.ExpressApp.Web.Templates.ActionContainers.Menu {
	/// <summary>
	/// An action shown as a menu item.
	/// </summary>
	public abstract class MenuActionItemBase : ActionItem {
		MenuItem menuItem;
		/// <summary>
		/// CreateMenuItem is abstract and is called from this constructor, so an override runs
		/// before the derived constructor's body and cannot rely on fields that body sets.
		/// </summary>
		protected MenuActionItemBase(ActionBase action) : base(action) {
			menuItem = CreateMenuItem();
			menuItem.Name = action.Id;
			SynchronizeWithAction();
		}
		protected abstract MenuItem CreateMenuItem();
		public MenuItem MenuItem {
			get { return menuItem; }
		}
		protected override void SetCaption(string caption) {
			// Same rule as the button: in image-only style the text is dropped only when an image
			// URL is already set.
			menuItem.Text = ResultPaintStyle == ActionItemPaintStyle.Image && !menuItem.Image.IsEmpty ? string.Empty : caption;
		}
		protected override void SetEnabled(bool enabled) {
			menuItem.ClientEnabled = enabled;
			menuItem.Enabled = enabled;
		}
		protected override void SetVisible(bool visible) {
			menuItem.Visible = visible;
		}
		protected override void SetToolTip(string toolTip) {
			menuItem.ToolTip = toolTip;
		}
		protected override void SetImage(ImageInfo imageInfo) {
			// Unlike the button, the image is kept in caption-only style; only an empty ImageInfo
			// clears it.
			menuItem.Image.Url = imageInfo.IsEmpty ? null : imageInfo.ImageUrl;
		}
		protected override void SetConfirmationMessage(string message) {
			// Only items of the click-handler type get a confirmation; for any other item the
			// message is ignored. The handler returns early when the confirmation script evaluates
			// false. It is cleared when confirmations are off or the message is empty.
			MenuItemWithClientClickHandler clickable = menuItem as MenuItemWithClientClickHandler;
			if(clickable != null) {
				clickable.ClientSideClickHandler = ConfirmationsHelper.IsConfirmationsEnabled && !string.IsNullOrEmpty(message) ? "if(!" + ConfirmationsHelper.GetConfirmationScript(message) + ") return;" : null;
			}
		}
		public override string TestCaption {
			get { return Action.Caption; }
		}
		public override string ClientId {
			// Joins the menu's client ID with the item's index: menu Menu1 and index 2 give
			// Menu1_DXI2_. The index uses the invariant culture. The result is null while the item
			// is not in a menu.
			get { return menuItem.Menu != null ? menuItem.Menu.ClientID + "_DXI" + menuItem.Index.ToString(CultureInfo.InvariantCulture) + "_" : null; }
		}
		public override IJScriptTestControl TestControl {
			get { return new JSASPxMenuActionsHolderItem(); }
		}
	}
	/// <summary>
	/// A menu item whose content is a control (made by CreateControlCore) instead of a text.
	/// </summary>
	public abstract class TemplatedMenuActionItem : MenuActionItemBase, ITemplate {
		Control control;
		protected TemplatedMenuActionItem(ActionBase action) : base(action) {
			// The item acts as its own template, so the menu calls InstantiateIn to build the
			// item's content.
			MenuItem.Template = this;
		}
		protected override MenuItem CreateMenuItem() {
			return new MenuItem();
		}
		protected abstract Control CreateControlCore();
		public Control Control {
			get { return control; }
		}
		void ITemplate.InstantiateIn(Control container) {
			// Control stays null until this runs. SynchronizeWithAction is called again so that
			// the new control gets the action's current state.
			control = CreateControlCore();
			container.Controls.Add(control);
			SynchronizeWithAction();
		}
		public override void Dispose() {
			// Only the reference is dropped; the control stays in the container it was added to.
			control = null;
			base.Dispose();
		}
	}
	/// <summary>
	/// A popup action as a menu item: its click opens the popup.
	/// </summary>
	public class PopupWindowActionMenuActionItem : ClickableMenuActionItem {
		public PopupWindowActionMenuActionItem(PopupWindowShowAction action) : base(action) { }
		protected override void ProcessItemClick(MenuItem menuItem) {
			// A click does not execute the action on the server; it registers a startup script
			// that opens the action's popup window.
			WebApplication.Instance.PopupWindowManager.RegisterStartupPopupWindowShowActionScript(null, (PopupWindowShowAction)Action);
		}
	}
	/// <summary>
	/// A mode-switching single choice action as a menu item with its items below; the selected
	/// item's caption is shown on the root.
	/// </summary>
	public class SingleChoiceActionAsModeMenuActionItem : ChoiceActionItemAsOperationActionMenuItem {
		public SingleChoiceActionAsModeMenuActionItem(SingleChoiceAction action) : base(action) { }
		protected override void SetCaption(string caption) {
			SingleChoiceAction action = (SingleChoiceAction)Action;
			// Caption View with selected item Grid gives "View: Grid"; with no selection the
			// caption is used unchanged.
			base.SetCaption(action.SelectedItem != null ? caption + ": " + action.SelectedItem.Caption : caption);
		}
	}
	/// <summary>
	/// A single choice action as a menu item with a sub-item per choice; a click on a sub-item
	/// runs it.
	/// </summary>
	public class ChoiceActionItemAsOperationActionMenuItem : ClickableMenuActionItem {
		readonly Dictionary<MenuItem, ChoiceActionItem> items = new Dictionary<MenuItem, ChoiceActionItem>();
		public ChoiceActionItemAsOperationActionMenuItem(SingleChoiceAction action) : base(action) {
			// The sub-items are filled once here; this class does not subscribe to the action's
			// ItemsChanged.
			FillItems(action.Items, MenuItem.Items);
		}
		void FillItems(ChoiceActionItemCollection source, MenuItemCollection target) {
			foreach(ChoiceActionItem item in source) {
				MenuItem menuItem = new MenuItemWithClientClickHandler();
				menuItem.Text = item.Caption;
				// The name joins the action id and the item id: action Export and item Pdf give
				// Export_Pdf, so sub-item names stay distinct across actions.
				menuItem.Name = Action.Id + "_" + item.Id;
				menuItem.Visible = item.Active;
				menuItem.ClientEnabled = item.Enabled;
				items[menuItem] = item;
				target.Add(menuItem);
				FillItems(item.Items, menuItem.Items);
			}
		}
		protected override void ProcessItemClick(MenuItem menuItem) {
			ChoiceActionItem item;
			// The action's own menu item and any other unmapped item are not in the map, so clicks
			// on them are ignored.
			if(items.TryGetValue(menuItem, out item)) {
				((SingleChoiceAction)Action).DoExecute(item);
			}
		}
	}
}
