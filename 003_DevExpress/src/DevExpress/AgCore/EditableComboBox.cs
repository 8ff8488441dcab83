using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace DevExpress.AgCore {
	/// <summary>
	/// A combo box whose text can be typed (a font size list). Value is the number shown: setting it
	/// shows it as text; picking an item or typing a number and pressing Enter (or leaving the box)
	/// sets it.
	/// </summary>
	public class EditableComboBox : ComboBox {
		public static readonly DependencyProperty ValueProperty = DependencyProperty.Register("Value", typeof(double), typeof(EditableComboBox),
			new PropertyMetadata(0d, (d, e) => ((EditableComboBox)d).OnValueChanged()));
		public EditableComboBox() {
			IsEditable = true;
		}
		public double Value {
			get { return (double)GetValue(ValueProperty); }
			set { SetValue(ValueProperty, value); }
		}
		protected virtual void OnValueChanged() {
			Text = Value.ToString(CultureInfo.CurrentCulture);
		}
		protected override void OnSelectionChanged(SelectionChangedEventArgs e) {
			if(SelectedItem != null)
				ApplyText(SelectedItem is ContentControl ? Convert.ToString(((ContentControl)SelectedItem).Content) : SelectedItem.ToString());
			base.OnSelectionChanged(e);
		}
		protected override void OnKeyDown(KeyEventArgs e) {
			if(e.Key == Key.Enter)
				ApplyText(Text);
			base.OnKeyDown(e);
		}
		protected override void OnLostFocus(RoutedEventArgs e) {
			base.OnLostFocus(e);
			ApplyText(Text);
		}
		void ApplyText(string text) {
			double value;
			if(double.TryParse(text, NumberStyles.Float, CultureInfo.CurrentCulture, out value) && value > 0)
				Value = value;
			else
				OnValueChanged();
		}
	}
}
