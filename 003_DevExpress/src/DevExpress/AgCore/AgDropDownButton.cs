using System;
using System.Windows;
using System.Windows.Controls;

namespace DevExpress.AgCore {
	/// <summary>
	/// A button with a drop-down part. The template shows the drop-down (a Popup) while
	/// IsDropDownOpen is true and toggles it from its button; OnDropDownOpened / OnDropDownClosed
	/// follow each change.
	/// </summary>
	public class AgDropDownButton : ContentControl {
		public static readonly DependencyProperty IsDropDownOpenProperty = DependencyProperty.Register("IsDropDownOpen", typeof(bool), typeof(AgDropDownButton),
			new PropertyMetadata(false, (d, e) => ((AgDropDownButton)d).OnIsDropDownOpenChanged((bool)e.NewValue)));
		public event EventHandler DropDownOpened;
		public event EventHandler DropDownClosed;
		public bool IsDropDownOpen {
			get { return (bool)GetValue(IsDropDownOpenProperty); }
			set { SetValue(IsDropDownOpenProperty, value); }
		}
		void OnIsDropDownOpenChanged(bool isOpen) {
			if(isOpen)
				OnDropDownOpened(EventArgs.Empty);
			else
				OnDropDownClosed(EventArgs.Empty);
		}
		protected virtual void OnDropDownOpened(EventArgs e) {
			if(DropDownOpened != null)
				DropDownOpened(this, e);
		}
		protected virtual void OnDropDownClosed(EventArgs e) {
			if(DropDownClosed != null)
				DropDownClosed(this, e);
		}
	}
}
