/*
 * Provides ASP.NET Web Forms editor controls: a value-holding base, a postback-aware editor, text,
 * number, date, memo and check box editors, and a label, link, image and button. At render time,
 * OnPreRender registers each editor for postback data. AddInputAttributes names the editor's input
 * field after UniqueID. On the next postback the page calls LoadPostData with that key. ParseValue
 * turns the posted text into a typed value, and a changed value makes the page call
 * RaisePostDataChangedEvent, which raises ValueChanged. All stored values pass through the virtual
 * Value property, so a subclass can coerce them to its own type.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Globalization;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using DevExpress.Web.ASPxClasses;

namespace DevExpress.Web.ASPxEditors {
	/// <summary>
	/// Base of the editors: holds a value, read-only state and renders itself as plain HTML.
	/// </summary>
	public abstract class ASPxEditBase : ASPxWebControl {
		/// <summary>
		/// Private store behind Value; subclasses reach it only through the virtual Value property,
		/// so an override such as ASPxSpinEdit's can coerce every write.
		/// </summary>
		object value;
		protected ASPxEditBase() { }
		protected ASPxEditBase(HtmlTextWriterTag tag) : base(tag) { }
		public virtual object Value {
			get { return value; }
			set { this.value = value; }
		}
		public virtual bool ReadOnly { get; set; }
		protected string ValueText {
			// Null reads as an empty string; anything else is formatted with the current culture.
			// For example, a decimal 1.5 reads "1,5" under a culture that uses a comma separator.
			get { return Value == null ? "" : Convert.ToString(Value, CultureInfo.CurrentCulture); }
		}
	}
	/// <summary>
	/// An editor that posts its value back: the form field named UniqueID holds it, and a change
	/// raises ValueChanged (and posts back at once when AutoPostBack is on).
	/// </summary>
	public abstract class ASPxEdit : ASPxEditBase, IPostBackDataHandler {
		/// <summary>
		/// Key for ValueChanged handlers in the control's shared Events list.
		/// </summary>
		static readonly object valueChangedEvent = new object();
		protected ASPxEdit() { }
		protected ASPxEdit(HtmlTextWriterTag tag) : base(tag) { }
		public bool AutoPostBack { get; set; }
		public event EventHandler ValueChanged {
			add { Events.AddHandler(valueChangedEvent, value); }
			remove { Events.RemoveHandler(valueChangedEvent, value); }
		}
		/// <summary>
		/// Registering during every render makes the page call LoadPostData on the next postback
		/// even when the form lacks this control's field. The check box needs this because an
		/// unchecked box posts nothing.
		/// </summary>
		protected override void OnPreRender(EventArgs e) {
			base.OnPreRender(e);
			if(Page != null)
				Page.RegisterRequiresPostBack(this);
		}
		/// <summary>
		/// This is empty unless AutoPostBack is on and the control sits on a page.
		/// AddInputAttributes appends it to onchange so that a change submits the form.
		/// </summary>
		protected string PostBackScript {
			get { return AutoPostBack && Page != null ? Page.ClientScript.GetPostBackEventReference(this, "") : ""; }
		}
		/// <summary>
		/// The base keeps the posted string as it is; subclasses return typed values, or null for
		/// empty text.
		/// </summary>
		protected virtual object ParseValue(string text) {
			return text;
		}
		/// <summary>
		/// Returns true only when the parsed post differs from Value, which makes the page call
		/// RaisePostDataChangedEvent afterwards. Disabled or read-only editors ignore the post, and
		/// a missing field leaves Value untouched. For example, a box holding "a" that posts "a"
		/// returns false and raises nothing.
		/// </summary>
		protected virtual bool LoadPostData(string postDataKey, NameValueCollection postCollection) {
			if(ReadOnly || !Enabled || !ClientEnabled)
				return false;
			string text = postCollection[postDataKey];
			if(text == null)
				return false;
			// Exceptions from subclass parsers propagate to the page; Decimal.Parse and
			// DateTime.Parse throw FormatException on text they cannot read.
			object newValue = ParseValue(text);
			if(Object.Equals(newValue, Value))
				return false;
			Value = newValue;
			return true;
		}
		protected virtual void RaisePostDataChangedEvent() {
			OnValueChanged(EventArgs.Empty);
		}
		protected virtual void OnValueChanged(EventArgs e) {
			EventHandler handler = (EventHandler)Events[valueChangedEvent];
			if(handler != null)
				handler(this, e);
		}
		/// <summary>
		/// The explicit interface members forward to protected virtuals so that subclasses such as
		/// ASPxCheckBox can override them.
		/// </summary>
		bool IPostBackDataHandler.LoadPostData(string postDataKey, NameValueCollection postCollection) {
			return LoadPostData(postDataKey, postCollection);
		}
		void IPostBackDataHandler.RaisePostDataChangedEvent() {
			RaisePostDataChangedEvent();
		}
		/// <summary>
		/// Call this before RenderBeginTag of the input, because the writer attaches queued
		/// attributes to the next tag it opens. Name is UniqueID so the browser posts the value
		/// under the key LoadPostData reads. The "_I" id lets a label's for attribute target the
		/// input.
		/// </summary>
		protected void AddInputAttributes(HtmlTextWriter writer) {
			writer.AddAttribute(HtmlTextWriterAttribute.Name, UniqueID);
			writer.AddAttribute(HtmlTextWriterAttribute.Id, ClientID + "_I");
			if(!Enabled || !ClientEnabled)
				writer.AddAttribute(HtmlTextWriterAttribute.Disabled, "disabled");
			if(ReadOnly)
				writer.AddAttribute(HtmlTextWriterAttribute.ReadOnly, "readonly");
			if(!String.IsNullOrEmpty(ToolTip))
				writer.AddAttribute(HtmlTextWriterAttribute.Title, ToolTip);
			// The client object is notified first, then the postback script, if any, runs.
			writer.AddAttribute("onchange", "aspxEValueChanged('" + ClientID + "');" + PostBackScript);
			if(!String.IsNullOrEmpty(ClientSideEvents.KeyPress))
				writer.AddAttribute("onkeypress", "return aspxRaise('" + ClientID + "','KeyPress',{htmlEvent:event});");
		}
	}
	public abstract class ASPxTextEdit : ASPxEdit {
		protected ASPxTextEdit() : base(HtmlTextWriterTag.Span) { }
		public string Text {
			get { return ValueText; }
			set { Value = value; }
		}
		/// <summary>
		/// A value of zero or less renders no maxlength attribute.
		/// </summary>
		public int MaxLength { get; set; }
		public bool Password { get; set; }
		protected override string GetClientObjectClassName() {
			return "ASPxClientTextEdit";
		}
		protected override void RenderContents(HtmlTextWriter writer) {
			// A password box gets no value attribute, so the stored text is not written back into
			// the page.
			writer.AddAttribute(HtmlTextWriterAttribute.Type, Password ? "password" : "text");
			if(!Password)
				writer.AddAttribute(HtmlTextWriterAttribute.Value, ValueText);
			if(MaxLength > 0)
				writer.AddAttribute(HtmlTextWriterAttribute.Maxlength, MaxLength.ToString(CultureInfo.InvariantCulture));
			AddInputAttributes(writer);
			writer.RenderBeginTag(HtmlTextWriterTag.Input);
			writer.RenderEndTag();
		}
	}
	[ToolboxItem(false)]
	public class ASPxTextBox : ASPxTextEdit {
	}
	public enum SpinEditNumberType { Float, Integer }
	/// <summary>
	/// A number box: the value is a decimal (or null when the box is empty).
	/// </summary>
	public class ASPxSpinEdit : ASPxTextEdit {
		public ASPxSpinEdit() {
			NumberType = SpinEditNumberType.Float;
		}
		public SpinEditNumberType NumberType { get; set; }
		public new string Text {
			get { return ValueText; }
			set { Value = ParseValue(value); }
		}
		public override object Value {
			get { return base.Value; }
			// Non-null values that are not decimal are converted with the current culture. For
			// example, int 5 becomes 5m and the string "2.5" becomes 2.5m under a culture with a
			// dot separator, so the stored value is a decimal or null.
			set { base.Value = value == null || value is decimal ? value : Convert.ToDecimal(value, CultureInfo.CurrentCulture); }
		}
		public decimal Number {
			// An empty box reads as 0.
			get { return Value == null ? 0 : (decimal)Value; }
			set { Value = value; }
		}
		protected override object ParseValue(string text) {
			if(String.IsNullOrEmpty(text))
				return null;
			// NumberStyles.Number accepts a sign, thousands separators and a decimal point.
			decimal result = Decimal.Parse(text, NumberStyles.Number, CultureInfo.CurrentCulture);
			// Integer mode truncates toward zero: "3.7" becomes 3 and "-3.7" becomes -3.
			return NumberType == SpinEditNumberType.Integer ? Decimal.Truncate(result) : result;
		}
	}
	/// <summary>
	/// A date box: the value is a DateTime (or null when the box is empty).
	/// </summary>
	public class ASPxDateEdit : ASPxTextEdit {
		public DateTime Date {
			// An empty box reads as DateTime.MinValue.
			get { return Value == null ? DateTime.MinValue : (DateTime)Value; }
			set { Value = value; }
		}
		public string EditFormatString { get; set; }
		protected override object ParseValue(string text) {
			if(String.IsNullOrEmpty(text))
				return null;
			// The text is read with the current culture's date conventions.
			return DateTime.Parse(text, CultureInfo.CurrentCulture);
		}
	}
	public class ASPxMemo : ASPxTextEdit {
		public int Rows { get; set; }
		protected override void RenderContents(HtmlTextWriter writer) {
			// A value of zero or less renders no rows attribute; the text goes encoded between the
			// tags, not into an attribute.
			if(Rows > 0)
				writer.AddAttribute(HtmlTextWriterAttribute.Rows, Rows.ToString(CultureInfo.InvariantCulture));
			AddInputAttributes(writer);
			writer.RenderBeginTag(HtmlTextWriterTag.Textarea);
			writer.WriteEncodedText(ValueText);
			writer.RenderEndTag();
		}
	}
	/// <summary>
	/// A check box: the value is the Checked state.
	/// </summary>
	public class ASPxCheckBox : ASPxEdit {
		public ASPxCheckBox() : base(HtmlTextWriterTag.Span) { }
		public bool Checked {
			// Any Value that is not a bool, including null, reads as unchecked.
			get { return Value is bool && (bool)Value; }
			set { Value = value; }
		}
		public string Text { get; set; }
		protected override string GetClientObjectClassName() {
			return "ASPxClientCheckBox";
		}
		protected override bool LoadPostData(string postDataKey, NameValueCollection postCollection) {
			if(ReadOnly || !Enabled || !ClientEnabled)
				return false;
			// Browsers post a check box field only when it is checked, so the key's presence means
			// checked, whatever its text. The page still calls this method when the key is absent,
			// because OnPreRender registered the control.
			bool newValue = postCollection[postDataKey] != null;
			if(newValue == Checked)
				return false;
			Checked = newValue;
			return true;
		}
		protected override void RenderContents(HtmlTextWriter writer) {
			writer.AddAttribute(HtmlTextWriterAttribute.Type, "checkbox");
			// The posted text is never read; only the field's presence matters.
			writer.AddAttribute(HtmlTextWriterAttribute.Value, "C");
			if(Checked)
				writer.AddAttribute(HtmlTextWriterAttribute.Checked, "checked");
			if(!String.IsNullOrEmpty(ClientSideEvents.CheckedChanged))
				writer.AddAttribute(HtmlTextWriterAttribute.Onclick, "aspxRaise('" + ClientID + "','CheckedChanged',{});");
			AddInputAttributes(writer);
			writer.RenderBeginTag(HtmlTextWriterTag.Input);
			writer.RenderEndTag();
			if(!String.IsNullOrEmpty(Text)) {
				// The label points at the "_I" id set by AddInputAttributes, so clicking the label
				// toggles the box.
				writer.AddAttribute(HtmlTextWriterAttribute.For, ClientID + "_I");
				writer.RenderBeginTag(HtmlTextWriterTag.Label);
				writer.WriteEncodedText(Text);
				writer.RenderEndTag();
			}
		}
	}
	public class ASPxLabel : ASPxWebControl {
		public ASPxLabel() : base(HtmlTextWriterTag.Span) { }
		public string Text { get; set; }
		public bool EncodeHtml { get; set; } = true;
		protected override void RenderContents(HtmlTextWriter writer) {
			// Encoding is on by default; turning it off writes Text as raw markup.
			if(EncodeHtml)
				writer.WriteEncodedText(Text ?? "");
			else
				writer.Write(Text);
		}
	}
	public class ASPxHyperLink : ASPxWebControl {
		public ASPxHyperLink() : base(HtmlTextWriterTag.A) { }
		public string Text { get; set; }
		public string NavigateUrl { get; set; }
		public string Target { get; set; }
		protected override void AddAttributesToRender(HtmlTextWriter writer) {
			base.AddAttributesToRender(writer);
			// A disabled link gets no href. ResolveClientUrl turns app-relative paths such as
			// "~/a.aspx" into paths the browser can use.
			if(!String.IsNullOrEmpty(NavigateUrl) && Enabled)
				writer.AddAttribute(HtmlTextWriterAttribute.Href, ResolveClientUrl(NavigateUrl));
			if(!String.IsNullOrEmpty(Target))
				writer.AddAttribute(HtmlTextWriterAttribute.Target, Target);
		}
		protected override void RenderContents(HtmlTextWriter writer) {
			writer.Write(Text);
		}
	}
	public enum ImageSizeMode { StretchImage, ActualSizeOrFit, FitProportional }
	public class ASPxImage : ASPxWebControl {
		public ASPxImage() : base(HtmlTextWriterTag.Img) { }
		public string ImageUrl { get; set; }
		public string AlternateText { get; set; }
		protected override void AddAttributesToRender(HtmlTextWriter writer) {
			base.AddAttributesToRender(writer);
			writer.AddAttribute(HtmlTextWriterAttribute.Src, ResolveClientUrl(ImageUrl ?? ""));
			writer.AddAttribute(HtmlTextWriterAttribute.Alt, AlternateText ?? "");
		}
	}
	/// <summary>
	/// A button: a submit input whose click raises Click on the server, unless the client-side
	/// Click handler sets e.processOnServer to false.
	/// </summary>
	public class ASPxButton : ASPxWebControl, IPostBackEventHandler {
		static readonly object clickEvent = new object();
		readonly ButtonImageProperties image = new ButtonImageProperties();
		public ASPxButton() : base(HtmlTextWriterTag.Span) {
			AutoPostBack = true;
		}
		public string Text { get; set; }
		public bool AutoPostBack { get; set; }
		public bool CausesValidation { get; set; }
		public ButtonImageProperties Image {
			get { return image; }
		}
		public event EventHandler Click {
			add { Events.AddHandler(clickEvent, value); }
			remove { Events.RemoveHandler(clickEvent, value); }
		}
		protected override string GetClientObjectClassName() {
			return "ASPxClientButton";
		}
		protected virtual void OnClick(EventArgs e) {
			EventHandler handler = (EventHandler)Events[clickEvent];
			if(handler != null)
				handler(this, e);
		}
		/// <summary>
		/// Postbacks are ignored unless both Enabled and ClientEnabled are true, so Click fires
		/// only for an active button.
		/// </summary>
		void IPostBackEventHandler.RaisePostBackEvent(string eventArgument) {
			if(Enabled && ClientEnabled)
				OnClick(EventArgs.Empty);
		}
		protected override void RenderContents(HtmlTextWriter writer) {
			bool enabled = Enabled && ClientEnabled;
			writer.AddAttribute(HtmlTextWriterAttribute.Id, ClientID + "_B");
			writer.AddAttribute(HtmlTextWriterAttribute.Type, "button");
			writer.AddAttribute(HtmlTextWriterAttribute.Name, UniqueID);
			if(!enabled)
				writer.AddAttribute(HtmlTextWriterAttribute.Disabled, "disabled");
			if(!String.IsNullOrEmpty(ToolTip))
				writer.AddAttribute(HtmlTextWriterAttribute.Title, ToolTip);
			string postBack = Page != null ? Page.ClientScript.GetPostBackEventReference(this, "") : "";
			// When aspxBClick returns true and AutoPostBack is on, the page posts back to
			// RaisePostBackEvent. The trailing return false stops the browser's own button action.
			writer.AddAttribute(HtmlTextWriterAttribute.Onclick, "if(aspxBClick('" + ClientID + "')){" + (AutoPostBack ? postBack : "") + "}return false;");
			writer.RenderBeginTag(HtmlTextWriterTag.Button);
			// The image is given the enabled state and the disabled URL so it can pick which
			// picture to show.
			image.Render(writer, enabled, image.UrlDisabled);
			writer.WriteEncodedText(Text ?? "");
			writer.RenderEndTag();
		}
	}
}
