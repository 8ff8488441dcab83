using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace DevExpress.AgCore {
	/// <summary>
	/// The window's frame (themes/generic.xaml): a title bar showing Title that drags the window, a
	/// close button that hides it and, when IsSizable, a size grip. The auto-hide windows (drag
	/// shapes, pick lists) keep the plain look.
	/// </summary>
	public partial class AgWindow {
		public static readonly DependencyProperty TitleProperty = DependencyProperty.Register("Title", typeof(string), typeof(AgWindow), null);
		static AgWindow() {
			DefaultStyleKeyProperty.OverrideMetadata(typeof(AgWindow), CreateFrameworkMetadata(typeof(AgWindow)));
			DefaultStyleKeyProperty.OverrideMetadata(typeof(AgAutoHideWindow), CreateFrameworkMetadata(typeof(ContentControl)));
		}
		/// <summary>
		/// Of the metadata type the property has on the base class (WPF's FrameworkPropertyMetadata,
		/// which this assembly's Silverlight shim of that name hides): an override must be of it.
		/// </summary>
		static PropertyMetadata CreateFrameworkMetadata(object defaultValue) {
			return (PropertyMetadata)Activator.CreateInstance(DefaultStyleKeyProperty.GetMetadata(typeof(ContentControl)).GetType(), defaultValue);
		}
		bool isSizable = true;
		public string Title {
			get { return (string)GetValue(TitleProperty); }
			set { SetValue(TitleProperty, value); }
		}
		public bool IsSizable {
			get { return isSizable; }
			set { isSizable = value; }
		}
		public override void OnApplyTemplate() {
			base.OnApplyTemplate();
			Button closeButton = GetTemplateChild("PART_CloseButton") as Button;
			if(closeButton != null)
				closeButton.Click += (s, e) => Hide();
			Thumb title = GetTemplateChild("PART_Title") as Thumb;
			if(title != null)
				title.DragDelta += (s, e) => {
					Left += e.HorizontalChange;
					Top += e.VerticalChange;
				};
			Thumb sizeGrip = GetTemplateChild("PART_SizeGrip") as Thumb;
			if(sizeGrip != null) {
				sizeGrip.Visibility = IsSizable ? Visibility.Visible : Visibility.Collapsed;
				sizeGrip.DragDelta += (s, e) => {
					Width = Math.Min(MaxWidth, Math.Max(MinWidth, ActualWidth + e.HorizontalChange));
					Height = Math.Min(MaxHeight, Math.Max(MinHeight, ActualHeight + e.VerticalChange));
				};
			}
		}
	}
}
