/*
 * Renders actions as ASP.NET web controls: tab templates for navigation tabs, a menu for a
 * single-choice action, and editor-plus-button controls for parametrized actions. The tab
 * templates build a three-cell table, and the middle cell's image and label are filled during data
 * binding from the tab in the naming container. The menu container turns a registered choice
 * action's item tree into nested MenuChoiceActionItem objects. Each of those listens to its item's
 * Changed event until it is disposed, and a click executes the action with the clicked item.
 * ParametrizedActionControl pairs a subclass-created editor with a button and emits client script
 * at render time, and CreateControl picks the subclass from the parameter's value type.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Collections.ObjectModel;
using System.Web.UI;
using System.Web.UI.WebControls;
using DevExpress.Web.ASPxMenu;
using DevExpress.ExpressApp.Utils;
using DevExpress.ExpressApp.Actions;
using System.Drawing;
using DevExpress.Web.ASPxEditors;
using DevExpress.Web.ASPxClasses;
using DevExpress.ExpressApp.Web.Utils;
using DevExpress.ExpressApp.Core.Design;
using DevExpress.ExpressApp.Web.TestScripts;
using DevExpress.Web.ASPxGridView;
using DevExpress.Web.ASPxTabControl;
using DevExpress.ExpressApp.Templates;
using DevExpress.Web.ASPxClasses.Internal;


namespace DevExpress.ExpressApp.Web.Templates.ActionContainers {
    /// <summary>
    /// Holds the tab markup shared by the normal and active tab templates; the owner decides
    /// whether an image is added.
    /// </summary>
    public class NavigationTabTemplateBase {
        private IShowImages owner;

        /// <summary>
        /// Lays out one row of three cells: a left panel, a middle cell with an optional image and
        /// a label, and a right panel. isSelected only switches the three CSS classes to their
        /// "Selected" variants. Text and image are not set here; they are filled in by the
        /// DataBinding handlers, so they only appear once the container is data-bound.
        /// </summary>
        protected Table GetTabTemplateTable(bool isSelected) {
            String tabLeftPartClassName = isSelected ? "TabLeftPartSelected" : "TabLeftPart";
            String tabMiddlePartClassName = isSelected ? "TabMiddlePartSelected" : "TabMiddlePart";
            String tabRightPartClassName = isSelected ? "TabRightPartSelected" : "TabRightPart";

            Table table = RenderHelper.CreateTable();
            table.BorderWidth = 0;
            table.CellPadding = 0;
            table.CellSpacing = 0;

            TableRow row = new TableRow();
            table.Rows.Add(row);

            TableCell leftCell = new TableCell();
            Panel leftPanel = new Panel();
            leftPanel.CssClass = tabLeftPartClassName;
            leftCell.Controls.Add(leftPanel);

            row.Cells.Add(leftCell);


            TableCell tabCell = new TableCell();
            tabCell.CssClass = tabMiddlePartClassName;

            row.Cells.Add(tabCell);

            // With a null owner or ShowImages false, no image control is created at all, so
            // image_DataBinding never runs for that tab.
            if((owner != null) && owner.ShowImages) {
                System.Web.UI.WebControls.Image image = new System.Web.UI.WebControls.Image();
                image.DataBinding += new EventHandler(image_DataBinding);
                tabCell.Controls.Add(image);
            }
            Label label = new Label();
            label.DataBinding += new EventHandler(label_DataBinding);

            tabCell.Controls.Add(label);


            TableCell rightCell = new TableCell();
            // The leftPanel variable is reused here for the right-hand panel.
            leftPanel = new Panel();
            leftPanel.CssClass = tabRightPartClassName;
            rightCell.Controls.Add(leftPanel);
            row.Cells.Add(rightCell);
            return table;
        }
        /// <summary>
        /// Reads TabImage from a TabControlTemplateContainerBase naming container. If the container
        /// is of any other type, or if the properties are null or empty, the image is hidden
        /// instead of being rendered with no URL.
        /// </summary>
        private void image_DataBinding(object sender, EventArgs e) {
            System.Web.UI.WebControls.Image image = (System.Web.UI.WebControls.Image)sender;
            TabImageProperties imageProperties = null;
            if(image.NamingContainer is TabControlTemplateContainerBase) {
                imageProperties = ((TabControlTemplateContainerBase)image.NamingContainer).TabBase.TabImage;
            }
            if(imageProperties == null) {
                image.Visible = false;
                return;
            }
            if(imageProperties.IsEmpty) {
                image.Visible = false;
                return;
            }
            image.ImageUrl = imageProperties.Url;
        }
        /// <summary>
        /// The two container checks are independent, so a page-control tab page and a tab-control
        /// tab are both handled. Under any other naming container the label keeps its empty text.
        /// </summary>
        private void label_DataBinding(object sender, EventArgs e) {
            Label label = (Label)sender;
            if(label.NamingContainer is PageControlTemplateContainer) {
                TabPage tabPage = ((PageControlTemplateContainer)label.NamingContainer).TabPage;
                label.Text = tabPage.Text;
                label.Enabled = tabPage.Enabled;
            }
            if(label.NamingContainer is TabControlTemplateContainer) {
                Tab tab = ((TabControlTemplateContainer)label.NamingContainer).Tab;
                label.Text = tab.Text;
                label.Enabled = tab.Enabled;
            }
        }
        /// <summary>
        /// owner may be null; GetTabTemplateTable then adds no image.
        /// </summary>
        public NavigationTabTemplateBase(IShowImages owner) {
            this.owner = owner;
        }
    }

    public class NavigationTabTemplate : NavigationTabTemplateBase, ITemplate {
        public NavigationTabTemplate(IShowImages owner) : base(owner) { }
        /// <summary>
        /// Called once per tab that uses this template, adding a fresh unselected-style table each
        /// time.
        /// </summary>
        public void InstantiateIn(Control container) {
            container.Controls.Add(GetTabTemplateTable(false));
        }
    }

    public class NavigationActiveTabTemplate : NavigationTabTemplateBase, ITemplate {
        public NavigationActiveTabTemplate(IShowImages owner) : base(owner) { }
        /// <summary>
        /// Same as NavigationTabTemplate but passes true, so the "Selected" CSS classes are used.
        /// </summary>
        public void InstantiateIn(Control container) {
            container.Controls.Add(GetTabTemplateTable(true));
        }
    }

    [ToolboxItem(false)]
    public class NavigationMenuActionContainer : ASPxMenu, IActionContainer, ISupportUpdate {
        #region IActionContainer Members

        private List<ActionBase> actions = new List<ActionBase>();
        private List<MenuActionItem> actionItems = new List<MenuActionItem>();
        /// <summary>
        /// Holds the most recently registered single-choice action; every item click is executed
        /// through this action.
        /// </summary>
        private SingleChoiceAction action;
        private String containerId;

        /// <summary>
        /// The cast relies on every clicked item being a MenuChoiceActionItem, which holds for
        /// items added by Register.
        /// </summary>
        private void NavigationMenuActionContainer_ItemClick(object source, MenuItemEventArgs e) {
            action.DoExecute(((MenuChoiceActionItem)e.Item).ActionItem);
        }
        /// <summary>
        /// Mirrors the choice item tree depth-first. For example, an item with two children becomes
        /// a menu item holding two sub-items, each built the same way.
        /// </summary>
        private MenuItem GetMenuItem(ChoiceActionItem choiceItem) {
            MenuChoiceActionItem menuItem = new MenuChoiceActionItem(choiceItem);
            foreach(ChoiceActionItem child in choiceItem.Items) {
                MenuItem childMenuItem = GetMenuItem(child);
                if(menuItem != null) {
                    menuItem.Items.Add(childMenuItem);
                }
            }
            return menuItem;
        }
        /// <summary>
        /// Returns a MenuSimpleActionItem for a SimpleAction and null for any other action type.
        /// </summary>
        private MenuActionItem CreateActionItem(ActionBase action) {
            if(action is SimpleAction) {
                return new MenuSimpleActionItem((SimpleAction)action);
            }
            return null;
        }
        /// <summary>
        /// Only acts when no earlier handler has handled the exception; it reports the exception as
        /// a page error and then marks it handled.
        /// </summary>
        private void action_HandleException(object sender, DevExpress.ExpressApp.Actions.HandleExceptionEventArgs e) {
            if(!e.Handled) {
                ErrorHandling.SetPageError(e.Exception);
                e.Handled = true;
            }
        }
        public NavigationMenuActionContainer() {
            // AutoPostBack makes a client click post back, so the server-side ItemClick handler
            // runs.
            AutoPostBack = true;
            ItemClick += new MenuItemEventHandler(NavigationMenuActionContainer_ItemClick);
        }
        /// <summary>
        /// Hidden from the designer and property grid because the items are built from actions at
        /// run time.
        /// </summary>
        [DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public new MenuItemCollection Items {
            get { return base.Items; }
        }
        [DefaultValue(null)]
        [Category("Design")]
        [TypeConverter(typeof(ContainerIdConverter))]
        public String ContainerId {
            get { return containerId; }
            set { containerId = value; }
        }
        /// <summary>
        /// Actions other than SingleChoiceAction are ignored. Each call appends the action's
        /// top-level items to the menu, so registering the same action twice shows its items twice.
        /// </summary>
        public void Register(ActionBase action) {
            if(action is SingleChoiceAction) {
                SingleChoiceAction singleChoiceAction = (SingleChoiceAction)action;
                actions.Add(singleChoiceAction);
                this.action = (SingleChoiceAction)action;
                foreach(ChoiceActionItem item in singleChoiceAction.Items) {
                    MenuItem menuItem = GetMenuItem(item);
                    if(menuItem != null) {
                        Items.Add(menuItem);
                    }
                }
            }
        }
        [DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public ReadOnlyCollection<ActionBase> Actions {
            get { return actions.AsReadOnly(); }
        }

        #endregion

        #region ISupportUpdate Members

        /// <summary>
        /// Both update methods do nothing; Register changes the menu immediately.
        /// </summary>
        public void BeginUpdate() { }
        public void EndUpdate() { }
        #endregion

        /// <summary>
        /// Detaches the click handler and disposes the item wrappers and the top-level choice menu
        /// items, which dispose their own sub-items. It then unhooks HandleException from each
        /// registered action. base.Dispose sits in finally so it runs even if disposing an item
        /// throws.
        /// </summary>
        public override void Dispose() {
            try {
                ItemClick -= new MenuItemEventHandler(NavigationMenuActionContainer_ItemClick);
                foreach(MenuActionItem item in actionItems) {
                    item.Dispose();
                }
                actionItems.Clear();
                foreach(MenuItem menuItem in Items) {
                    MenuChoiceActionItem choiceMenuItem = menuItem as MenuChoiceActionItem;
                    if(choiceMenuItem != null) {
                        choiceMenuItem.Dispose();
                    }
                }
                foreach(ActionBase action in actions) {
                    action.HandleException -= new EventHandler<HandleExceptionEventArgs>(action_HandleException);
                }
                actions.Clear();
            }
            finally {
                base.Dispose();
            }
        }
    }

    /// <summary>
    /// Maps ActionBaseItem's setters onto the wrapped MenuItem. The image, large image,
    /// confirmation and shortcut setters ignore changes, so the image set at creation stays.
    /// </summary>
    public abstract class MenuActionItem : ActionBaseItem {
        public abstract MenuItem MenuItem { get; }
        /// <summary>
        /// Fills the image only when the action has an image and the loader returns non-empty info;
        /// the action caption becomes the alternate text.
        /// </summary>
        private void SetImageProperties(MenuItemImageProperties properties, ActionBase action) {
            if(action.HasImage) {
                ImageInfo imageInfo = ImageLoader.Instance.GetImageInfo(action.ImageName);
                if(!imageInfo.IsEmpty) {
                    properties.Url = imageInfo.ImageUrl;
                    properties.AlternateText = action.Caption;
                    properties.Height = imageInfo.Height;
                    properties.Width = imageInfo.Width;
                }
            }
        }

        protected override void SetEnabled(bool enabled) {
            MenuItem.Enabled = enabled;
        }
        protected override void SetVisible(bool visible) {
            MenuItem.Visible = visible;
        }
        protected override void SetCaption(string caption) {
            MenuItem.Text = caption;
        }
        protected override void SetToolTip(string toolTip) {
            MenuItem.ToolTip = toolTip;
        }
        /// <summary>
        /// A paint style change re-syncs the properties that depend on it through the base class.
        /// </summary>
        protected override void SetPaintStyle(ActionItemPaintStyle paintStyle) {
            SynchronizeWithActionPaintStyleDependentProperties();
        }
        protected override void SetImage(ImageInfo image) { }
        protected override void SetLargeImage(ImageInfo imageInfo) { }
        protected override void SetConfirmationMessage(String message) { }
        protected override void SetShortcut(String shortcutString) { }
        public MenuActionItem(ActionBase action) : base(action) { }
        /// <summary>
        /// Only a SimpleAction yields a menu item, captioned with the action's caption; any other
        /// action type gives null.
        /// </summary>
        protected virtual MenuItem CreateMenuItem(ActionBase action) {
            MenuItem menuItem = null;
            if(action is SimpleAction) {
                SimpleAction simpleAction = (SimpleAction)action;
                menuItem = new MenuItem();
                menuItem.Text = action.Caption;
                SetImageProperties(menuItem.Image, action);
            }
            return menuItem;
        }
    }

    public class MenuSimpleActionItem : MenuActionItem {
        private MenuItem menuItem;
        public override MenuItem MenuItem {
            get { return menuItem; }
        }
        public MenuSimpleActionItem(SimpleAction action)
            : base(action) {
            // menuItem must exist before SynchronizeWithAction, because the sync calls the setters
            // above, which dereference MenuItem.
            menuItem = CreateMenuItem(action);
            SynchronizeWithAction();
        }
    }

    /// <summary>
    /// A menu item bound to one ChoiceActionItem. The item's Enabled flag maps to ClientEnabled,
    /// while server-side Enabled stays true. Visible follows the item's Active flag.
    /// </summary>
    public class MenuChoiceActionItem : MenuItem, IDisposable {
        private ChoiceActionItem actionItem;
        private bool isDisposed = false;
        private void actionItem_Changed(object sender, ChoiceActionItemChangedEventArgs e) {
            // actionItem is null after Dispose, so without this guard a late Changed event would
            // throw.
            if(isDisposed) {
                return;
            }
            ClientEnabled = actionItem.Enabled;
            Enabled = true;
            Visible = actionItem.Active;
            Text = actionItem.Caption;
        }
        private void DisposeSubitems() {
            // Casts every sub-item to MenuChoiceActionItem, which holds because GetMenuItem adds
            // only that type.
            foreach(MenuChoiceActionItem item in this.Items) {
                item.Dispose();
            }
        }
        public MenuChoiceActionItem(ChoiceActionItem actionItem)
            : base(actionItem.Caption, actionItem.Id) {
            this.actionItem = actionItem;
            Enabled = true;
            ClientEnabled = actionItem.Enabled;
            Visible = actionItem.Active;
            this.BeginGroup = actionItem.BeginGroup;
            actionItem.Changed += new EventHandler<ChoiceActionItemChangedEventArgs>(actionItem_Changed);
            ASPxImageHelper.SetImageProperties(Image, actionItem.ImageName);
        }
        public ChoiceActionItem ActionItem {
            get { return actionItem; }
        }
        #region IDisposable Members
        /// <summary>
        /// A second call does nothing further, because actionItem is already null.
        /// </summary>
        public void Dispose() {
            isDisposed = true;
            if(actionItem != null) {
                DisposeSubitems();
                actionItem.Changed -= new EventHandler<ChoiceActionItemChangedEventArgs>(actionItem_Changed);
                actionItem = null;
            }
        }
        #endregion
    }

    [ToolboxItem(false)]
    public abstract class ParametrizedActionControl : WebControl, INamingContainer, IDisposableExt, ITestable {
        private ASPxButton button;
        private ASPxEdit editor;
        private DisposeIndicator disposeIndicator = new DisposeIndicator();
        private bool clientEnabled = true;
        /// <summary>
        /// Set by OnPreRender so that Render can run it if the page lifecycle did not. This keeps
        /// the subclasses' KeyPress script in place.
        /// </summary>
        private bool isPrerendered = false;

        protected abstract ASPxEdit CreateASPxEditor();
        private void button_Click(object sender, EventArgs e) {
            OnClick();
        }
        private void UpdateEnabled() {
            if(Button != null) {
                Button.ClientEnabled = ClientEnabled;
            }
            if(Editor != null) {
                Editor.ClientEnabled = ClientEnabled;
            }
        }

        /// <summary>
        /// Builds a client event handler that calls the force-click function named after the
        /// button, passing the event args. Render writes that function's body.
        /// </summary>
        protected string GetForceButtonClickScript() {
            return "function(s, e) { " + RenderHelper.GetForceButtonClickFunctionName(Button) + "(e); }";
        }

        protected virtual string GetClientControlClassName() {
            return "ParametrizedActionClientControl";
        }

        protected override void OnPreRender(EventArgs e) {
            isPrerendered = true;
            base.OnPreRender(e);
        }

        /// <summary>
        /// After the base markup, writes a script that creates the client object. For ClientID "x"
        /// it emits window.x =  new ParametrizedActionClientControl('x'); and then writes the
        /// force-click function body.
        /// </summary>
        protected override void Render(HtmlTextWriter writer) {
            if(!isPrerendered) { OnPreRender(EventArgs.Empty); }
            base.Render(writer);
            RenderUtils.WriteScriptHtml(writer, "window." + ClientID + " =  new " + GetClientControlClassName() + "('" + ClientID + "');");
            RenderUtils.WriteScriptHtml(writer, RenderHelper.GetForceButtonClickFunctionBody(button));
        }
        protected virtual void OnClick() {
            if(Click != null) {
                Click(this, new EventArgs());
            }
        }

        public void SetConfirmationMessage(string message){
            ConfirmationsHelper.SetConfirmationScript(Button, message);
        }

        /// <summary>
        /// CreateASPxEditor is called from this base constructor, so a subclass override runs
        /// before the subclass constructor body. Overrides must not rely on subclass fields. The
        /// fixed IDs stay distinct per instance because the control is an INamingContainer.
        /// </summary>
        public ParametrizedActionControl() {
            this.button = RenderHelper.CreateASPxButton();
            button.Click += new EventHandler(button_Click);
            button.EnableClientSideAPI = true;
            button.ID = "Button";
            this.editor = CreateASPxEditor();
            editor.ID = "Editor";
            editor.EnableClientSideAPI = true;
            Table table = RenderHelper.CreateTable();
            table.CssClass = "ParametrizedActionControl";
            table.ID = "Table";
            TableRow row = new TableRow();
            row.Cells.Add(new TableCell());
            row.Cells.Add(new TableCell());
            table.Rows.Add(row);
            // The editor goes in the first cell (CSS "Label") and the button in the second (CSS
            // "Editor").
            table.Rows[0].Cells[0].Controls.Add(editor);
            table.Rows[0].Cells[0].CssClass = "Label";
            table.Rows[0].Cells[1].Controls.Add(button);
            table.Rows[0].Cells[1].CssClass = "Editor";
            Controls.Add(table);
        }

        /// <summary>
        /// After the dispose indicator is set, the Editor getter's dispose check applies, so it is
        /// not usable afterwards; Button just returns null.
        /// </summary>
        public override void Dispose() {
            if(button != null) {
                button.Click -= new EventHandler(button_Click);
            }
            base.Dispose();
            button = null;
            editor = null;
            disposeIndicator.Dispose();
        }

        /// <summary>
        /// Matches exact types: string gives a text box, int a spin edit, DateTime a date edit. Any
        /// other type, including nullable int, returns null.
        /// </summary>
        public static ParametrizedActionControl CreateControl(Type valueType) {
            ParametrizedActionControl control = null;
            if(typeof(string) == valueType) {
                control = new ParametrizedActionTextBoxControl();
            }
            if(typeof(int) == valueType) {
                control = new ParametrizedActionSpinEditControl();
            }
            if(typeof(DateTime) == valueType) {
                control = new ParametrizedActionDateEditControl();
            }
            return control;
        }
        public bool ClientEnabled {
            get {
                return clientEnabled;
            }
            // Setting this pushes the flag to both the button and the editor at once.
            set {
                clientEnabled = value;
                UpdateEnabled();
            }
        }
        /// <summary>
        /// The tooltip is stored on the inner button, not on this wrapper element.
        /// </summary>
        public override string ToolTip {
            get {
                return Button.ToolTip;
            }
            set {
                Button.ToolTip = value;
            }
        }
        public ASPxButton Button {
            get { return button; }
        }
        public ASPxEdit Editor {
            get { Guard.NotDisposed(this); return editor; }
        }
        public virtual object Value {
            get { return Editor.Value; }
            set { Editor.Value = value; }
        }
        public event EventHandler Click;

        #region IDisposableExt Members

        public bool IsDisposed {
            get { return disposeIndicator.IsDisposed; }
        }

        #endregion

        #region ITestable Members

        public string TestCaption {
            get { return Button.Text; }
        }
        public string ClientId {
            get { return ClientID; }
        }
        public virtual IJScriptTestControl TestControl {
            // Returns a new test control description on every access.
            get { return new JSASPxTestParametrizedActionControl(); }
        }
        #endregion
    }

    [ToolboxItem(false)]
    public class ParametrizedActionSpinEditControl : ParametrizedActionControl {
        /// <summary>
        /// Pressing a key in the editor runs the force-click script, so the client function can
        /// trigger the button.
        /// </summary>
        protected override void OnPreRender(EventArgs e) {
            base.OnPreRender(e);
            Editor.ClientSideEvents.KeyPress = GetForceButtonClickScript();
        }
        protected override ASPxEdit CreateASPxEditor() {
            ASPxSpinEdit spinEdit = new ASPxSpinEdit();
            // The editor accepts fractional input, but Value converts it to an int.
            spinEdit.NumberType = DevExpress.Web.ASPxEditors.SpinEditNumberType.Float;
            return spinEdit;
        }
        public new ASPxSpinEdit Editor {
            get { return (ASPxSpinEdit)base.Editor; }
        }
        public override object Value {
            get {
                // null becomes 0. Otherwise Decimal.ToInt32 truncates toward zero, so 3.7 gives 3
                // and -3.7 gives -3; values outside the int range throw OverflowException.
                return base.Value == null ? 0 : Decimal.ToInt32((decimal)base.Value);
            }
            set {
                base.Value = value;
            }
        }
    }

    [ToolboxItem(false)]
    public class ParametrizedActionDateEditControl : ParametrizedActionControl {
        protected override void OnPreRender(EventArgs e) {
            base.OnPreRender(e);
            Editor.ClientSideEvents.KeyPress = GetForceButtonClickScript();
        }
        protected override ASPxEdit CreateASPxEditor() {
            return new ASPxDateEdit();
        }
        public new ASPxDateEdit Editor {
            get { return (ASPxDateEdit)base.Editor; }
        }
    }

    [ToolboxItem(false)]
    public class ParametrizedActionTextBoxControl : ParametrizedActionControl {
        protected override void OnPreRender(EventArgs e) {
            base.OnPreRender(e);
            Editor.ClientSideEvents.KeyPress = GetForceButtonClickScript();
        }
        protected override ASPxEdit CreateASPxEditor() {
            return new ASPxTextBox();
        }
        public new ASPxTextBox Editor {
            get { return (ASPxTextBox)base.Editor; }
        }
        /// <summary>
        /// null maps to String.Empty in both directions, so callers never read or store null
        /// through Value.
        /// </summary>
        public override object Value {
            get {
                if(base.Value != null) {
                    return base.Value;
                }
                return String.Empty;
            }
            set {
                base.Value = ((value == null) ? String.Empty : value);
            }
        }
    }

    /// <summary>
    /// Supplies the client test script bodies for parametrized action controls, registered under
    /// ClassName.
    /// </summary>
    public class JSASPxTestParametrizedActionControl : IJScriptTestControl {
        public const string ClassName = "JSASPxTestParametrizedActionControl";
        #region IJScriptTestControl Members
        public string JScriptClassName {
            get { return ClassName; }
        }
        public TestScriptsDeclarationBase ScriptsDeclaration {
            get {
                ASPxStandardTestControlScriptsDeclaration result = new ASPxStandardTestControlScriptsDeclaration();
                result.GetTextFunctionBody = @"
					return this.control.GetText();";
                // Sets the text only when a value is given, then clicks. If the control is
                // missing, it logs an operation error naming the value.
                result.ActFunctionBody =
					@"					
                    if(this.control) {
						if(value) {
							this.control.SetText(value);
						}
                        this.control.DoClick();
					}
					else {
						this.LogOperationError('The item ' + value + ' is not found.');						
					}
				";
                result.IsEnabledFunctionBody = @"
					return this.control.GetEnabled();
                    ";
                result.SetTextFunctionBody = @"
					this.control.SetText(value);
				";
                return result;
            }
        }
        #endregion
    }
}
