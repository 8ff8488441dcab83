/*
 * Combo box hidden from the designer toolbox that acts as a naming container and turns off HTML
 * encoding.
 */
using System.ComponentModel;
using System.Web.UI;
using DevExpress.Web.ASPxEditors;
namespace DevExpress.ExpressApp.Web.Editors.ASPx {
	[ToolboxItem(false)]
	public class ASPxComboBoxEx : ASPxComboBox, INamingContainer {
		public ASPxComboBoxEx() {
			EncodeHtml = false;
		}
	}
}
