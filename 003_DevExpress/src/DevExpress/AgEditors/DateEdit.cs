/*
 * Edits a date by keeping EditValue and a nullable DateTime dependency property in step. An
 * EditValue change is converted to a date and stored in DateTime. A DateTime change is written
 * back to EditValue unless an EditValue change is already in progress, which keeps the two from
 * feeding each other. The editor also counts as focused while its calendar drop-down is open, and
 * closing the calendar runs the focus-change handler.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using DevExpress.WPFToSLUtils;
using DevExpress.AgEditors.Controls;
namespace DevExpress.AgEditors {
	public class DateEdit : TextEdit {
		public static readonly DependencyProperty DateTimeProperty;
		static DateEdit() {
			DateTimeProperty = DependencyPropertyManager.Register("DateTime", typeof(DateTime?), typeof(DateEdit),
				new FrameworkPropertyMetadata((DateTime?)null, FrameworkPropertyMetadataOptions.AffectsMeasure, OnDateTimePropertyChanged));
		}
		protected static void OnDateTimePropertyChanged(DependencyObject obj, SLDependencyPropertyChangedEventArgs e) {
			((DateEdit)obj).OnDateTimeChanged();
		}
		public DateEdit() {
			this.DefaultStyleKey = typeof(DateEdit);
		}
		public DateTime? DateTime {
			get { return (DateTime?)GetValue(DateTimeProperty); }
			set { SetValue(DateTimeProperty, value); }
		}
		/// <summary>
		/// The cast yields null when the edit core is not this picker type, so every caller checks
		/// for null.
		/// </summary>
		protected DateEditDatePicker DatePicker { get { return EditCore as DateEditDatePicker; } }
		protected virtual void OnMinValueChanged() { }
		protected virtual void OnMaxValueChanged() { }
		protected override void OnEditValueChangedCore() {
			base.OnEditValueChangedCore();
			if(EditValue is System.DateTime)
				DateTime = (System.DateTime)EditValue;
			else
				try {
					// Non-date values are formatted with the current culture and then parsed. For
					// example, "not a date" makes Parse throw, and the catch below sets DateTime
					// to null.
					DateTime = EditValue != null ? (DateTime?)System.DateTime.Parse(string.Format(System.Globalization.CultureInfo.CurrentCulture, "{0}", EditValue)) : (DateTime?)null;
				}
				catch {
					DateTime = default(DateTime?);
				}
		}
		protected virtual void OnDateTimeChanged() {
			// Skipped while EditValue is changing, because that change is what set DateTime.
			if (!IsEditValueChanging)
				EditValue = DateTime;
		}
		protected override bool IsReallyFocused() {
			// Keeps focus while the calendar is open, even though keyboard focus is inside the
			// drop-down.
			return base.IsReallyFocused() || (DatePicker != null && DatePicker.IsDropDownOpen);
		}
		protected override void SubscribeEditEventsCore() {
			base.SubscribeEditEventsCore();
			if (DatePicker != null)
				DatePicker.CalendarClosed += ElementFocusChanged;
		}
		protected override void UnsubscribeEditEventsCore() {
			base.UnsubscribeEditEventsCore();
			if (DatePicker != null)
				DatePicker.CalendarClosed -= ElementFocusChanged;
		}
	}
}
