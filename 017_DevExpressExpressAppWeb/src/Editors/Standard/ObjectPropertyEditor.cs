/*
 * Edits a reference property through a lookup box whose Edit button opens a popup detail view of
 * the current value. When the popup is accepted, its object space is committed and the edited
 * object, fetched into the editor's object space, becomes the property value. Setup must supply
 * the application and object space before the edit control is created, because the opening script
 * and the popup depend on them. In edit mode the box shows only display text, and that text is
 * what GetControlValueCore returns.
 */
using System.Web.UI.WebControls;
using System;
using DevExpress.ExpressApp.Editors;
using DevExpress.Xpo;
using DevExpress.ExpressApp.Web.TestScripts;
using DevExpress.ExpressApp.Actions;
using DevExpress.Persistent.Base;
namespace DevExpress.ExpressApp.Web.Editors.Standard {
	[PropertyEditor(typeof(IXPSimpleObject), false)]
	public class ObjectPropertyEditor : WebPropertyEditor, IComplexPropertyEditor, ITestable {
		private PopupWindowShowAction objectWindowAction;
		private LookupEdit control;
		private ObjectSpace objectSpace;
		private WebApplication application;
		private void objectWindowAction_OnCustomizePopupWindowParams(object sender, CustomizePopupWindowParamsEventArgs args) {
			ObjectEditorHelper helper = new ObjectEditorHelper();
			// The popup detail view is built for the current property value, the member type and
			// the read-only flag.
			args.View = helper.CreateDetailView(application, objectSpace, PropertyValue, MemberInfo.MemberType, ReadOnly);
			// The shown object is marked modified in the popup's object space.
			args.View.ObjectSpace.SetModified(args.View.CurrentObject);
		}
		private void objectWindowAction_OnExecute(object sender, PopupWindowShowActionExecuteEventArgs args) {
			args.PopupWindow.View.ObjectSpace.CommitChanges();
			// The object is re-fetched into the editor's own object space before it is assigned.
			PropertyValue = objectSpace.GetObject(args.PopupWindow.View.CurrentObject);
		}
		protected override bool IsMemberSetterRequired() {
			return false;
		}
		protected override WebControl CreateEditModeControlCore() {
			// The action is created once and reused when the control is recreated.
			if(objectWindowAction == null) {
				objectWindowAction = new PopupWindowShowAction(null, "ShowObjectDetailViewPopup", PredefinedCategory.Unspecified);
				objectWindowAction.Execute += new PopupWindowShowActionExecuteEventHandler(objectWindowAction_OnExecute);
				objectWindowAction.CustomizePopupWindowParams += new CustomizePopupWindowParamsEventHandler(objectWindowAction_OnCustomizePopupWindowParams);
			}
			control = new LookupEdit();
			control.Button.InnerText = "Edit";
			// The Edit button's click runs the script that opens the popup for objectWindowAction.
			control.Button.Attributes["onclick"] = application.PopupWindowManager.GenerateOpeningScript(control, objectWindowAction);
			control.Button.Attributes["testaction"] = "Edit";
			control.Enabled = !ReadOnly;
			return control;
		}
		protected override object GetControlValueCore() {
			// An empty or null text gives null; any other text is returned as the control value.
			if(String.IsNullOrEmpty(((LookupEdit)Editor).Text)) {
				return null;
			}
			return ((LookupEdit)Editor).Text;
		}
		protected override IJScriptTestControl GetEditorTestControlImpl() {
			return new JSLookupEditTestControl();
		}
		/// <summary>
		/// Removes the action's handlers and disposes the action and the control, then drops the
		/// references. base.Dispose runs in finally.
		/// </summary>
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
						control.Dispose();
						control = null;
					}
					objectSpace = null;
					application = null;
				}
			}
			finally {
				base.Dispose(disposing);
			}
		}
		protected override void ReadEditModeValueCore() {
			// Depends on CreateEditModeControlCore having set control.
			control.Text = GetPropertyDisplayValue();
		}
		public ObjectPropertyEditor(Type objectType, DictionaryNode info) : base(objectType, info) {
			skipEditModeDataBind = true;
		}
		void IComplexPropertyEditor.Setup(ObjectSpace objectSpace, XafApplication application) {
			// The application must be a WebApplication, or the cast throws.
			this.application = (WebApplication)application;
			this.objectSpace = objectSpace;
		}
	}
}
