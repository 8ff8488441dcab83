/*
 * Edits a reference to another persistent object through a button editor. The text box shows the
 * referenced object's display text, and the button opens a modal popup with a detail view of that
 * object. The popup action is created with the first control, and at pre-render the button's
 * client click handler and a result function are attached. When the popup is accepted and is not
 * read-only, its changes are committed and the property takes the object as loaded in this
 * editor's object space. A closure script then passes the new display text back to the opener
 * page, which writes it into the text box.
 */
using System;
using System.ComponentModel;
using System.Text;
using System.Web.UI.WebControls;
using DevExpress.Xpo;
using DevExpress.Data.Filtering;
using DevExpress.Web.ASPxEditors;
using DevExpress.Web.ASPxGridView;
using DevExpress.ExpressApp.Editors;
using DevExpress.ExpressApp.Actions;
using DevExpress.ExpressApp.Web.TestScripts;
using DevExpress.ExpressApp.Web.Controls;
using DevExpress.ExpressApp.DC;
using DevExpress.Persistent.Base;
using System.Drawing;

namespace DevExpress.ExpressApp.Web.Editors.ASPx {
	[PropertyEditor(typeof(IXPSimpleObject), false)]
	public class ASPxObjectPropertyEditor : ASPxObjectPropertyEditorBase, ITestable {
		private PopupWindowShowAction objectWindowAction;
		private ASPxButtonEdit control;
		#region Web specific

		public ASPxObjectPropertyEditor(Type objectType, DictionaryNode info)
			: base(objectType, info) {
			skipEditModeDataBind = true;
		}
		#endregion
		void objectWindowAction_OnCustomizePopupWindowParams(object sender, CustomizePopupWindowParamsEventArgs args) {
			ObjectEditorHelper helper = new ObjectEditorHelper();
			args.View = (View)helper.CreateDetailView(application, objectSpace, PropertyValue, MemberInfo.MemberType, ReadOnly);
			args.View.ObjectSpace.SetModified(args.View.CurrentObject);
		}
		void objectWindowAction_OnExecute(object sender, PopupWindowShowActionExecuteEventArgs args) {
			// A read-only popup commits nothing and leaves the property unchanged, but the closure
			// script below still runs and resends the current display text.
			if(!((Frame)args.PopupWindow).View.ReadOnly) {
				((Frame)args.PopupWindow).View.ObjectSpace.CommitChanges();
				// The popup edited the object in its own object space, so it is fetched again
				// through this editor's object space before being assigned.
				PropertyValue = objectSpace.GetObject(((Frame)args.PopupWindow).View.CurrentObject);
			}
			string textvalue = GetPropertyDisplayValue();
			((PopupWindow)args.PopupWindow).ClosureScript =
					"if(window.opener != null) window.opener.resultObject = '" + (textvalue != null ? EncodeJScriptString(textvalue) : "") + "';";
		}
		private static string EncodeJScriptString(string value) {
			StringBuilder result = new StringBuilder(value.Length);
			foreach(char c in value) {
				if((c < 128 && char.IsLetterOrDigit(c)) || c == ' ' || c == '.' || c == ',' || c == '-' || c == '_') {
					result.Append(c);
				}
				else {
					result.AppendFormat("\\u{0:x4}", (int)c);
				}
			}
			return result.ToString();
		}
		protected override object GetControlValueCore() {
			// Reads from the member on the current object rather than from the control, whose text
			// is only a display string.
			return MemberInfo.GetValue(CurrentObject);
		}
		protected override void NavigateToObject(ShowViewParameters showViewParameters) {
			base.NavigateToObject(showViewParameters);
			showViewParameters.TargetWindow = TargetWindow.NewModalWindow;
		}
		public override void BreakLinksToControl(bool unwireEventsOnly) {
			if(!unwireEventsOnly) {
				control = null;
			}
			base.BreakLinksToControl(unwireEventsOnly);
		}
		protected override System.Web.UI.WebControls.WebControl CreateEditModeControlCore() {
			// The action is built once per editor and reused if the control is recreated; Dispose
			// unhooks and releases it.
			if(objectWindowAction == null) {
				objectWindowAction = new PopupWindowShowAction(null, "ShowObjectDetailViewPopup", PredefinedCategory.Unspecified.ToString());
				objectWindowAction.Execute += new PopupWindowShowActionExecuteEventHandler(objectWindowAction_OnExecute);
				objectWindowAction.CustomizePopupWindowParams += new CustomizePopupWindowParamsEventHandler(objectWindowAction_OnCustomizePopupWindowParams);
				objectWindowAction.Application = application;
			}
			control = new XafASPxButtonEdit();
			control.EnableClientSideAPI = true;
			control.PreRender += new EventHandler(control_PreRender);
			control.Buttons.Clear();
			control.Buttons.Add("");
			ASPxImageHelper.SetImageProperties(control.Buttons[0].Image, "Editor_Edit");
			// If no image is found for the button, the text "Edit" keeps it visible.
			if(control.Buttons[0].Image.IsEmpty) {
				control.Buttons[0].Text = "Edit";
			}
			control.Enabled = true;
			control.ReadOnly = true;
			return control;
		}
		void control_PreRender(object sender, EventArgs e) {
			XafASPxButtonEdit editor = (XafASPxButtonEdit)sender;
			// The handler removes itself, so the scripts are generated on the first pre-render of
			// each control only.
			editor.PreRender -= new EventHandler(control_PreRender);
			// The trailing "()" lets this string serve both as the function header in the
			// registered block and as the call expression passed to the popup opener.
			string scriptName = "ProcessObjectEditResult" + editor.ClientID + "()";
			// Dots are stripped so a member path such as "Address.City" gives the valid name
			// Add_AddressCity_ButtonClickHandler.
			string onButtonClickScript = string.Format("function Add_{0}_ButtonClickHandler(sender, e)",MemberInfo.Name.Replace(".",""));
			onButtonClickScript = onButtonClickScript + "{" + application.PopupWindowManager.GenerateModalOpeningScript(editor, objectWindowAction, ASPxLookupPropertyEditor.WindowWidth, ASPxLookupPropertyEditor.WindowHeight, false, scriptName) + "; }";
			editor.ClientSideEvents.ButtonClick = onButtonClickScript;
			// Registration is keyed by the script name, which includes the client ID, so each
			// editor gets a single result function.
			if(!editor.Page.ClientScript.IsClientScriptBlockRegistered(scriptName)) {
				editor.Page.ClientScript.RegisterClientScriptBlock(GetType(), scriptName, @"
					function " + scriptName + @" {
						window." + editor.ClientID + @".SetText(window.resultObject);
					}", true);
			}
			PopupWindow.RegisterMaintenanceScripts(editor.Page);
		}
		protected override void Dispose(bool disposing) {
			try {
				if(disposing) {
					if(objectWindowAction != null) {
						objectWindowAction.Execute -= new PopupWindowShowActionExecuteEventHandler(objectWindowAction_OnExecute);
						objectWindowAction.CustomizePopupWindowParams -= new CustomizePopupWindowParamsEventHandler(objectWindowAction_OnCustomizePopupWindowParams);
						objectWindowAction.Dispose();
						objectWindowAction = null;
					}
					if(control != null) {
						control.Buttons.Clear();
						control.Dispose();
						control = null;
					}
				}
			}
			finally {
				// Runs in finally so base disposal happens even if releasing the action or control
				// throws.
				base.Dispose(disposing);
			}
		}
		protected override IJScriptTestControl GetEditorTestControlImpl() {
			return new JSASPxButtonEditTestControl();
		}
		protected override void ApplyReadOnly() {
			if(Editor != null && Editor.Controls.Count > 0) {
				((XafASPxButtonEdit)control).TextEnabled = !this.ReadOnly;
				// The button stays enabled unless the editor is read-only with no value, so an
				// existing object can still be opened for viewing.
				control.Buttons[0].Enabled = (PropertyValue != null || !this.ReadOnly);
			}
		}
		protected override void ReadEditModeValueCore() {
			this.control.Value = GetPropertyDisplayValue();
		}
	}
	[ToolboxItem(false)]
	public class XafASPxButtonEdit : ASPxButtonEdit {
		private bool textEnabled = true;
		public XafASPxButtonEdit() {
			RenderHelper.SetupASPxWebControl(this);
		}
		public bool TextEnabled {
			get {
				return textEnabled;
			}
			set {
				// The guard stops repeated false settings from appending " dxDisabled" more than
				// once; setting true removes it again.
				if(textEnabled != value) {
					textEnabled = value;
					if(value) {
						CssClass = this.CssClass.Replace(" dxDisabled", "");
					}
					else {
						CssClass += " dxDisabled";
					}
				}
			}
		}
	}
}
