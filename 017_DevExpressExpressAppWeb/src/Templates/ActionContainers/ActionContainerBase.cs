/*
 * An abstract base for web action containers. It exposes the rows of the table its builder
 * produces and offers static factories for the label, button, text box and combo box controls that
 * action items are drawn with. Each factory sets middle vertical alignment so that mixed controls
 * line up in one row. The button and combo box factories assign an ID only when a non-empty one is
 * passed; otherwise ASP.NET generates the ID.
 */
using System;
using System.ComponentModel;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using DevExpress.ExpressApp.Actions;
using DevExpress.Web.ASPxEditors;
using DevExpress.Web.ASPxMenu;
using DevExpress.Web.ASPxGridView;
using DevExpress.ExpressApp.Templates;
using DevExpress.ExpressApp.Web.SystemModule;
using System.Web.UI.Design;

namespace DevExpress.ExpressApp.Web.Templates.ActionContainers {
    public abstract class ActionContainerBase : WebActionContainer {
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public TableRowCollection Rows {
            // The builder's control is cast to Table, so this throws InvalidCastException if the
            // current builder produces any other control; Builder resolves through the shared
            // holder implementation when the container has an owner.
            get { return ((Table)Builder.Control).Rows; }
        }
        private string cellPadding;
        public string CellPadding {
            get {
                return cellPadding;
            }
            set {
                cellPadding = value;
            }
        }
        private string cellSpacing;
        public string CellSpacing {
            get {
                return cellSpacing;
            }
            set {
                cellSpacing = value;
            }
        }
        [Obsolete("Method is removed")]
        protected virtual WebControl CreateActionItemControl() {
            return null;
        }
        [Obsolete("Method is removed")]
        protected virtual ActionItem CreateSingleChoiceActionItem(SingleChoiceAction action) {
            return null;
        }
        [Obsolete("Method is removed")]
        protected virtual ActionItem CreateParametrizedActionItem(ParametrizedAction action) {
            return null;
        }
        public static Label CreateLabel(string caption) {
            Label control = new Label();
            control.CssClass = "ActionLabel";
            control.Style["vertical-align"] = "middle";
            control.Text = caption;
            return control;
        }
        public static ASPxButton CreateButton(string caption) {
            return CreateButton(caption, String.Empty);
        }
        /// <summary>
        /// The id goes through WebIdHelper.GetCorrectedId before it is assigned, while
        /// CreateDropDownList assigns its id unchanged.
        /// </summary>
        public static ASPxButton CreateButton(string caption, string id) {
            ASPxButton control = RenderHelper.CreateASPxButton();
            if (!string.IsNullOrEmpty(id)) {
                control.ID = WebIdHelper.GetCorrectedId(id);
            }
            control.Style["vertical-align"] = "middle";
            control.Text = caption;
            return control;
        }
        public static ASPxTextBox CreateTextBox() {
            ASPxTextBox control = RenderHelper.CreateASPxTextBox();
            control.Style["vertical-align"] = "middle";
            return control;
        }
        public static ASPxComboBox CreateDropDownList() {
            return CreateDropDownList(string.Empty);
        }
        public static ASPxComboBox CreateDropDownList(string id) {
            ASPxComboBox comboBox = RenderHelper.CreateASPxComboBox();
            comboBox.Style["vertical-align"] = "middle";
            // AutoPostBack makes picking an item post the page back at once, so the choice reaches
            // the server without a separate submit button.
            comboBox.AutoPostBack = true;
            if(!string.IsNullOrEmpty(id)) {
                comboBox.ID = id;
            }
            return comboBox;
        }
    }
}
