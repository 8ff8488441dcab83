/*
 * Renders a self-closing HTML base element with its target attribute forced to _self, along with
 * any other attributes set on the control.
 */
using System.Web.UI.HtmlControls;
using System.Web.UI;

namespace DevExpress.ExpressApp.Web {
	class HtmlBaseForFixModalDialogLinks : HtmlControl {
		protected override void Render(HtmlTextWriter writer) {
			writer.WriteBeginTag("base");
			this.RenderAttributes(writer);
			writer.Write(" />");
		}
		protected override void RenderAttributes(HtmlTextWriter writer) {
			Attributes["target"] = "_self";
			base.RenderAttributes(writer);
		}
	}
}
