/*
 * Editors that show one detail-view property each in a standard WinForms control. Each editor
 * builds its control in CreateControlCore and subscribes to the control's change event, which
 * calls OnControlValueChanged. ReadValueCore puts PropertyValue into the control, and ControlValue
 * turns the control's state back into a property value. WinPropertyEditor shows read-only by
 * disabling the control. WinLayoutManager places the items' controls in nested tables from a
 * layout node. ListPropertyEditor hosts a nested frame whose list view is bound to the current
 * object's collection.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Forms;
using DevExpress.ExpressApp.DC;
using DevExpress.ExpressApp.Editors;
using DevExpress.ExpressApp.Layout;
using DevExpress.ExpressApp.Utils;

namespace DevExpress.ExpressApp.Win.Editors {
	public abstract class WinPropertyEditor : PropertyEditor {
		protected WinPropertyEditor(Type objectType, DictionaryNode info) : base(objectType, info) { }
		public new Control Control {
			// base.Control holds whatever CreateControlCore returned, so this cast assumes the
			// editor created a WinForms Control.
			get { return (Control)base.Control; }
		}
		protected override void UpdateControlReadOnly() {
			// Control is still null until the control has been created, so read-only changes made
			// before then are not applied.
			if(Control != null) {
				Control.Enabled = AllowEdit;
			}
		}
	}
	public class StringPropertyEditor : WinPropertyEditor {
		public StringPropertyEditor(Type objectType, DictionaryNode info) : base(objectType, info) { }
		protected override object CreateControlCore() {
			TextBox result = new TextBox();
			// Every keystroke reports a change, and ControlValue reads the whole text at that
			// moment.
			result.TextChanged += delegate { OnControlValueChanged(); };
			return result;
		}
		protected override object ControlValue {
			get { return Control.Text; }
		}
		protected override void ReadValueCore() {
			object value = PropertyValue;
			// A null value shows as an empty box, and ControlValue then reports the empty string
			// rather than null.
			Control.Text = value != null ? value.ToString() : string.Empty;
		}
	}
	// Numbers typed as text; text that does not parse is not written.
	public class NumericPropertyEditor : StringPropertyEditor {
		public NumericPropertyEditor(Type objectType, DictionaryNode info) : base(objectType, info) { }
		protected override object CreateControlCore() {
			TextBox result = new TextBox();
			result.TextAlign = HorizontalAlignment.Right;
			// Only text that parses reports a change. Typing "12a" into an int property, or
			// clearing the box, raises nothing, so the last good number stays in place.
			result.TextChanged += delegate {
				if(TryParse(result.Text) != null) {
					OnControlValueChanged();
				}
			};
			return result;
		}
		private object TryParse(string text) {
			// Nullable types are unwrapped first, because Convert.ChangeType cannot target
			// Nullable<T>: an int? property is parsed as int.
			Type type = Nullable.GetUnderlyingType(PropertyType) ?? PropertyType;
			try {
				// Parsing uses the current culture, so the decimal separator follows the user's
				// settings. "1.5" for an int throws FormatException, and a value past the type's
				// range throws OverflowException; both give null.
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
			// Formatting uses the same culture that TryParse reads with, so the shown text parses
			// back to the same value.
			Control.Text = value != null ? Convert.ToString(value, CultureInfo.CurrentCulture) : string.Empty;
		}
	}
	// An empty date (below the picker's range) shows blank; opening the calendar on it enters the day
	// that the calendar starts on (today), as a pick of the day already shown raises no ValueChanged.
	public class DatePropertyEditor : WinPropertyEditor {
		public DatePropertyEditor(Type objectType, DictionaryNode info) : base(objectType, info) { }
		protected override object CreateControlCore() {
			DateTimePicker result = new DateTimePicker();
			result.Format = DateTimePickerFormat.Short;
			// The single space is the text shown while Format is Custom; ReadValueCore switches to
			// Custom only for an empty date.
			result.CustomFormat = " ";
			result.ValueChanged += delegate {
				// Any pick restores the Short format, so a date chosen from a blank picker becomes
				// visible.
				result.Format = DateTimePickerFormat.Short;
				OnControlValueChanged();
			};
			result.DropDown += delegate {
				// This runs only while the picker is blank; after it, Format is Short and
				// reopening the calendar raises nothing extra.
				if(result.Format == DateTimePickerFormat.Custom) {
					result.Format = DateTimePickerFormat.Short;
					OnControlValueChanged();
				}
			};
			return result;
		}
		protected override object ControlValue {
			// The time part is dropped. A blank picker still holds today as Value, so ControlValue
			// reports today's date even while nothing is shown.
			get { return ((DateTimePicker)Control).Value.Date; }
		}
		protected override void ReadValueCore() {
			object value = PropertyValue;
			// Null or any non-DateTime value becomes DateTime.MinValue, which is below the
			// picker's MinDate and so counts as empty.
			DateTime date = value is DateTime ? (DateTime)value : DateTime.MinValue;
			DateTimePicker picker = (DateTimePicker)Control;
			bool empty = date < picker.MinDate;
			// A picker cannot hold a value below MinDate, so today is stored instead. Setting
			// Value may raise ValueChanged, which switches Format to Short; Format is therefore
			// set afterwards so that the blank state survives.
			picker.Value = empty ? DateTime.Today : date;
			picker.Format = empty ? DateTimePickerFormat.Custom : DateTimePickerFormat.Short;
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
			// Null or a non-bool value shows unchecked, and ControlValue then reports false.
			object value = PropertyValue;
			((CheckBox)Control).Checked = value is bool && (bool)value;
		}
	}
	// The enum's values by their captions.
	public class EnumPropertyEditor : WinPropertyEditor {
		/// <summary>
		/// The descriptor is created with the control, so ControlValue and ReadValueCore rely on
		/// CreateControlCore having run.
		/// </summary>
		private EnumDescriptor descriptor;
		public EnumPropertyEditor(Type objectType, DictionaryNode info) : base(objectType, info) { }
		protected override object CreateControlCore() {
			descriptor = new EnumDescriptor(PropertyType);
			ComboBox result = new ComboBox();
			result.DropDownStyle = ComboBoxStyle.DropDownList;
			// The list holds captions, not enum values; ControlValue parses the selected caption
			// back into the value.
			result.Items.AddRange(descriptor.Captions);
			result.SelectedIndexChanged += delegate { OnControlValueChanged(); };
			return result;
		}
		protected override object ControlValue {
			get {
				string caption = ((ComboBox)Control).SelectedItem as string;
				// With nothing selected, the value is null.
				return caption != null ? descriptor.ParseCaption(caption) : null;
			}
		}
		protected override void ReadValueCore() {
			((ComboBox)Control).SelectedItem = PropertyValue != null ? descriptor.GetCaption(PropertyValue) : null;
		}
	}
	// A reference to another business object, chosen among the objects of its class.
	public class LookupPropertyEditor : WinPropertyEditor {
		/// <summary>
		/// This text is shown for the null entry that clears the reference.
		/// </summary>
		public const string EmptyText = "(none)";
		private class LookupItem {
			public readonly object Object;
			private readonly IMemberInfo displayMember;
			public LookupItem(object obj, IMemberInfo displayMember) {
				Object = obj;
				this.displayMember = displayMember;
			}
			/// <summary>
			/// The combo box shows items through ToString: the display member's value, the object's
			/// own ToString when that value or member is missing, and EmptyText for the null entry.
			/// </summary>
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
		/// <summary>
		/// The list is rebuilt on every read, so it reflects the objects that exist at that time.
		/// </summary>
		private void FillItems() {
			ComboBox combo = (ComboBox)Control;
			combo.Items.Clear();
			IMemberInfo displayMember = XafTypesInfo.Instance.FindTypeInfo(PropertyType).DefaultMember;
			// The null entry always comes first, so the reference can be cleared by choosing it.
			combo.Items.Add(new LookupItem(null, displayMember));
			// Without a view or object space, only the null entry is offered.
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
				// Matching is by reference, so the value must be the same instance that the object
				// space returned. A null value matches the null entry; a value with no match
				// leaves nothing selected after the Clear.
				if(item.Object == value) {
					combo.SelectedItem = item;
				}
			}
		}
	}
	// The Layout node as nested tables: a group is a table of caption and editor rows (in a group
	// box when it shows its caption), a tabbed group is a tab control; items the layout does not
	// place follow in the main table.
	public class WinLayoutManager : LayoutManager {
		private Control container;
		private static TableLayoutPanel CreateTable() {
			TableLayoutPanel result = new TableLayoutPanel();
			// Two columns: captions take their own width, and editors take the rest.
			result.ColumnCount = 2;
			result.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
			result.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100));
			result.AutoSize = true;
			// Auto-size with Dock Top lets nested tables grow to fit their rows and stack from the
			// top.
			result.Dock = DockStyle.Top;
			return result;
		}
		private static void AddRow(TableLayoutPanel table, Control label, Control control) {
			table.RowCount++;
			table.RowStyles.Add(new RowStyle(SizeType.AutoSize));
			if(label != null) {
				// The new row's index is RowCount - 1, because RowCount was raised first.
				table.Controls.Add(label, 0, table.RowCount - 1);
				table.Controls.Add(control, 1, table.RowCount - 1);
			}
			else {
				// A row without a caption spans both columns. Groups, tabs and editors whose
				// caption is hidden are placed this way.
				table.Controls.Add(control, 0, table.RowCount - 1);
				table.SetColumnSpan(control, 2);
			}
		}
		private static void AddItem(TableLayoutPanel table, DetailViewItem item, bool showCaption) {
			Control control = (Control)item.Control;
			// The name is the item's id, which FindItemControl searches for.
			control.Name = item.Id;
			control.Anchor = AnchorStyles.Left | AnchorStyles.Right;
			Label label = null;
			if(showCaption && item.IsCaptionVisible) {
				label = new Label();
				label.Text = item.Caption + ":";
				label.AutoSize = true;
				label.Anchor = AnchorStyles.Left;
			}
			AddRow(table, label, control);
		}
		/// <summary>
		/// Walks the layout node's children in index order and recurses into groups and tab pages.
		/// The shared placed list lets each item appear only once, at its first occurrence; ids
		/// with no item are skipped.
		/// </summary>
		private static void AddGroupItems(TableLayoutPanel table, DictionaryNode groupInfo, DetailViewItemsCollection items, List<DetailViewItem> placed) {
			foreach(DictionaryNode info in groupInfo.ChildNodes.GetOrderedByIndex()) {
				if(info.Name == "LayoutItem") {
					DetailViewItem item = items[info.GetAttributeValue("ID")];
					if(item != null && !placed.Contains(item)) {
						placed.Add(item);
						// An item's caption is shown unless its layout node sets ShowCaption to
						// false and the item itself allows a caption.
						AddItem(table, item, info.GetAttributeBoolValue("ShowCaption", true));
					}
				}
				else if(info.Name == "LayoutGroup") {
					TableLayoutPanel groupTable = CreateTable();
					AddGroupItems(groupTable, info, items, placed);
					Control groupControl = groupTable;
					if(info.GetAttributeBoolValue("ShowCaption")) {
						GroupBox box = new GroupBox();
						// A group without a Caption attribute uses its ID as the box title.
						box.Text = info.GetAttributeValue("Caption", info.GetAttributeValue("ID"));
						box.AutoSize = true;
						box.Controls.Add(groupTable);
						groupControl = box;
					}
					groupControl.Name = info.GetAttributeValue("ID");
					groupControl.Anchor = AnchorStyles.Left | AnchorStyles.Right;
					AddRow(table, null, groupControl);
				}
				else if(info.Name == "TabbedGroup") {
					TabControl tabs = new TabControl();
					tabs.Name = info.GetAttributeValue("ID");
					tabs.Anchor = AnchorStyles.Left | AnchorStyles.Right;
					// The tab control gets a fixed height here, while each page's table sizes
					// itself.
					tabs.Height = 200;
					// Each child of a tabbed group becomes a page, and its children are laid out
					// like a group's.
					foreach(DictionaryNode page in info.ChildNodes.GetOrderedByIndex()) {
						TabPage tabPage = new TabPage(page.GetAttributeValue("Caption", page.GetAttributeValue("ID")));
						TableLayoutPanel pageTable = CreateTable();
						AddGroupItems(pageTable, page, items, placed);
						tabPage.Controls.Add(pageTable);
						tabs.TabPages.Add(tabPage);
					}
					AddRow(table, null, tabs);
				}
			}
		}
		/// <summary>
		/// Items that the layout did not place, or all items when there is no layout node, are
		/// appended after the layout in collection order with their captions.
		/// </summary>
		public override void LayoutControls(DictionaryNode layoutInfo, DetailViewItemsCollection detailViewItems) {
			TableLayoutPanel result = CreateTable();
			result.Name = "layout";
			result.Dock = DockStyle.Fill;
			// The top table fills the view and scrolls instead of growing.
			result.AutoSize = false;
			result.AutoScroll = true;
			result.Padding = new Padding(8);
			List<DetailViewItem> placed = new List<DetailViewItem>();
			if(layoutInfo != null) {
				AddGroupItems(result, layoutInfo, detailViewItems, placed);
			}
			foreach(DetailViewItem item in detailViewItems) {
				if(!placed.Contains(item)) {
					AddItem(result, item, true);
				}
			}
			// A last row that takes all spare height keeps the real rows packed at the top.
			result.RowCount++;
			result.RowStyles.Add(new RowStyle(SizeType.Percent, 100));
			// The container is null until LayoutControls runs and again after
			// BreakLinksToControls.
			container = result;
		}
		protected override object GetContainerCore() {
			return container;
		}
		// Finds an item's control among the nested tables, groups and tabs.
		public static Control FindItemControl(Control container, string id) {
			// The search goes through all nested controls by Name and returns the first match, or
			// null when nothing matches.
			Control[] found = container.Controls.Find(id, true);
			return found.Length > 0 ? found[0] : null;
		}
		public override void BreakLinksToControls() {
			container = null;
		}
	}
}
namespace DevExpress.ExpressApp.Win.Editors {
	using DevExpress.ExpressApp.Templates;
	using DevExpress.ExpressApp.Win.Templates;
	// A list member: the master object's collection in a nested frame with its own list view and
	// actions, in the detail view's object space.
	public class ListPropertyEditor : WinPropertyEditor {
		private Frame frame;
		private PropertyCollectionSource collectionSource;
		public ListPropertyEditor(Type objectType, DictionaryNode info) : base(objectType, info) { }
		/// <summary>
		/// The frame and its template come first; then the collection source for the current object
		/// and member is made, and the list view built on it is set into the frame. The template is
		/// the editor's control.
		/// </summary>
		protected override object CreateControlCore() {
			XafApplication application = View.Application;
			frame = application.CreateNestedFrame(TemplateContext.NestedFrame);
			NestedFrameTemplate template = new NestedFrameTemplate();
			frame.SetTemplate(template);
			// The list view shown is the default one for the collection's element type.
			string listViewId = application.GetListViewId(MemberInfo.ListElementType);
			collectionSource = application.CreatePropertyCollectionSource(View.ObjectSpace, ObjectType, CurrentObject, MemberInfo, listViewId);
			frame.SetView(application.CreateListView(application.FindViewInfo(listViewId), collectionSource, false));
			return template;
		}
		public Frame Frame {
			get { return frame; }
		}
		protected override object ControlValue {
			// The value is the collection itself; edits reach it through the nested list view
			// rather than through the control.
			get { return PropertyValue; }
		}
		protected override void ReadValueCore() {
			// The master object changes only when the detail view shows another object, so
			// rereading the same object does not reset the list.
			if(collectionSource.MasterObject != CurrentObject) {
				collectionSource.MasterObject = CurrentObject;
			}
		}
		/// <summary>
		/// Read-only is not mapped to Enabled, so the nested list stays usable.
		/// </summary>
		protected override void UpdateControlReadOnly() { }
		/// <summary>
		/// With no caption, WinLayoutManager gives the list a row spanning both columns.
		/// </summary>
		public override bool IsCaptionVisible {
			get { return false; }
		}
		public override void Dispose() {
			if(frame != null) {
				frame.Dispose();
				// Clearing the field keeps a second Dispose from disposing the frame again.
				frame = null;
			}
			base.Dispose();
		}
	}
}
