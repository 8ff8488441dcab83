/*
 * Tab items for dock panes, each of which registers its own type as its default style key, so WPF
 * looks up a theme style for that exact type. The base class also adds a bindable image source.
 */
using System.Windows.Controls;
using System.Windows;
using System.Windows.Media;
using DevExpress.Wpf.Layout.Core;
using System.Windows.Threading;

namespace DevExpress.Wpf.Docking.VisualElements {
	public class TabbedPaneItem : TabItem {
		/// <summary>
		/// No change callback is registered, so setting the value only stores it for styles,
		/// templates or bindings to read.
		/// </summary>
		public static readonly DependencyProperty ImageSourceProperty = DependencyProperty.Register("ImageSource",
			typeof(ImageSource), typeof(TabbedPaneItem), new UIPropertyMetadata((PropertyChangedCallback)null));
		static TabbedPaneItem() {
			FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(TabbedPaneItem), new FrameworkPropertyMetadata(typeof(TabbedPaneItem)));
		}
		public ImageSource ImageSource {
			get { return (ImageSource)GetValue(ImageSourceProperty); }
			set { SetValue(ImageSourceProperty, value); }
		}
	}
	public class DocumentPaneItem : TabbedPaneItem {
		/// <summary>
		/// Without this override the subclass would inherit the TabbedPaneItem key and share its
		/// style.
		/// </summary>
		static DocumentPaneItem() {
			FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(DocumentPaneItem), new FrameworkPropertyMetadata(typeof(DocumentPaneItem)));
		}
	}
}
