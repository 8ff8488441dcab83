/*
 * Shows an action as a plain gray text label. The label takes the action's caption, tooltip and
 * visibility, while enabled state, image, paint style and confirmation message are ignored. The
 * label is created before SynchronizeWithAction runs, so the overridden setters always have a
 * control to write to. Test scripts find the item by the label's client ID and read the action's
 * caption.
 */
using System.Security.Permissions;

using DevExpress.ExpressApp.Utils;
using DevExpress.Utils;
using DevExpress.ExpressApp.Actions;
using DevExpress.ExpressApp.Templates;
using DevExpress.ExpressApp.Web;
using System.Web.UI.WebControls;
using System.Web.UI;
using System.Drawing;
using DevExpress.Web.ASPxEditors;
using DevExpress.ExpressApp.Web.TestScripts;

namespace DevExpress.ExpressApp.Web.Templates.ActionContainers {
	public class DefaultActionItem : ControlActionItem {
		private System.Web.UI.WebControls.Label label;
		public DefaultActionItem(ActionBase action)
			: base(action) {
			label = new System.Web.UI.WebControls.Label();
			label.ForeColor = Color.Gray;
			SynchronizeWithAction();
		}
		protected override void SetEnabled(bool enabled) {
		}
		protected override void SetVisible(bool visible) {
			label.Visible = visible;
		}
		protected override void SetCaption(string caption) {
			label.Text = caption;
		}
		protected override void SetToolTip(string toolTip) {
			label.ToolTip = toolTip;
		}
		protected override void SetImage(ImageInfo image) {
		}
		protected override void SetPaintStyle(ActionItemPaintStyle paintStyle) {
		}
		protected override void SetConfirmationMessage(string message) {
		}
		/// <summary>
		/// The label is disposed and cleared first, and base disposal runs in finally even if that
		/// throws. On a second call the label is null, so only the base runs again.
		/// </summary>
		public override void Dispose() {
			try {
				if(label != null) {
					label.Dispose();
					label = null;
				}
			} finally {
				base.Dispose();
			}
		}
		public System.Web.UI.WebControls.Label Label {
			get { return label; }
		}
		public override System.Web.UI.Control Control {
			get { return Label; }
		}
		public override string TestCaption {
			get { return Action.Caption; }
		}
		public override string ClientId {
			// This is valid only before Dispose, which sets label to null.
			get { return label.ClientID; }
		}
		public override IJScriptTestControl TestControl {
			get {
				return new JSLabelTestControl();
			}
		}
	}
}
