/*
 * Gives a date picker its own default style and, each time its template is applied, hooks key-down
 * and key-up handlers onto the template part named "TextBox". Key-down is attached before the base
 * template logic runs and key-up after it. Both handlers have empty bodies.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
namespace DevExpress.AgEditors.Controls {
	public class DateEditDatePicker : DatePicker {
		public DateEditDatePicker() {
			// Points theme lookup at a style keyed to this type rather than to the base
			// DatePicker.
			this.DefaultStyleKey = typeof(DateEditDatePicker);
		}
		public override void OnApplyTemplate() {
			FrameworkElement textBoxElement = (FrameworkElement)GetTemplateChild("TextBox");
			if(textBoxElement != null) {
				// Removing before adding keeps exactly one subscription when the template is
				// applied more than once.
				textBoxElement.KeyDown -= new System.Windows.Input.KeyEventHandler(OnTextBoxKeyDown);
				textBoxElement.KeyDown += new System.Windows.Input.KeyEventHandler(OnTextBoxKeyDown);
			}
			base.OnApplyTemplate();
			if(textBoxElement != null) {
				textBoxElement.KeyUp -= new System.Windows.Input.KeyEventHandler(OnTextBoxKeyUp);
				textBoxElement.KeyUp += new System.Windows.Input.KeyEventHandler(OnTextBoxKeyUp);
			}
		}
		void OnTextBoxKeyDown(object sender, System.Windows.Input.KeyEventArgs e) { }
		void OnTextBoxKeyUp(object sender, System.Windows.Input.KeyEventArgs e) { }
	}
}
