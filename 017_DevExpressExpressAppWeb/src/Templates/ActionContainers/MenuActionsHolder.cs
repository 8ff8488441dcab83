/*
 * Builds an ASPxMenu from the actions of registered action containers and wires their execution on
 * server and client. On each load, OnLoad clears the menu and creates an executable item per
 * supported action through CreateItem, optionally moving actions marked IsCollapsed into one
 * collapsed submenu. It also composes a client ItemClick script from the items' client scripts.
 * Server clicks reach the item's Execute, and OnPreRender installs an Init script gathered from
 * the items. The items list built in OnLoad is shared with GetTestableControls and Dispose.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Security.Permissions;
using System.Web.UI;
using System.Web.UI.WebControls;
using DevExpress.ExpressApp.Actions;
using DevExpress.ExpressApp.Templates;
using DevExpress.ExpressApp.Utils;
using DevExpress.ExpressApp.Web.SystemModule;
using DevExpress.ExpressApp.Web.TestScripts;
using DevExpress.Persistent.Base;
using DevExpress.Web.ASPxClasses;
using DevExpress.Web.ASPxMenu;
namespace DevExpress.ExpressApp.Web.Templates.ActionContainers {
    [ToolboxItem(false), Obsolete("Use 'ActionContainerHolder' instead.")]
    public class MenuActionsHolder : ASPxMenu, ISupportCallbackUpdate, IActionContainer, ITestableContainer {
        /// <summary>
        /// Containers whose actions OnLoad turns into menu items; filled by the Register methods
        /// and cleared in Dispose.
        /// </summary>
        private List<IActionContainer> containers;
        private bool allowCollapse;
        private string collapsedItemCaption;
        /// <summary>
        /// Every executable item created in the last OnLoad, including those inside the collapsed
        /// submenu; null until OnLoad runs and after Dispose.
        /// </summary>
        private List<ExecutableMenuItem> items;
        private EventHandler<MenuActionItemCreatedEventArgs> menuActionItemCreated;
        protected override void OnPreRender(EventArgs e) {
            base.OnPreRender(e);
            this.EnableClientSideAPI = true;
            // Doubled braces escape String.Format, so the Init function body is the concatenated
            // update scripts of the top-level items.
            ClientSideEvents.Init = String.Format("function(s, e){{ {0} }}", GetUpdateScript(ControlUpdateReason.Any));
        }
        /// <summary>
        /// Casts the item to ExecutableMenuItem; the collapsed group is a plain MenuItem, but the
        /// client script stops items with sub-items from posting back.
        /// </summary>
        private void ASPxMenuActionsHolder_ItemClick(object source, MenuItemEventArgs e) {
            ((ExecutableMenuItem)e.Item).Execute();
        }
        /// <summary>
        /// Maps the action to an item type by successive type tests, so the last matching test
        /// wins; unsupported actions yield null and are added nowhere. The isFirst flag is shared
        /// by reference across one container's actions, so only its first visible item starts a new
        /// group.
        /// </summary>
        private ExecutableMenuItem CreateItem(ActionBase action, MenuItemCollection collection, ref bool isFirst) {
            ExecutableMenuItem item = null;
            SimpleAction simple = action as SimpleAction;
            if(simple != null) {
                item = new SimpleActionMenuItem(simple);
            }
            SingleChoiceAction singleChoice = action as SingleChoiceAction;
            if(singleChoice != null) {
                if(singleChoice.ItemType == SingleChoiceActionItemType.ItemIsOperation) {
                    item = new OperationsActionMenuItem(singleChoice);
                }
                if(singleChoice.ItemType == SingleChoiceActionItemType.ItemIsMode) {
                    item = new ModeActionMenuItem(singleChoice);
                }
            }
            ParametrizedAction parametrizedAction = action as ParametrizedAction;
            if(parametrizedAction != null) {
                item = new ParametrizedActionMenuItem(parametrizedAction);
            }
            PopupWindowShowAction popupShowAction = action as PopupWindowShowAction;
            if(popupShowAction != null) {
                item = new PopupWindowActionMenuItem(popupShowAction);
            }
            if(item != null) {
                item.Enabled = true;
                if(isFirst && item.Visible) {
                    item.BeginGroup = true;
                    isFirst = false;
                }
                collection.Add(item);
                items.Add(item);
            }
            // The event also fires with a null item and the handler may replace it; the
            // replacement is returned to OnLoad, while the collections keep the item added above.
            if(menuActionItemCreated != null) {
                MenuActionItemCreatedEventArgs args = new MenuActionItemCreatedEventArgs(action, item);
                menuActionItemCreated(this, args);
                item = args.ActionItem;
            }
            return item;
        }
        protected override void OnLoad(EventArgs e) {
            Items.Clear();
            items = new List<ExecutableMenuItem>();
            Boolean isFirst = true;
            Boolean isFirstForCollapsed = true;
            Unit itemMaxWidth = Unit.Pixel(0);
            Unit itemMaxHeight = Unit.Pixel(0);
            MenuItem collapsedItem = null;
            if(allowCollapse) {
                collapsedItem = new MenuItem(collapsedItemCaption);
                collapsedItem.BeginGroup = true;
            }
            // Client ItemClick handler built as text: items with sub-items never post back, and
            // each item with a client script gets its own name-matched branch appended below.
            String eventHandler = "function(s, e){ if(e.item.GetItemCount() != 0) { e.processOnServer = false;} ";
            foreach(IActionContainer actionContainer in containers) {
                // Reset per container so each container starts a new group, separately for the
                // main menu and the collapsed submenu.
                isFirst = true;
                isFirstForCollapsed = true;
                foreach(ActionBase action in actionContainer.Actions) {
                    // Actions are shown if they ignore selection, have no selection context, or
                    // their context currently has a selection type other than None.
                    if(action.SelectionDependencyType == SelectionDependencyType.Independent || (action.SelectionContext == null || action.SelectionContext.SelectionType != SelectionType.None)) {
                        ExecutableMenuItem currentItem;
                        // When collapsing is allowed, an action whose IsCollapsed attribute parses
                        // as true goes under the collapsed item; a missing or unparsable value
                        // counts as false.
                        if(allowCollapse && StringHelper.ParseToBool(action.Info.GetAttributeValue("IsCollapsed"), false)) {
                            currentItem = CreateItem(action, collapsedItem.Items, ref isFirstForCollapsed);
                        }
                        else {
                            currentItem = CreateItem(action, Items, ref isFirst);
                        }
                        if(currentItem != null) {
                            if(currentItem.Image.Width.Value > itemMaxWidth.Value) {
                                itemMaxWidth = currentItem.Image.Width;
                            }
                            if(currentItem.Image.Height.Value > itemMaxHeight.Value) {
                                itemMaxHeight = currentItem.Image.Height;
                            }
                            String script = currentItem.ClientExecutionScript;
                            // Normalises the script to end with a semicolon, e.g. ' alert(1) '
                            // becomes 'alert(1);', then wraps it in a branch on the item name that
                            // sets processOnServer to false.
                            if(!String.IsNullOrEmpty(script)) {
                                script = script.Trim();
                                if(!script.EndsWith(";")) {
                                    script += ";";
                                }
                                eventHandler += "\n\tif (e.item.name == '" + currentItem.Name + "') {\n\t\te.processOnServer=false; " + script + "\n\t}";
                            }
                        }
                    }
                }
            }
            // The collapsed item is added once, and only if at least one of its children is
            // visible; the break prevents adding it repeatedly.
            if(collapsedItem != null) {
                foreach(MenuItem item in collapsedItem.Items) {
                    if(item.Visible) {
                        Items.Add(collapsedItem);
                        break;
                    }
                }
            }
            eventHandler += "\n}";
            ClientSideEvents.ItemClick = eventHandler;
            // If only one dimension is known it is copied to the other, e.g. width 16 and height 0
            // give 16 by 16; if both stay 0, the image sizes are left unchanged.
            if(itemMaxWidth == 0) {
                itemMaxWidth = itemMaxHeight;
            }
            if(itemMaxHeight == 0) {
                itemMaxHeight = itemMaxWidth;
            }
            if(itemMaxHeight != 0 && itemMaxWidth != 0) {
                ItemImage.Width = itemMaxWidth;
                ItemImage.Height = itemMaxHeight;
                SubMenuItemImage.Width = itemMaxWidth;
                SubMenuItemImage.Height = itemMaxHeight;
            }
            // The base load runs last so it sees the freshly built Items.
            base.OnLoad(e);
        }
        public override void Dispose() {
            // Detaches the click handler, releases container references and disposes every created
            // item; base.Dispose runs even if one of these throws.
            try {
                ItemClick -= new MenuItemEventHandler(ASPxMenuActionsHolder_ItemClick);
                if(containers != null) {
                    containers.Clear();
                    containers = null;
                }
                if(items != null) {
                    foreach(ExecutableMenuItem item in items) {
                        item.Dispose();
                    }
                    items.Clear();
                    items = null;
                }
            }
            finally {
                base.Dispose();
            }
        }
        public MenuActionsHolder(params IActionContainer[] containers)
            : this() {
            RegisterContainer(containers);
        }
        public MenuActionsHolder(ICollection<IActionContainer> containers)
            : this() {
            RegisterContainers(containers);
        }
        public MenuActionsHolder()
            : base() {
            CssClass = "ASPxMenu";
            this.EnableDefaultAppearance = true;
            this.ItemStyle.CssClass = "ASPxMenuItem";
            this.ItemStyle.HoverStyle.CssClass = "ASPxMenuHoverItem";
            this.SubMenuStyle.CssClass = "ASPxSubMenu";
            this.SubMenuItemStyle.CssClass = "ASPxSubMenuItem";
            this.SubMenuItemStyle.HoverStyle.CssClass = "ASPxSubMenuHoverItem";
            containers = new List<IActionContainer>();
            ItemClick += new MenuItemEventHandler(ASPxMenuActionsHolder_ItemClick);
            SeparatorHeight = Unit.Percentage(100);
            ShowPopOutImages = DefaultBoolean.True;
        }
        /// <summary>
        /// Appends in order without checking for duplicates; containers must be registered before
        /// OnLoad reads them.
        /// </summary>
        public void RegisterContainers(ICollection<IActionContainer> containers) {
            foreach(IActionContainer container in containers) {
                this.containers.Add(container);
            }
        }
        public void RegisterContainer(params IActionContainer[] containers) {
            RegisterContainers(containers);
        }
        /// <summary>
        /// Client IDs of an item's parts are the menu's ClientID joined with '_' to the base menu's
        /// per-item IDs.
        /// </summary>
        public String GetItemClientId(ExecutableMenuItem menuItem) {
            return ClientID + "_" + base.GetItemTextCellID(menuItem);
        }
        public String GetItemElementClientId(ExecutableMenuItem menuItem) {
            return ClientID + "_" + base.GetItemTemplateContainerID(menuItem);
        }
        public String GetItemTemplateCellId(ExecutableMenuItem menuItem) {
            return ClientID + "_" + base.GetItemTemplateCellID(menuItem);
        }
        [DefaultValue(false)]
        public Boolean AllowCollapse {
            get { return allowCollapse; }
            set { allowCollapse = value; }
        }
        [DefaultValue((String)null)]
        public String CollapsedItemCaption {
            get { return collapsedItemCaption; }
            set { collapsedItemCaption = value; }
        }
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public new MenuItemCollection Items {
            get { return base.Items; }
        }
        public event EventHandler<MenuActionItemCreatedEventArgs> MenuActionItemCreated {
            add { menuActionItemCreated += value; }
            remove { menuActionItemCreated -= value; }
        }
        #region IActionContainer members
        public String ContainerId {
            get { return ClientID; }
            set { }
        }
        /// <summary>
        /// Actions come only from registered containers, so direct registration does nothing.
        /// </summary>
        public void Register(ActionBase action) {
        }
        /// <summary>
        /// Builds a new read-only list on each call, concatenating the containers' actions in
        /// registration order.
        /// </summary>
        public ReadOnlyCollection<ActionBase> Actions {
            get {
                List<ActionBase> actions = new List<ActionBase>();
                foreach(IActionContainer container in containers) {
                    actions.AddRange(container.Actions);
                }
                return actions.AsReadOnly();
            }
        }
        public void BeginUpdate() {
        }
        public void EndUpdate() {
        }
        /// <summary>
        /// Only top-level Items are examined, so items inside the collapsed submenu add no script;
        /// an empty menu yields an empty string.
        /// </summary>
        public String GetUpdateScript(ControlUpdateReason reason) {
            String script = String.Empty;
            foreach(MenuItem item in Items) {
                if(item is ISupportCallbackUpdate) {
                    script += ((ISupportCallbackUpdate)item).GetUpdateScript(reason);
                }
            }
            return script;
        }
        #endregion
        #region ITestableContainer Members
        /// <summary>
        /// Reads the list built by OnLoad and returns the items whose TestControl is non-null, cast
        /// to ITestable.
        /// </summary>
        public ITestable[] GetTestableControls() {
            List<ITestable> result = new List<ITestable>();
            foreach(ExecutableMenuItem item in items) {
                if(item.TestControl != null) {
                    result.Add((ITestable)item);
                }
            }
            return result.ToArray();
        }
        #endregion
    }
}
