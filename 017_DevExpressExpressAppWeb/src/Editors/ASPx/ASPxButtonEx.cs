/*
 * Wraps the vendor button so that server-side code always sees it as enabled, while enabling and
 * disabling happen only on the client. Its client-side API is switched on at load.
 */
using System;
using System.ComponentModel;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Security.Permissions;
using DevExpress.Utils;
using DevExpress.Web.ASPxEditors;
using DevExpress.Web.ASPxClasses;

namespace DevExpress.ExpressApp.Web.Editors.ASPx {
	[ToolboxItem(false)]
	public class ASPxButtonEx : ASPxButton {
		protected override void OnLoad(EventArgs e) {
			base.OnLoad(e);
			this.EnableClientSideAPI = true;
		}
		/// <summary>
		/// The getter always reports true, and setting the property only changes ClientEnabled.
		/// </summary>
		public override bool Enabled {
			get { return true; }
			set { ClientEnabled = value; }
		}
		protected override void OnPreRender(EventArgs e) {
			base.OnPreRender(e);
		}
	}
}
