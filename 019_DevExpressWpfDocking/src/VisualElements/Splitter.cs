/*
 * A thin splitter bar that registers itself as the LeftSplitter attached value on the layout item
 * it is built for; a RightSplitter attached property is also defined. The bar is 4 units wide,
 * transparent, placed above siblings with z-index 1, and shifted by half its thickness, so it
 * straddles the edge it sits on.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using DevExpress.Wpf.Layout.Core;
namespace DevExpress.Wpf.Docking.VisualElements {
	public class Splitter : BaseSplitterItem {
		#region static
		public static readonly DependencyProperty LeftSplitterProperty;
		public static readonly DependencyProperty RightSplitterProperty;
		static Splitter() {
			LeftSplitterProperty = DependencyProperty.RegisterAttached("LeftSplitter", typeof(Splitter), typeof(Splitter),
				new UIPropertyMetadata(null));
			RightSplitterProperty = DependencyProperty.RegisterAttached("RightSplitter", typeof(Splitter), typeof(Splitter),
				new UIPropertyMetadata(null));
			DefaultStyleKeyProperty.OverrideMetadata(typeof(Splitter), new FrameworkPropertyMetadata(typeof(Splitter)));
		}
		public Splitter(BaseLayoutItem item) {
			// The item can later find this splitter through GetLeftSplitter.
			SetLeftSplitter(item, this);
			Background = Brushes.Transparent; 
			Width = 4d;
			HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
			// A shift of -2 is half of the 4-unit width, which centers the bar over the item's
			// left edge.
			RenderTransform = new TranslateTransform(-2d, 0d);
			Panel.SetZIndex(this, 1);
		}
		protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e) {
			base.OnPropertyChanged(e);
			if (e.Property == FrameworkElement.VerticalAlignmentProperty) {
				// A Stretch vertical alignment keeps the horizontal 2-unit shift. Any other
				// vertical alignment shifts the bar up by 2 instead.
				RenderTransform = (VerticalAlignment)e.NewValue == VerticalAlignment.Stretch ?
					new TranslateTransform(-2d, 0d) :
					new TranslateTransform(0d, -2d);
			}
		}
		public static Splitter GetLeftSplitter(DependencyObject obj) {
			return (Splitter)obj.GetValue(LeftSplitterProperty);
		}
		public static void SetLeftSplitter(DependencyObject obj, Splitter value) {
			obj.SetValue(LeftSplitterProperty, value);
		}
		public static Splitter GetRightSplitter(DependencyObject obj) {
			return (Splitter)obj.GetValue(RightSplitterProperty);
		}
		public static void SetRightSplitter(DependencyObject obj, Splitter value) {
			obj.SetValue(RightSplitterProperty, value);
		}
		#endregion
	}
}
