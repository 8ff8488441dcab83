/*
 * Measure and arrange each call CalcLengths, which makes two passes. The first sums absolute
 * lengths and star weights. The second splits the remaining room among the non-absolute items by
 * weight. Splitters and children without a layout item get length zero. Position therefore does
 * not advance past them, and a splitter covers the first 4 px of the following item.
 */
namespace DevExpress.Wpf.Docking.VisualElements {
	using System;
	using System.Windows;
	using System.Windows.Controls;
	/// <summary>
	/// Items panel of a LayoutItemsControl: lays the items of a group in a row or a column, an
	/// absolute Width (Height) taken as is and star lengths sharing the rest in proportion. A
	/// splitter takes no room: it is placed across the border in front of the next item.
	/// </summary>
	public class LayoutItemsPanel : Panel {
		public static readonly DependencyProperty OrientationProperty = DependencyProperty.Register("Orientation", typeof(Orientation), typeof(LayoutItemsPanel),
			new FrameworkPropertyMetadata(Orientation.Horizontal, FrameworkPropertyMetadataOptions.AffectsMeasure | FrameworkPropertyMetadataOptions.AffectsArrange));
		public Orientation Orientation {
			get { return (Orientation)GetValue(OrientationProperty); }
			set { SetValue(OrientationProperty, value); }
		}
		bool IsHorizontal { get { return Orientation == Orientation.Horizontal; } }
		double[] CalcLengths(double total, bool horz) {
			double[] lengths = new double[InternalChildren.Count];
			double fixedLength = 0d, stars = 0d;
			for(int i = 0; i < lengths.Length; i++) {
				BaseLayoutItem item = InternalChildren[i].GetValue(DockPaneContainer.LayoutItemProperty) as BaseLayoutItem;
				if(InternalChildren[i] is Splitter || item == null) continue;
				GridLength length = horz ? item.Width : item.Height;
				// A non-absolute, non-star length (Auto) counts as weight 1.
				if(length.IsAbsolute) fixedLength += lengths[i] = length.Value;
				else stars += length.IsStar ? length.Value : 1d;
			}
			// Example: total 500 with Width 100, 2* and Auto. Fixed is 100, stars is 3 and rest is
			// 400, giving lengths 100, 266.67 and 133.33. With unbounded room, each weight unit
			// gets 200. If fixed exceeds total, rest is 0 and star items collapse.
			double rest = double.IsInfinity(total) ? 200d * stars : Math.Max(0d, total - fixedLength);
			for(int i = 0; i < lengths.Length; i++) {
				BaseLayoutItem item = InternalChildren[i].GetValue(DockPaneContainer.LayoutItemProperty) as BaseLayoutItem;
				if(InternalChildren[i] is Splitter || item == null) continue;
				GridLength length = horz ? item.Width : item.Height;
				// The stars > 0 guard avoids dividing by zero when every item is absolute.
				if(!length.IsAbsolute && stars > 0d)
					lengths[i] = rest * (length.IsStar ? length.Value : 1d) / stars;
			}
			return lengths;
		}
		protected override Size MeasureOverride(Size availableSize) {
			bool horz = IsHorizontal;
			double[] lengths = CalcLengths(horz ? availableSize.Width : availableSize.Height, horz);
			double sum = 0d, cross = 0d;
			for(int i = 0; i < lengths.Length; i++) {
				UIElement child = InternalChildren[i];
				Splitter splitter = child as Splitter;
				if(splitter != null) {
					// A splitter's size and alignment are reset on every measure: 4 px thick along
					// the orientation and stretched across it.
					splitter.Width = horz ? 4d : double.NaN;
					splitter.Height = horz ? double.NaN : 4d;
					splitter.HorizontalAlignment = horz ? HorizontalAlignment.Left : HorizontalAlignment.Stretch;
					splitter.VerticalAlignment = horz ? VerticalAlignment.Stretch : VerticalAlignment.Top;
				}
				// Each child gets its own length along the orientation and the full available size
				// across it. The cross size is the largest desired size across.
				child.Measure(horz ? new Size(lengths[i], availableSize.Height) : new Size(availableSize.Width, lengths[i]));
				sum += lengths[i];
				cross = Math.Max(cross, horz ? child.DesiredSize.Height : child.DesiredSize.Width);
			}
			// Along the orientation the size is the sum of the lengths. Splitters add nothing, and
			// with unbounded room it is fixed plus 200 per weight unit.
			return horz ? new Size(sum, cross) : new Size(cross, sum);
		}
		protected override Size ArrangeOverride(Size finalSize) {
			bool horz = IsHorizontal;
			double[] lengths = CalcLengths(horz ? finalSize.Width : finalSize.Height, horz);
			double position = 0d;
			for(int i = 0; i < lengths.Length; i++) {
				UIElement child = InternalChildren[i];
				if(child is Splitter)
					child.Arrange(horz ? new Rect(position, 0d, 4d, finalSize.Height) : new Rect(0d, position, finalSize.Width, 4d));
				else
					child.Arrange(horz ? new Rect(position, 0d, lengths[i], finalSize.Height) : new Rect(0d, position, finalSize.Width, lengths[i]));
				// The splitter's length is zero, so the next item starts where the splitter was
				// placed.
				position += lengths[i];
			}
			return finalSize;
		}
	}
}
