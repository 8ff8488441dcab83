/*
 * Supplies a lookup editor whose edit part is a full-width drop-down list, with an Add button that
 * AddingEnabled shows or hides. At pre-render it registers a client script that rebuilds the
 * list's options from a callback reply. GetCallbackResult builds that reply from the server-side
 * items and marks the item whose value equals CallbackSelectedValue so the script selects it.
 */
using System;
using System.ComponentModel;
using System.Web.UI;
using System.Text;
using System.Web.UI.WebControls;
using System.Web;
namespace DevExpress.ExpressApp.Web.Editors.Standard {
	[ToolboxItem(false)]
	public class LookupDropDownEdit : LookupEditBase {
		private MyDropDownList dropDown;
		private bool addingEnabled;
		protected override System.Web.UI.Control CreateEdit() {
			dropDown = new MyDropDownList();
			dropDown.ID = "Select";
			// View state is off, so the items are not kept between requests and must be filled
			// again on each one.
			dropDown.EnableViewState = false;
			dropDown.Attributes["style"] = "width:100%";
			return dropDown;
		}
		protected override void OnPreRender(EventArgs e) {
			base.OnPreRender(e);
			// The script is registered only while the control is enabled, and only once per page
			// for this control type.
			if(Enabled && !Page.ClientScript.IsClientScriptBlockRegistered(this.GetType(), "SimpleLookupEditorCallback")) {
				Page.ClientScript.RegisterClientScriptBlock(this.GetType(), "SimpleLookupEditorCallback",
				@"function SimpleLookupEditorCallback(data) {
							var args = data.split('><');
							var editor = document.forms[0].all[args[0]];
							var editorOnChange = editor.getAttribute(""onchange"");
							editor.onchange = """";
							var selectedIndex = -1;
							var items = args[1].split('<<');
							editor.options.length = 0;
							for(var i=0; i<items.length;i++) {
								var iteminfo = items[i].split('<');
								editor.options[i] = new Option(xafHtmlDecode(iteminfo[0]), xafHtmlDecode(iteminfo[1]));
								if(iteminfo.length > 2) {
									selectedIndex = i;
								}
							}
							editor.onchange = editorOnChange;
							editor.selectedIndex = selectedIndex;
					}
					", true);
			}
		}
		public bool AddingEnabled {
			get { return addingEnabled; }
			set {
				addingEnabled = value;
				if(Button != null) {
					Button.Visible = addingEnabled;
					// The button's parent container is hidden or shown along with the button.
					Button.Parent.Visible = addingEnabled;
				}
			}
		}
		public DropDownList DropDown {
			get { return dropDown; }
		}
		public string SelectedItem {
			get {
				if(dropDown.SelectedItem == null) {
					return null;
				}
				return dropDown.SelectedItem.Value;
			}
		}
		/// <summary>
		/// Example: items (Alpha, 0) and (Beta, 1) with CallbackSelectedValue "1" give
		/// "Alpha&lt;0&lt;&lt;Beta&lt;1&lt; ", and the client id plus "&gt;&lt;" is put in front.
		/// The client script splits on "&gt;&lt;", then on "&lt;&lt;", then on "&lt;", and treats a
		/// third part as the selection mark.
		/// </summary>
		public override string GetCallbackResult() {
			StringBuilder strValue = new StringBuilder();
			foreach(ListItem li in dropDown.Items) {
				strValue.AppendFormat("{0}<{1}{2}<<", HttpUtility.HtmlAttributeEncode(li.Text), HttpUtility.HtmlAttributeEncode(li.Value), (li.Value == CallbackSelectedValue) ? "< " : "");
			}
			if(strValue.Length > 0) {
				// Drops the "<<" left after the last item. An empty list has nothing to trim, so
				// the reply is just the client id followed by "><".
				strValue.Remove(strValue.Length - 2, 2);
			}
			return String.Format("{0}><{1}", dropDown.ClientID, strValue.ToString());
		}
	}
}
