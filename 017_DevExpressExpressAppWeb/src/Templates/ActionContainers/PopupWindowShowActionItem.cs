/*
 * Shows a popup window action as a button. When clicked, and once past an optional client-side
 * confirmation, the button posts back and registers a startup script that opens the action's popup
 * window. On the button's first PreRender, maintenance scripts are registered on the page and the
 * client click handler is written from the current confirmation expression. The constructor
 * rejects a null application, while the click handler goes through the shared WebApplication
 * instance.
 */
using System.Security.Permissions;

using DevExpress.ExpressApp.Utils;
using DevExpress.Utils;
using DevExpress.ExpressApp.Actions;
using DevExpress.ExpressApp.Templates;
using DevExpress.ExpressApp.Web;
using System.Web.UI;
using System;
using DevExpress.Web.ASPxClasses;
using DevExpress.Web.ASPxEditors;
using DevExpress.ExpressApp.Web.TestScripts;

namespace DevExpress.ExpressApp.Web.Templates.ActionContainers {
	public class PopupWindowShowActionItem : ButtonActionItem {
		/// <summary>
		/// A JavaScript expression that gates the postback; the literal true means no confirmation
		/// is asked.
		/// </summary>
		private string confirmationScript = "true";
		private const string sessionPopupActionPrefix = "SessionPopupAction";
		public PopupWindowShowActionItem(PopupWindowShowAction action, WebApplication application)
			: base(action) {
			if(application == null) {
				throw new ArgumentNullException("application");
			}
			Button.PreRender += new EventHandler(Button_PreRender);
			Button.Click += new EventHandler(Button_Click);
		}
		private void Button_Click(object sender, EventArgs e) {
			WebApplication.Instance.PopupWindowManager.RegisterStartupPopupWindowShowActionScript((System.Web.UI.WebControls.WebControl)sender, (PopupWindowShowAction)Action);
		}
		private void Button_PreRender(object sender, EventArgs e) {
			PopupWindow.RegisterMaintenanceScripts(((System.Web.UI.Control)sender).Page);
			// Unsubscribing makes this handler run on the first PreRender only. The click script
			// therefore uses the confirmation set before that point.
			Button.PreRender -= Button_PreRender;
			// The hash code, unsigned, gives each button its own function name (a script name). The
			// server round trip happens only when the confirmation expression evaluates to true.
			Button.ClientSideEvents.Click = "function button" + (uint)((object)Button).GetHashCode() + "click(sender, e) {e.processOnServer=false;if(" + confirmationScript + ") {e.processOnServer=true;}}";
		}
		protected override void SetConfirmationMessage(string message) {
			// A confirmation script is used only when confirmations are enabled and the message is
			// non-empty; otherwise the expression resets to true.
			confirmationScript = ConfirmationsHelper.IsConfirmationsEnabled && !string.IsNullOrEmpty(message) ? ConfirmationsHelper.GetConfirmationScript(message) : "true";
		}
		/// <summary>
		/// Detaches both handlers. PreRender may already be detached, and removing an absent
		/// handler has no effect.
		/// </summary>
		public override void Dispose() {
			if (Button != null) {
				Button.Click -= Button_Click;
				Button.PreRender -= Button_PreRender;
			}
			base.Dispose();
		}
		public override IJScriptTestControl TestControl {
			get {
				return new ASPxPopupWindowButtonTestControlScriptsDeclaration();
			}
		}
	}
}
