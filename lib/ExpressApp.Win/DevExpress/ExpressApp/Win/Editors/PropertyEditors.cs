using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Forms;
using DevExpress.ExpressApp.DC;
using DevExpress.ExpressApp.Editors;

namespace DevExpress.ExpressApp.Win.Editors {
	public abstract class WinPropertyEditor : PropertyEditor {
		protected WinPropertyEditor(Type objectType, DictionaryNode info) : base(objectType, info) { }
		public new Control Control {
			get { return (Control)base.Control; }
		}
		protected override void UpdateControlReadOnly() {
			if(Control != null) {
				Control.Enabled = AllowEdit;
			}
		}
	}
	public class StringPropertyEditor : WinPropertyEditor {
		public StringPropertyEditor(Type objectType, DictionaryNode info) : base(objectType, info) { }
		protected override object CreateControlCore() {
			TextBox result = new TextBox();
			result.TextChanged += delegate { OnControlValueChanged(); };
			return result;
		}
		protected override object ControlValue {
			get { return Control.Text; }
		}
		protected override void ReadValueCore() {
			object value = PropertyValue;
			Control.Text = value != null ? value.ToString() : string.Empty;
		}
	}
	// Numbers typed as text; text that does not parse is not written.
	public class NumericPropertyEditor : StringPropertyEditor {
		public NumericPropertyEditor(Type objectType, DictionaryNode info) : base(objectType, info) { }
		protected override object CreateControlCore() {
			TextBox result = new TextBox();
			result.TextAlign = HorizontalAlignment.Right;
			result.TextChanged += delegate {
				if(TryParse(result.Text) != null) {
					OnControlValueChanged();
				}
			};
			return result;
		}
		private object TryParse(string text) {
			Type type = Nullable.GetUnderlyingType(PropertyType) ?? PropertyType;
			try {
				return Convert.ChangeType(text, type, CultureInfo.CurrentCulture);
			}
			catch(FormatException) {
				return null;
			}
			catch(OverflowException) {
				return null;
			}
		}
		protected override object ControlValue {
			get { return TryParse(Control.Text); }
		}
		protected override void ReadValueCore() {
			object value = PropertyValue;
			Control.Text = value != null ? Convert.ToString(value, CultureInfo.CurrentCulture) : string.Empty;
		}
	}
	public class DatePropertyEditor : WinPropertyEditor {
		public DatePropertyEditor(Type objectType, DictionaryNode info) : base(objectType, info) { }
		protected override object CreateControlCore() {
			DateTimePicker result = new DateTimePicker();
			result.Format = DateTimePickerFormat.Short;
			result.ValueChanged += delegate { OnControlValueChanged(); };
			return result;
		}
		protected override object ControlValue {
			get { return ((DateTimePicker)Control).Value.Date; }
		}
		protected override void ReadValueCore() {
			object value = PropertyValue;
			DateTime date = value is DateTime ? (DateTime)value : DateTime.MinValue;
			DateTimePicker picker = (DateTimePicker)Control;
			picker.Value = date < picker.MinDate ? DateTime.Today : date;
		}
	}
	public class BooleanPropertyEditor : WinPropertyEditor {
		public BooleanPropertyEditor(Type objectType, DictionaryNode info) : base(objectType, info) { }
		protected override object CreateControlCore() {
			CheckBox result = new CheckBox();
			result.CheckedChanged += delegate { OnControlValueChanged(); };
			return result;
		}
		protected override object ControlValue {
			get { return ((CheckBox)Control).Checked; }
		}
		protected override void ReadValueCore() {
			object value = PropertyValue;
			((CheckBox)Control).Checked = value is bool && (bool)value;
		}
	}
	public class EnumPropertyEditor : WinPropertyEditor {
		public EnumPropertyEditor(Type objectType, DictionaryNode info) : base(objectType, info) { }
		protected override object CreateControlCore() {
			ComboBox result = new ComboBox();
			result.DropDownStyle = ComboBoxStyle.DropDownList;
			foreach(object value in Enum.GetValues(PropertyType)) {
				result.Items.Add(value);
			}
			result.SelectedIndexChanged += delegate { OnControlValueChanged(); };
			return result;
		}
		protected override object ControlValue {
			get { return ((ComboBox)Control).SelectedItem; }
		}
		protected override void ReadValueCore() {
			((ComboBox)Control).SelectedItem = PropertyValue;
		}
	}
	// A reference to another business object, chosen among the objects of its class.
	public class LookupPropertyEditor : WinPropertyEditor {
		public const string EmptyText = "(none)";
		private class LookupItem {
			public readonly object Object;
			private readonly IMemberInfo displayMember;
			public LookupItem(object obj, IMemberInfo displayMember) {
				Object = obj;
				this.displayMember = displayMember;
			}
			public override string ToString() {
				if(Object == null) {
					return EmptyText;
				}
				object value = displayMember != null ? displayMember.GetValue(Object) : null;
				return value != null ? value.ToString() : Object.ToString();
			}
		}
		public LookupPropertyEditor(Type objectType, DictionaryNode info) : base(objectType, info) { }
		protected override object CreateControlCore() {
			ComboBox result = new ComboBox();
			result.DropDownStyle = ComboBoxStyle.DropDownList;
			result.SelectedIndexChanged += delegate { OnControlValueChanged(); };
			return result;
		}
		private void FillItems() {
			ComboBox combo = (ComboBox)Control;
			combo.Items.Clear();
			IMemberInfo displayMember = XafTypesInfo.Instance.FindTypeInfo(PropertyType).DefaultMember;
			combo.Items.Add(new LookupItem(null, displayMember));
			if(View != null && View.ObjectSpace != null) {
				foreach(object obj in View.ObjectSpace.CreateCollection(PropertyType)) {
					combo.Items.Add(new LookupItem(obj, displayMember));
				}
			}
		}
		protected override object ControlValue {
			get {
				LookupItem item = ((ComboBox)Control).SelectedItem as LookupItem;
				return item != null ? item.Object : null;
			}
		}
		protected override void ReadValueCore() {
			FillItems();
			ComboBox combo = (ComboBox)Control;
			object value = PropertyValue;
			foreach(LookupItem item in combo.Items) {
				if(item.Object == value) {
					combo.SelectedItem = item;
				}
			}
		}
	}
	// Rows of caption and editor.
	public class WinLayoutManager : LayoutManager {
		public override object LayoutControls(DictionaryNode viewInfo, IList<DetailViewItem> items) {
			TableLayoutPanel result = new TableLayoutPanel();
			result.Name = "layout";
			result.AutoScroll = true;
			result.ColumnCount = 2;
			result.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
			result.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100));
			result.Padding = new Padding(8);
			foreach(DetailViewItem item in items) {
				Label label = new Label();
				label.Text = item.Caption + ":";
				label.AutoSize = true;
				label.Anchor = AnchorStyles.Left;
				Control control = (Control)item.Control;
				control.Name = item.Id;
				control.Anchor = AnchorStyles.Left | AnchorStyles.Right;
				result.RowCount++;
				result.RowStyles.Add(new RowStyle(SizeType.AutoSize));
				result.Controls.Add(label, 0, result.RowCount - 1);
				result.Controls.Add(control, 1, result.RowCount - 1);
			}
			result.RowCount++;
			result.RowStyles.Add(new RowStyle(SizeType.Percent, 100));
			return result;
		}
	}
}
