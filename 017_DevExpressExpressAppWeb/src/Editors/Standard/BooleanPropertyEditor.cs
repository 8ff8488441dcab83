/*
 * Edits Boolean properties with one of two controls: a drop-down of the false and true captions
 * when custom captions are defined, otherwise a captioned check box. Every other member branches
 * on the same IsDefinedBoolCaption flag and casts Editor to the matching control type, so that
 * flag must not change between creating the control and reading or writing it. In the list, index
 * 0 stands for false and index 1 for true.
 */
using System;
using System.Web.UI.WebControls;
using DevExpress.ExpressApp.Editors;
using DevExpress.Persistent.Validation;
using DevExpress.ExpressApp.Web.TestScripts;

namespace DevExpress.ExpressApp.Web.Editors.Standard {
	[PropertyEditor(typeof(Boolean))]
	public class BooleanPropertyEditor : WebPropertyEditor, ITestable {
		protected override WebControl CreateEditModeControlCore() {
			if(InfoWrapper.IsDefinedBoolCaption) {
				DropDownList list = new DropDownList();
				list.Enabled = !ReadOnly;
				list.Items.Add(InfoWrapper.CaptionForFalse);
				list.Items.Add(InfoWrapper.CaptionForTrue);
				list.SelectedIndexChanged += new EventHandler(EditValueChangedHandler);
				list.AutoPostBack = ImmediatePostData;
				return list;
			}
			else {
				CheckBox result = new CheckBox();
				result.CheckedChanged += new EventHandler(EditValueChangedHandler);
				result.Enabled = !ReadOnly;
				result.Text = InfoWrapper.Caption;
				result.AutoPostBack = ImmediatePostData;
				return result;
			}
		}
		protected override object GetControlValueCore() {
			if(!InfoWrapper.IsDefinedBoolCaption) {
				return ((CheckBox)Editor).Checked;
			}
			else {
				// Any index other than 1 reads as false, including -1 when nothing is selected.
				return ((DropDownList)Editor).SelectedIndex == 1;
			}
		}
		protected override string GetPropertyDisplayValue() {
			if(InfoWrapper.IsDefinedBoolCaption && (PropertyValue != null)) {
				return (bool)PropertyValue == false ? InfoWrapper.CaptionForFalse : InfoWrapper.CaptionForTrue;
			}
			else {
				return base.GetPropertyDisplayValue();
			}
		}
		protected override void ReadEditModeValueCore() {
			// A null value leaves the control in the state it was created with.
			if(PropertyValue != null) {
				bool value = (bool)PropertyValue;
				if(InfoWrapper.IsDefinedBoolCaption) {
					((DropDownList)Editor).SelectedIndex = value ? 1 : 0;
				}
				else {
					((CheckBox)Editor).Checked = value;
				}
			}
		}
		protected override IJScriptTestControl GetEditorTestControlImpl() {
			if(InfoWrapper.IsDefinedBoolCaption) {
				return new JSDropDownListTestControl();
			}
			else {
				return new JSCheckBoxTestControl();
			}
		}
		protected override string GetTestCaption() {
			return InfoWrapper.Caption;
		}
		public BooleanPropertyEditor(Type objectType, DictionaryNode info)
			: base(objectType, info) {
		}
		/// <summary>
		/// Unhooks the handler from whichever control type Editor holds. Removing a newly built
		/// delegate works because delegates to the same method on the same instance compare equal.
		/// </summary>
		public override void BreakLinksToControl(bool unwireEventsOnly) {
			DropDownList list = Editor as DropDownList;
			if(list != null) {
				list.SelectedIndexChanged -= new EventHandler(EditValueChangedHandler);
			}
			CheckBox box = Editor as CheckBox;
			if(box != null) {
				box.CheckedChanged -= new EventHandler(EditValueChangedHandler);
			}
			base.BreakLinksToControl(unwireEventsOnly);
		}
		public override string Caption {
			get {
				if(InfoWrapper.IsDefinedBoolCaption || ViewEditMode == ViewEditMode.Edit) {
					return InfoWrapper.Caption;
				}
				else {
					return " ";
				}
			}
		}
	}
}
