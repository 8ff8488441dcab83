/*
 * A text editor control built on BaseEdit that keeps four values in step: the Text property, the
 * inherited EditValue, the read-only DisplayText, and the text of the inner SLTextBox found
 * through EditCore. Typing raises the box's TextChanged, which writes Text. SyncEditValueWithValue
 * and SyncValueWithEditValue copy between Text and EditValue, recompute DisplayText and push Text
 * back into the box. DisplayText is built in GetDisplayText: Settings formats the value first,
 * then a handled CustomDisplayText event or a DisplayTextConverter can replace that text. The
 * text-box style methods forward to the inner box and return -1 or null when there is none.
 */
using System;
using System.Text;
using System.Globalization;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using System.Windows.Data;
using DevExpress.AgEditors.Helpers;
using DevExpress.AgEditors.Settings;
using DevExpress.AgEditors.Controls;
using DevExpress.WPFToSLUtils;

namespace DevExpress.AgEditors {
	public class TextEdit : BaseEdit {
		/// <summary>
		/// Write key for ActualTextAlignment; outside code can only read the value, and it is set
		/// through the protected setter.
		/// </summary>
		public static readonly DependencyPropertyKey ActualTextAlignmentPropertyKey;
		public static readonly DependencyProperty ActualTextAlignmentProperty;
		public static readonly DependencyProperty TextProperty;
		protected static readonly DependencyPropertyKey DisplayTextPropertyKey;
		public static readonly DependencyProperty DisplayTextProperty;
		public static readonly DependencyProperty EditNonEditableTemplateProperty;
		public static readonly SLRoutedEvent CustomDisplayTextEvent;
		public static readonly DependencyProperty DisplayFormatStringProperty;
		public static readonly DependencyProperty DisplayTextConverterProperty;
		public static readonly DependencyProperty AcceptsReturnProperty;
		public static readonly DependencyProperty TextWrappingProperty;
		public static readonly DependencyProperty TextAlignmentProperty;
		public TextAlignment ActualTextAlignment {
			get { return (TextAlignment)GetValue(ActualTextAlignmentProperty); }
			protected set { this.SetValue(ActualTextAlignmentPropertyKey, value); }
		}
		/// <summary>
		/// Changes to the listed properties refresh the data context of the presented content. A
		/// TextAlignment change instead recomputes ActualTextAlignment.
		/// </summary>
		protected override void OnPropertyChanged(SLDependencyPropertyChangedEventArgs e) {
			base.OnPropertyChanged(e);
			if(e.Property == AcceptsReturnProperty || e.Property == ActualTextAlignmentProperty || e.Property == DisplayTextProperty
				|| e.Property == IsReadOnlyProperty || e.Property == TextWrappingProperty)
			{
					UpdateContentCoreDataContext();
			}
			if (e.Property == TextAlignmentProperty)
				UpdateActualHorizontalContentAlignment();
		}
#pragma warning disable 612
		/// <summary>
		/// GotFocus and LostFocus both go to ElementFocusChanged; the unsubscribe override below
		/// must remove exactly the same pair so handlers are not left attached twice.
		/// </summary>
		protected override void SLSubscribeEditEventsCore() {
            base.SLSubscribeEditEventsCore();
			EditCore.GotFocus += ElementFocusChanged;
			EditCore.LostFocus += ElementFocusChanged;
		}
		protected override void SLUnsubscribeEditEventsCore() {
            base.SLUnsubscribeEditEventsCore();
			EditCore.GotFocus -= ElementFocusChanged;
			EditCore.LostFocus -= ElementFocusChanged;
		}
#pragma warning restore 612
		/// <summary>
		/// A standalone editor, or an in-place owner set to Default, uses its own TextAlignment.
		/// Otherwise the owner's alignment wins: Center maps to Center, Right to Right, and any
		/// other value to Left. For example, an owner set to Right with TextAlignment Center gives
		/// Right.
		/// </summary>
		protected override void UpdateActualHorizontalContentAlignment() {
			base.UpdateActualHorizontalContentAlignment();
			if(InplaceOwner == null || InplaceOwner.HorizontalContentAlignment == InplaceEditHorizontalContentAlignment.Default)
				ActualTextAlignment = TextAlignment;
			else
				switch (InplaceOwner.HorizontalContentAlignment) {
					case InplaceEditHorizontalContentAlignment.Center:
						ActualTextAlignment = TextAlignment.Center;
						break;
					case InplaceEditHorizontalContentAlignment.Right:
						ActualTextAlignment = TextAlignment.Right;
						break;
					default:
						ActualTextAlignment = TextAlignment.Left;
						break;
				}
		}
		static TextEdit() {
            // Each read-only key is registered before its public DependencyProperty is read from
            // it, so the key must come first.
            ActualTextAlignmentPropertyKey = DependencyPropertyManager.RegisterReadOnly("ActualTextAlignment", typeof(TextAlignment), typeof(TextEdit),
					new SLPropertyMetadata());
			ActualTextAlignmentProperty = ActualTextAlignmentPropertyKey.DependencyProperty;
            EditNonEditableTemplateProperty = DependencyPropertyManager.Register("EditNonEditableTemplate", typeof(ControlTemplate), typeof(TextEdit),
					new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsMeasure, OnEditNonEditableTemplateChanged));
            // Text defaults to an empty string, not null, and its changes go through the
            // OnValueChanged callback.
            TextProperty = DependencyPropertyManager.Register("Text", typeof(string), typeof(TextEdit),
				new FrameworkPropertyMetadata(string.Empty, FrameworkPropertyMetadataOptions.None, new SLPropertyChangedCallback(OnValueChanged)));
            AcceptsReturnProperty = DependencyPropertyExtensions.AddOwner(TextBox.AcceptsReturnProperty, typeof(TextEdit), new FrameworkPropertyMetadata(OnAcceptsReturnChanged));
            TextWrappingProperty = DependencyPropertyExtensions.AddOwner(TextBlock.TextWrappingProperty, typeof(TextEdit), new FrameworkPropertyMetadata(OnTextWrappingChanged));
            // TextAlignment gets no metadata here; its changes are handled in OnPropertyChanged.
            TextAlignmentProperty = DependencyPropertyExtensions.AddOwner(TextBlock.TextAlignmentProperty, typeof(TextEdit));
            DisplayTextPropertyKey = DependencyPropertyManager.RegisterReadOnly("DisplayText", typeof(string), typeof(TextEdit),
				new FrameworkPropertyMetadata(string.Empty, FrameworkPropertyMetadataOptions.None, OnDisplayTextChanged));
			DisplayTextProperty = DisplayTextPropertyKey.DependencyProperty;
            // Values pass through OnCoerceFormatString before being stored, so blank strings are
            // stored as null.
            DisplayFormatStringProperty = DependencyPropertyManager.Register("DisplayFormatString", typeof(string), typeof(TextEdit),
				new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.None, OnDisplayFormatStringChanged, OnCoerceFormatString));
			DisplayTextConverterProperty = DependencyPropertyManager.Register("DisplayTextConverter", typeof(IValueConverter), typeof(TextEdit),
				new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.None, OnDisplayTextConverterChanged));
			// Direct routing raises the event only on this control, not on its ancestors.
			CustomDisplayTextEvent = EventManager.RegisterRoutedEvent("CustomDisplayText", RoutingStrategy.Direct, typeof(CustomDisplayTextEventHandler), typeof(TextEdit));
		}
		protected static void OnEditNonEditableTemplateChanged(DependencyObject obj, SLDependencyPropertyChangedEventArgs e) {
			((TextEdit)obj).OnEditNonEditableTemplateChanged((ControlTemplate)e.NewValue);
		}
		protected virtual void OnEditNonEditableTemplateChanged(ControlTemplate template) {
		}
		protected static void OnAcceptsReturnChanged(DependencyObject obj, SLDependencyPropertyChangedEventArgs e) {
			((TextEdit)obj).OnAcceptsReturnChanged();
		}
		protected static void OnTextWrappingChanged(DependencyObject obj, SLDependencyPropertyChangedEventArgs e) {
			((TextEdit)obj).OnTextWrappingChanged();
		}
		protected static void OnDisplayFormatStringChanged(DependencyObject obj, SLDependencyPropertyChangedEventArgs e) {
			((TextEdit)obj).OnDisplayFormatStringChanged();
		}
		protected static void OnDisplayTextChanged(DependencyObject obj, SLDependencyPropertyChangedEventArgs e) {
			((TextEdit)obj).OnDisplayTextChanged();
		}
		protected static object OnCoerceFormatString(DependencyObject obj, object baseValue) {
			return ((TextEdit)obj).OnCoerceFormatString(baseValue);
		}
		protected static void OnDisplayTextConverterChanged(DependencyObject obj, SLDependencyPropertyChangedEventArgs e) {
			((TextEdit)obj).OnDisplayTextConverterChanged();
		}
		public TextEdit() {
			DefaultStyleKey = typeof(TextEdit);
		}
		/// <summary>
		/// The cast assumes base.Settings is a TextEditSettings. Any other non-null type makes this
		/// getter throw InvalidCastException.
		/// </summary>
		protected internal new TextEditSettings Settings {
			get { return (TextEditSettings)base.Settings; }
		}
		public string DisplayText {
			get { return (string)GetValue(DisplayTextProperty); }
		}
		public IValueConverter DisplayTextConverter {
			get { return (IValueConverter)GetValue(DisplayTextConverterProperty); }
			set { SetValue(DisplayTextConverterProperty, value); }
		}
		/// <summary>
		/// The only writer of the read-only DisplayText; derived editors can override it to change
		/// how display text is stored.
		/// </summary>
		protected internal virtual void SetDisplayText(string value) {
			this.SetValue(DisplayTextPropertyKey, value);
		}
		/// <summary>
		/// EditCore as SLTextBox is null when the template part is missing or of another type,
		/// which is why every forwarding member below checks it.
		/// </summary>
		protected internal SLTextBox EditBox {
			get { return EditCore as SLTextBox; }
		}
		public string DisplayFormatString {
			get { return (string)GetValue(DisplayFormatStringProperty); }
			set { SetValue(DisplayFormatStringProperty, value); }
		}
		/// <summary>
		/// Runs after the base sync so the box shows the current Text.
		/// </summary>
		protected override void SyncEditCoreProperties() {
			base.SyncEditCoreProperties();
			SyncEditBoxText();
		}
		protected override void UnsubscribeEditEventsCore() {
			base.UnsubscribeEditEventsCore();
			if(EditBox != null)
				EditBox.TextChanged -= OnEditBoxTextChanged;
		}
		/// <summary>
		/// Must stay paired with UnsubscribeEditEventsCore so OnEditBoxTextChanged is never
		/// attached twice.
		/// </summary>
		protected override void SubscribeEditEventsCore() {
			base.SubscribeEditEventsCore();
			if(EditBox != null)
				EditBox.TextChanged += OnEditBoxTextChanged;
		}
#pragma warning disable 612
		/// <summary>
		/// Copies what the user typed into Text. Setting Text triggers its change callback, and
		/// later syncs write the same string back into the box.
		/// </summary>
		protected virtual void OnEditBoxTextChanged(object sender, TextChangedEventArgs e) {
#pragma warning restore 612
			Text = EditBox.Text;
		}
		public ControlTemplate EditNonEditableTemplate {
			get { return (ControlTemplate)GetValue(EditNonEditableTemplateProperty); }
			set { SetValue(EditNonEditableTemplateProperty, value); }
		}
		public string Text {
			get { return (string)GetValue(TextProperty); }
			set { SetValue(TextProperty, value); }
		}
		public TextWrapping TextWrapping {
			get { return (TextWrapping)GetValue(TextWrappingProperty); }
			set { SetValue(TextWrappingProperty, value); }
		}
		public TextAlignment TextAlignment {
			get { return (TextAlignment)GetValue(TextAlignmentProperty); }
			set { SetValue(TextAlignmentProperty, value); }
		}
		public bool AcceptsReturn {
			get { return (bool)GetValue(AcceptsReturnProperty); }
			set { SetValue(AcceptsReturnProperty, value); }
		}
		/// <summary>
		/// -1 marks that no inner text box exists.
		/// </summary>
		public int LineCount {
			get {
				if (EditBox != null)
					return EditBox.LineCount;
				return -1;
			}
		}
		/// <summary>
		/// The getter returns null without a box, and the setter then does nothing.
		/// </summary>
		public string SelectedText {
			get {
				if (EditBox != null)
					return EditBox.SelectedText;
				return null;
			}
			set {
				if (EditBox != null)
					EditBox.SelectedText = value;
			}
		}
		public void Clear() {
			if (EditBox != null)
				EditBox.Clear();
		}
		/// <summary>
		/// This and the following query methods return -1, or null for GetLineText, as a sentinel
		/// when no inner box exists.
		/// </summary>
		public int GetCharacterIndexFromLineIndex(int lineIndex) {
			if (EditBox != null)
				return EditBox.GetCharacterIndexFromLineIndex(lineIndex);
			return -1;
		}
		public int GetCharacterIndexFromPoint(Point point, bool snapToText) {
			if (EditBox != null)
				return EditBox.GetCharacterIndexFromPoint(point, snapToText);
			return -1;
		}
		public int GetFirstVisibleLineIndex() {
			if (EditBox != null)
				return EditBox.GetFirstVisibleLineIndex();
			return -1;
		}
		public int GetLastVisibleLineIndex() {
			if (EditBox != null)
				return EditBox.GetLastVisibleLineIndex();
			return -1;
		}
		public int GetLineIndexFromCharacterIndex(int charIndex) {
			if (EditBox != null)
				return EditBox.GetLineIndexFromCharacterIndex(charIndex);
			return -1;
		}
		public int GetLineLength(int lineIndex) {
			if (EditBox != null)
				return EditBox.GetLineLength(lineIndex);
			return -1;
		}
		public string GetLineText(int lineIndex) {
			if (EditBox != null)
				return EditBox.GetLineText(lineIndex);
			return null;
		}
		public void Select(int start, int length) {
			if (EditBox != null)
				EditBox.Select(start, length);
		}
		public event CustomDisplayTextEventHandler CustomDisplayText {
			add { AddHandler(CustomDisplayTextEvent, value); }
			remove { RemoveHandler(CustomDisplayTextEvent, value); }
		}
		/// <summary>
		/// EditValue drives Text here: a null value gives an empty string, and 42 gives "42".
		/// DisplayText is computed from EditValue, not from Text, before the box is updated.
		/// </summary>
		protected override void SyncValueWithEditValue() {
			if (EditValue != null)
				Text = EditValue.ToString();
			else
				Text = string.Empty;
			SetDisplayText(GetDisplayText(EditValue, true));
			SyncEditBoxText();
		}
		protected override void SyncEditValueWithValue() {
			// After this EditValue always holds a string, whatever type it held before.
			EditValue = Text;
			SetDisplayText(GetDisplayText(EditValue, true));
			SyncEditBoxText();
		}
		/// <summary>
		/// The args come pre-filled with the default display text, so a handler can read it,
		/// replace DisplayText and set Handled.
		/// </summary>
		protected virtual CustomDisplayTextEventArgs RaiseCustomDisplayText(object editValue, string displayText) {
			CustomDisplayTextEventArgs e = new CustomDisplayTextEventArgs(CustomDisplayTextEvent);
			e.EditValue = editValue;
			e.DisplayText = displayText;
			RaiseEvent(e);
			return e;
		}
		/// <summary>
		/// Null means no handler set Handled. A handler that changes DisplayText without setting
		/// Handled has no effect.
		/// </summary>
		protected virtual string GetCustomDisplayText(object editValue, string displayText) {
			CustomDisplayTextEventArgs e = RaiseCustomDisplayText(editValue, displayText);
			if (!e.Handled)
				return null;
			return e.DisplayText;
		}
		/// <summary>
		/// The Settings text is always computed first and passed to the event. Precedence is a
		/// handled event, then the converter, then the Settings text. Example: Settings gives
		/// "1.50", no handler sets Handled, and the converter returns "one and a half", so the
		/// result is "one and a half".
		/// </summary>
		protected virtual string GetDisplayText(object editValue, bool applyFormatting) {
			string text = Settings.GetDisplayText(editValue, applyFormatting);
			string customText = GetCustomDisplayText(editValue, text);
			if (customText != null)
				return customText;
			customText = GetDisplayTextConverterText(editValue);
			if (customText != null)
				return customText;
			return text;
		}
		protected virtual string GetDisplayTextConverterText(object editValue) {
			if (DisplayTextConverter == null)
				return null;
			// The converter gets the raw edit value, not the formatted text. A non-string result
			// becomes null through the as cast, so GetDisplayText falls back to the Settings text.
			return DisplayTextConverter.Convert(editValue, typeof(string), null, CultureInfo.CurrentCulture) as string;
		}
		protected virtual void OnTextChanged() {
			OnValueChanged();
		}
		/// <summary>
		/// Recomputes DisplayText from the current EditValue without touching Text or the box.
		/// </summary>
		protected virtual void ForceChangeDisplayText() {
			this.SetDisplayText(GetDisplayText(EditValue, true));
		}
		protected virtual void OnDisplayFormatStringChanged() {
			// The format must reach Settings before recomputing, or the display text would still
			// use the old format.
			Settings.DisplayFormat = DisplayFormatString;
			ForceChangeDisplayText();
		}
		protected virtual object OnCoerceFormatString(object baseValue) {
			string formatString = (string)baseValue;
			// Null, empty and whitespace-only strings all become null. For example, "  " is stored
			// as null, so Settings receives null rather than a blank format.
			if (formatString == null || formatString.Trim() == string.Empty)
				return null;
			return formatString;
		}
		protected virtual void OnDisplayTextChanged() {
		}
		protected virtual void OnDisplayTextConverterChanged() {
			ForceChangeDisplayText();
		}
		protected virtual void OnAcceptsReturnChanged() {
		}
		protected virtual void OnTextWrappingChanged() {
		}
		/// <summary>
		/// Selects in the inner box as well, and only when one exists.
		/// </summary>
		public override void SelectAll() {
			base.SelectAll();
			if (EditBox != null)
				EditBox.SelectAll();
		}
		/// <summary>
		/// With an inner box, a key is claimed only when TextBoxHelper and the base class both want
		/// it. Without a box, the base decides alone.
		/// </summary>
		protected internal override bool NeedsKey(Key key, ModifierKeys modifiers) {
			if (EditBox == null)
				return base.NeedsKey(key, modifiers);
			return TextBoxHelper.NeedKey(EditBox, key) && base.NeedsKey(key, modifiers);
		}
		/// <summary>
		/// Pushes Text into the box. Callers run this last, after Text and DisplayText are already
		/// up to date.
		/// </summary>
		private void SyncEditBoxText() {
			if (EditBox != null)
				EditBox.Text = Text;
		}
	}
}
