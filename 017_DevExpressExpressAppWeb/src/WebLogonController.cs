/*
 * Adjusts the logon window for web applications. On each view change, it deactivates Cancel and
 * keeps Accept active only while IsLogonEnabled is true.
 */
using System.Web.UI;
using DevExpress.ExpressApp.Actions;
using System.Web.UI.WebControls;
using DevExpress.ExpressApp.Utils;
using DevExpress.Web.ASPxEditors;
using System.Web.UI.HtmlControls;

namespace DevExpress.ExpressApp.Web {
	public class WebLogonController : LogonController {
		private bool isLogonEnabled = true;
		public bool IsLogonEnabled {
			get { return isLogonEnabled; }
			set { isLogonEnabled = value; }
		}
		protected override void WindowViewChanged() {
			// Activity is only re-evaluated here, so a change to IsLogonEnabled takes effect at
			// the next view change.
			AcceptAction.Active.SetItemValue("Logon attempts", IsLogonEnabled);
			CancelAction.Active.SetItemValue("Web application logon", false);
			base.WindowViewChanged();
		}
	}
}
