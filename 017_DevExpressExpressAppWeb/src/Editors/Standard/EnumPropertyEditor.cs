/*
 * Edits enum properties with a drop-down bound to the captions of the property's enum type. All
 * conversion between values and captions goes through one EnumDescriptor, built in the constructor
 * from MemberInfo.MemberType.
 */
using System;
using System.Web.UI.WebControls;
using DevExpress.ExpressApp.Editors;
using DevExpress.ExpressApp.Utils;
using DevExpress.ExpressApp.Web.TestScripts;

namespace DevExpress.ExpressApp.Web.Editors.Standard {
	[PropertyEditor(typeof(Enum))]
	public class EnumPropertyEditor : DropDownListPropertyEditor, ITestable {
		private EnumDescriptor descriptor;
		protected override WebControl CreateEditModeControlCore() {
			DropDownList result = (DropDownList)base.CreateEditModeControlCore();
			result.DataSource = descriptor.Captions;
			result.DataBind();
			return result;
		}
		protected override object GetControlValueCore() {
			// The Value of each bound item equals its caption text, because the list binds plain
			// captions.
			return descriptor.ParseCaption(Editor.SelectedItem.Value);
		}
		protected override void ReadEditModeValueCore() {
			object val = PropertyValue;
			if(val != null) {
				// If no item's text matches the caption, FindByText returns null, IndexOf gives
				// -1, and the selection is cleared.
				Editor.SelectedIndex = Editor.Items.IndexOf(Editor.Items.FindByText(descriptor.GetCaption(val)));
			}
		}
		protected override string GetPropertyDisplayValue() {
			return descriptor.GetCaption(PropertyValue);
		}
		protected override IJScriptTestControl GetEditorTestControlImpl() {
			return new JSDropDownListTestControl();
		}
		public EnumPropertyEditor(Type objectType, DictionaryNode info) : base(objectType, info) {
			descriptor = new EnumDescriptor(MemberInfo.MemberType);
		}
	}
}
