/*
 * Supplies the drop-down control shared by list-based property editors. It creates a list that is
 * disabled when read-only and posts back on selection change when ImmediatePostData is set. It
 * routes SelectedIndexChanged to EditValueChangedHandler, which BreakLinksToControl later unhooks.
 * Derived editors fill the items and convert values.
 */
using System;
using System.Web.UI.WebControls;
using DevExpress.ExpressApp.Editors;
using DevExpress.Persistent.Validation;
namespace DevExpress.ExpressApp.Web.Editors.Standard {
	public abstract class DropDownListPropertyEditor : WebPropertyEditor {
		protected override WebControl CreateEditModeControlCore() {
			DropDownList result = new DropDownListEx();
			result.Enabled = !ReadOnly;
			result.AutoPostBack = ImmediatePostData;
			result.SelectedIndexChanged += new EventHandler(EditValueChangedHandler);
			return result;
		}
		protected DropDownListPropertyEditor(Type objectType, DictionaryNode info) : base(objectType, info) { }
		public override void BreakLinksToControl(bool unwireEventsOnly) {
			if(Editor != null) {
				Editor.SelectedIndexChanged -= new EventHandler(EditValueChangedHandler);
			}
			base.BreakLinksToControl(unwireEventsOnly);
		}
		public DropDownList Editor {
			get { return (DropDownList)base.Editor; }
		}
		private class DropDownListEx : DropDownList {
			/// <summary>
			/// Appends a non-breaking space after the list's own markup, separating it from
			/// whatever is rendered next.
			/// </summary>
			protected override void Render(System.Web.UI.HtmlTextWriter writer) {
				base.Render(writer);
				writer.Write("&nbsp;");
			}
		}
	}
}
