/*
 * Builds lookup editors as a one-row table: a left cell holding the subclass's edit control at
 * full width and a right cell with a "..." button. LookupEdit supplies a read-only display box and
 * a hidden key field. A callback result string from GetCallbackResult is parsed by the registered
 * client function PopupEditorCallback, which fills both fields and may post back.
 */
using System;
using System.ComponentModel;
using System.Resources;
using System.Web;
using System.Web.Compilation;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using DevExpress.ExpressApp.Templates;
using DevExpress.ExpressApp.Web.Templates;
using DevExpress.ExpressApp.Web.TestScripts;

namespace DevExpress.ExpressApp.Web.Editors.Standard {
    public abstract class LookupEditBase : System.Web.UI.WebControls.Table, ICallbackEventHandler, INamingContainer {
        protected string callbackResult;
        private HtmlButton button;
        private string callbackSelectedValue;

        /// <summary>
        /// Called from the base constructor, so overrides run before any derived constructor body
        /// and must not depend on state set there.
        /// </summary>
        protected abstract Control CreateEdit();
        public abstract string GetCallbackResult();

        public string CallbackSelectedValue {
            get { return callbackSelectedValue; }
            set { callbackSelectedValue = value; }
        }
        protected LookupEditBase() {
            button = new HtmlButton();
            button.InnerText = "...";
            button.Attributes["class"] = "xafButton";
            button.Attributes["testnewwindow"] = "true";
            CellPadding = 0;
            CellSpacing = 0;
            Rows.Add(new TableRow());
            Rows[0].Cells.Add(new TableCell());
            Rows[0].Cells.Add(new TableCell());
            Rows[0].Cells[0].Width = new Unit("100%");
            Rows[0].Cells[0].Attributes["align"] = "left";
            Rows[0].Cells[0].Attributes["valign"] = "middle";
            Rows[0].Cells[1].Attributes["align"] = "right";
            Rows[0].Cells[1].Attributes["valign"] = "middle";
            Rows[0].Cells[0].Controls.Add(CreateEdit());
            Rows[0].Cells[1].Controls.Add(button);
        }
        protected override void Render(HtmlTextWriter writer) {
            // Registers the control's client id for event validation during render, so postbacks
            // raised with this id are accepted.
            Page.ClientScript.RegisterForEventValidation(ClientID);
            base.Render(writer);
        }
        public override void Dispose() {
            button = null;
            base.Dispose();
        }
        public HtmlButton Button {
            get { return button; }
        }
        #region ICallbackEventHandler Members
        public void RaiseCallbackEvent(string eventArgument) {
        }
        #endregion
    }
    [ToolboxItem(false)]
    public class LookupEdit : LookupEditBase {
        private HtmlInputText displayValueEdit;
        private HtmlInputHidden objectKeyEdit;
        private Panel editContainer;
        private string text;
        private string currentObjectKey;
        public HtmlInputHidden ObjectKeyEdit {
            get { return objectKeyEdit; }
        }
        public string CurrentObjectKey {
            get { return currentObjectKey; }
            set { currentObjectKey = value; }
        }
        protected override void OnPreRender(EventArgs e) {
            base.OnPreRender(e);
            // The display box has view state turned off, so its value is set from Text on every
            // render.
            displayValueEdit.Value = text;
            if(Enabled) {
                // The script block is registered once per page under a fixed key, shared by all
                // lookup edits of this type.
                if(!Page.ClientScript.IsClientScriptBlockRegistered(GetType(), "PopupEditorCallback")) {
                    Page.ClientScript.RegisterClientScriptBlock(GetType(), "PopupEditorCallback", @"function PopupEditorCallback(data) {
							var args = data.split('><');
							var displayValueEditor = document.forms[0].all[args[0]];
							displayValueEditor.value = xafHtmlDecode(args[1]);
							var objectKeyEditor = document.forms[0].all[args[2]];
							objectKeyEditor.value = xafHtmlDecode(args[3]);
							if(args[4] != '' && args[4] != null) {
								window.__doPostBack(args[2], args[3]);
							}
					}", true);
                }
            }
        }
        protected override Control CreateEdit() {
            editContainer = new Panel();
            displayValueEdit = new HtmlInputText();
            displayValueEdit.ID = "DisplayValue";
            displayValueEdit.EnableViewState = false;
            displayValueEdit.Attributes["readonly"] = "";
            displayValueEdit.Attributes["style"] = "width:100%";
            objectKeyEdit = new HtmlInputHidden();
            objectKeyEdit.ID = "ObjectKey";
            editContainer.Controls.Add(displayValueEdit);
            editContainer.Controls.Add(objectKeyEdit);
            return editContainer;
        }
        public string Text {
            get { return text; }
            set { text = value; }
        }
        public override void Dispose() {
            displayValueEdit = null;
            base.Dispose();
        }
        public override string GetCallbackResult() {
            // Expects "text<key<flag", for example "Acme%20Ltd<42<1" gives text "Acme Ltd", key
            // "42" and flag "1".
            string[] results = CallbackSelectedValue.Split('<');
            text = HttpUtility.UrlDecode(results[0]);
            currentObjectKey = results[1];
            // Fields are joined with "><" in the order the client script reads them: display box
            // id, text, key field id, key, flag, control id; a non-empty flag makes the client
            // post back.
            return displayValueEdit.ClientID + "><" + HttpUtility.HtmlAttributeEncode(text) + "><"
                + objectKeyEdit.ClientID + "><" + HttpUtility.HtmlAttributeEncode(currentObjectKey) + "><" + results[2] + "><" + ClientID;
        }
    }
}
