/*
 * Holds the list editor and the button editor with their item and button collections, plus the
 * property objects that create editors for other controls. ASPxComboBox keeps a selected index:
 * rendering writes each item's position as its option value, a post reads that position back, and
 * view state carries it between requests. Value maps the selected item's value through ValueType.
 * EditPropertiesBase creates an editor through an overridable factory and formats display text
 * with DisplayFormatString.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using DevExpress.Web.ASPxClasses;

namespace DevExpress.Web.ASPxEditors {
	public class ListEditItem {
		public ListEditItem() { }
		/// <summary>
		/// The text is used as both the text and the value.
		/// </summary>
		public ListEditItem(string text) : this(text, text) { }
		public ListEditItem(string text, object value) {
			Text = text;
			Value = value;
		}
		public ListEditItem(string text, object value, string imageUrl) : this(text, value) {
			ImageUrl = imageUrl;
		}
		public string Text { get; set; }
		public object Value { get; set; }
		public string ImageUrl { get; set; }
		/// <summary>
		/// Set by ListEditItemCollection.Add to the item count before adding, so items added in
		/// turn get 0, 1, 2.
		/// </summary>
		public int Index { get; internal set; }
		internal string ValueText {
			// This invariant text is used both for value matching and for the option's data-value
			// attribute; a null value gives "".
			get { return Value == null ? "" : Convert.ToString(Value, CultureInfo.InvariantCulture); }
		}
	}
	public class ListEditItemCollection : IEnumerable {
		readonly List<ListEditItem> items = new List<ListEditItem>();
		public int Count {
			get { return items.Count; }
		}
		public ListEditItem this[int index] {
			get { return items[index]; }
		}
		public ListEditItem Add(string text) {
			return Add(new ListEditItem(text));
		}
		public ListEditItem Add(string text, object value) {
			return Add(new ListEditItem(text, value));
		}
		public ListEditItem Add(ListEditItem item) {
			item.Index = items.Count;
			items.Add(item);
			return item;
		}
		public void Clear() {
			items.Clear();
		}
		public int IndexOf(ListEditItem item) {
			return items.IndexOf(item);
		}
		public int IndexOfValue(object value) {
			// The first item wins whose value equals the argument or whose invariant text matches
			// it. An int 5 finds an item whose value is the string "5", and null also finds an
			// item whose value is "". Returns -1 when nothing matches.
			string text = value == null ? "" : Convert.ToString(value, CultureInfo.InvariantCulture);
			for(int i = 0; i < items.Count; i++)
				if(Object.Equals(items[i].Value, value) || items[i].ValueText == text)
					return i;
			return -1;
		}
		public ListEditItem FindByValue(object value) {
			int index = IndexOfValue(value);
			return index < 0 ? null : items[index];
		}
		public IEnumerator GetEnumerator() {
			return items.GetEnumerator();
		}
	}
	/// <summary>
	/// A drop-down list (a select element); the value is the selected item's value, converted to
	/// ValueType when one is set.
	/// </summary>
	public class ASPxComboBox : ASPxEdit {
		static readonly object selectedIndexChangedEvent = new object();
		readonly ListEditItemCollection items = new ListEditItemCollection();
		/// <summary>
		/// -1 means nothing is selected.
		/// </summary>
		int selectedIndex = -1;
		public ASPxComboBox() : base(HtmlTextWriterTag.Span) {
			EncodeHtml = true;
		}
		public ListEditItemCollection Items {
			get { return items; }
		}
		public Type ValueType { get; set; }
		public bool EncodeHtml { get; set; }
		public event EventHandler SelectedIndexChanged {
			add { Events.AddHandler(selectedIndexChangedEvent, value); }
			remove { Events.RemoveHandler(selectedIndexChangedEvent, value); }
		}
		public int SelectedIndex {
			// An index past the end reads as -1. If index 3 was stored and the list now has 2
			// items, the getter returns -1.
			get { return selectedIndex < items.Count ? selectedIndex : -1; }
			set { selectedIndex = value; }
		}
		public ListEditItem SelectedItem {
			get { return SelectedIndex < 0 ? null : items[SelectedIndex]; }
			// An item that isn't in the list gives -1 through IndexOf, which clears the selection.
			set { selectedIndex = value == null ? -1 : items.IndexOf(value); }
		}
		public override object Value {
			// The stored item value is converted to ValueType on each read.
			get { return SelectedItem == null ? null : ConvertValue(SelectedItem.Value); }
			// A value that matches no item clears the selection.
			set { selectedIndex = items.IndexOfValue(value); }
		}
		public string Text {
			get { return SelectedItem == null ? "" : SelectedItem.Text; }
		}
		object ConvertValue(object value) {
			// The value is returned unchanged when it is null, when no ValueType is set, or when
			// it is already of that type.
			if(value == null || ValueType == null || ValueType.IsInstanceOfType(value))
				return value;
			if(ValueType.IsEnum)
				return Enum.Parse(ValueType, Convert.ToString(value, CultureInfo.InvariantCulture));
			// Converts with the invariant culture: "42" with ValueType int gives 42. Text that
			// can't be converted throws.
			return Convert.ChangeType(value, ValueType, CultureInfo.InvariantCulture);
		}
		protected override string GetClientObjectClassName() {
			return "ASPxClientComboBox";
		}
		protected override void LoadViewState(object savedState) {
			// The layout must match SaveViewState: [0] is the base state and [1] is the selected
			// index.
			object[] state = (object[])savedState;
			base.LoadViewState(state[0]);
			selectedIndex = (int)state[1];
		}
		protected override object SaveViewState() {
			return new object[] { base.SaveViewState(), selectedIndex };
		}
		protected override bool LoadPostData(string postDataKey, NameValueCollection postCollection) {
			// A read-only or disabled editor ignores posted data and reports no change.
			if(ReadOnly || !Enabled || !ClientEnabled)
				return false;
			string posted = postCollection[postDataKey];
			if(posted == null)
				return false;
			int index;
			// The posted text is the option position written by RenderContents, not the item
			// value. Text that isn't an integer, or the index already selected, reports no change.
			// The index is not range-checked; one past the end reads back as -1.
			if(!Int32.TryParse(posted, NumberStyles.Integer, CultureInfo.InvariantCulture, out index) || index == SelectedIndex)
				return false;
			selectedIndex = index;
			return true;
		}
		protected override void OnValueChanged(EventArgs e) {
			base.OnValueChanged(e);
			// SelectedIndexChanged handlers run after the base value-changed handling.
			EventHandler handler = (EventHandler)Events[selectedIndexChangedEvent];
			if(handler != null)
				handler(this, e);
		}
		protected override void RenderContents(HtmlTextWriter writer) {
			AddInputAttributes(writer);
			// A blur raises the client CloseUp event only when a CloseUp or SelectedIndexChanged
			// handler is set.
			if(!String.IsNullOrEmpty(ClientSideEvents.CloseUp) || !String.IsNullOrEmpty(ClientSideEvents.SelectedIndexChanged))
				writer.AddAttribute("onblur", "aspxRaise('" + ClientID + "','CloseUp',{});");
			writer.RenderBeginTag(HtmlTextWriterTag.Select);
			for(int i = 0; i < items.Count; i++) {
				// The option value is the item's position, which is what LoadPostData parses back;
				// the item value goes in data-value.
				writer.AddAttribute(HtmlTextWriterAttribute.Value, i.ToString(CultureInfo.InvariantCulture));
				writer.AddAttribute("data-value", items[i].ValueText);
				if(i == SelectedIndex)
					writer.AddAttribute(HtmlTextWriterAttribute.Selected, "selected");
				writer.RenderBeginTag(HtmlTextWriterTag.Option);
				// EncodeHtml is true by default, so item text is encoded; with it off, the text is
				// written as raw markup.
				if(EncodeHtml)
					writer.WriteEncodedText(items[i].Text ?? "");
				else
					writer.Write(items[i].Text);
				writer.RenderEndTag();
			}
			writer.RenderEndTag();
		}
	}
	public class EditButton {
		readonly ButtonImageProperties image = new ButtonImageProperties();
		/// <summary>
		/// A new button starts out enabled and visible.
		/// </summary>
		public EditButton() {
			Enabled = true;
			Visible = true;
		}
		public EditButton(string text) : this() {
			Text = text;
		}
		public string Text { get; set; }
		public bool Enabled { get; set; }
		public bool Visible { get; set; }
		public ButtonImageProperties Image {
			get { return image; }
		}
	}
	public class EditButtonCollection : IEnumerable {
		readonly List<EditButton> buttons = new List<EditButton>();
		public int Count {
			get { return buttons.Count; }
		}
		public EditButton this[int index] {
			get { return buttons[index]; }
		}
		public EditButton Add() {
			return Add(new EditButton());
		}
		public EditButton Add(string text) {
			return Add(new EditButton(text));
		}
		public EditButton Add(EditButton button) {
			buttons.Add(button);
			return button;
		}
		public void Clear() {
			buttons.Clear();
		}
		public IEnumerator GetEnumerator() {
			return buttons.GetEnumerator();
		}
	}
	/// <summary>
	/// A text box with buttons beside it; a button click calls the client-side ButtonClick handler
	/// with e.buttonIndex.
	/// </summary>
	public class ASPxButtonEdit : ASPxTextEdit {
		readonly EditButtonCollection buttons = new EditButtonCollection();
		public EditButtonCollection Buttons {
			get { return buttons; }
		}
		protected override string GetClientObjectClassName() {
			return "ASPxClientButtonEdit";
		}
		protected override void RenderContents(HtmlTextWriter writer) {
			base.RenderContents(writer);
			for(int i = 0; i < buttons.Count; i++) {
				EditButton button = buttons[i];
				if(!button.Visible)
					continue;
				// A button is enabled only when it, the editor and its client side are all
				// enabled, so disabling the editor disables every button.
				bool enabled = button.Enabled && Enabled && ClientEnabled;
				writer.AddAttribute(HtmlTextWriterAttribute.Type, "button");
				// i is the button's position in the whole collection, hidden buttons included, so
				// ids and click indexes stay stable. If button 0 is hidden, only "<id>_B1" is
				// rendered, and it reports 1.
				writer.AddAttribute(HtmlTextWriterAttribute.Id, ClientID + "_B" + i.ToString(CultureInfo.InvariantCulture));
				if(!enabled)
					writer.AddAttribute(HtmlTextWriterAttribute.Disabled, "disabled");
				// return false stops the browser's default action for the button after the client
				// handler runs.
				writer.AddAttribute(HtmlTextWriterAttribute.Onclick, "aspxBEClick('" + ClientID + "'," + i.ToString(CultureInfo.InvariantCulture) + ");return false;");
				writer.RenderBeginTag(HtmlTextWriterTag.Button);
				button.Image.Render(writer, enabled, button.Image.UrlDisabled);
				// Text is shown only when the button has no image; an empty text shows "...".
				if(button.Image.IsEmpty)
					writer.WriteEncodedText(String.IsNullOrEmpty(button.Text) ? "..." : button.Text);
				writer.RenderEndTag();
			}
		}
	}
	public class CreateEditorArgs {
		public CreateEditorArgs(object editValue) {
			EditValue = editValue;
		}
		public object EditValue { get; private set; }
	}
	public class CreateDisplayControlArgs {
		public CreateDisplayControlArgs(object editValue, Type dataType, string displayText, object valueProvider, object imagesEditors, object stylesEditors, object owner, bool designMode) {
			EditValue = editValue;
			DataType = dataType;
		}
		/// <summary>
		/// Only the value is given; the type is null and the other arguments are null or false.
		/// </summary>
		public CreateDisplayControlArgs(object editValue) : this(editValue, null, null, null, null, null, null, false) { }
		public object EditValue { get; private set; }
		public Type DataType { get; private set; }
	}
	/// <summary>
	/// The settings an editor is made from when it is shown inside another control (a filter or a
	/// grid cell): it creates the editor and formats the display text.
	/// </summary>
	public abstract class EditPropertiesBase {
		public string DisplayFormatString { get; set; }
		protected virtual void AssignInplaceProperties(CreateEditorArgs args) {
		}
		protected virtual ASPxEditBase CreateEditInstance() {
			return new ASPxTextBox();
		}
		public ASPxEditBase CreateEdit(CreateEditorArgs args) {
			// The in-place settings are applied first, then the new instance is returned as the
			// factory made it.
			AssignInplaceProperties(args);
			ASPxEditBase edit = CreateEditInstance();
			return edit;
		}
		public virtual string GetDisplayText(CreateDisplayControlArgs args, bool encode) {
			// A null value gives "". With no format string, the value's current-culture text is
			// used; otherwise the value is {0}. "{0:N2}" with 1234.5 gives "1,234.50" under en-US.
			string text = args.EditValue == null ? "" : String.IsNullOrEmpty(DisplayFormatString)
				? Convert.ToString(args.EditValue, CultureInfo.CurrentCulture)
				: String.Format(CultureInfo.CurrentCulture, DisplayFormatString, args.EditValue);
			// encode applies HTML encoding to the final text.
			return encode ? HttpUtility.HtmlEncode(text) : text;
		}
	}
	public class TextBoxProperties : EditPropertiesBase {
	}
	public class SpinEditProperties : EditPropertiesBase {
		public SpinEditNumberType NumberType { get; set; }
		protected override ASPxEditBase CreateEditInstance() {
			ASPxSpinEdit result = new ASPxSpinEdit();
			// The new spin editor takes its number type from these settings.
			result.NumberType = NumberType;
			return result;
		}
	}
	public class DateEditProperties : EditPropertiesBase {
		protected override ASPxEditBase CreateEditInstance() {
			return new ASPxDateEdit();
		}
	}
	public class CheckBoxProperties : EditPropertiesBase {
		protected override ASPxEditBase CreateEditInstance() {
			return new ASPxCheckBox();
		}
	}
}
