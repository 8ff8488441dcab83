/*
 * Lays tab headers out end to end in one row or column. Measuring splits the available length
 * among headers in proportion to caption length, with a floor of 28 units each. A header that does
 * not fit at its share is tried again at the floor, and a header that fits neither way is hidden.
 * Arranging then places each child at its desired length and stretches it across the panel's full
 * cross size.
 */
using System;
using System.Windows.Controls;
using System.Windows;

namespace DevExpress.Wpf.Docking.VisualElements {
	public class TabHeadersPanel : Panel {
		public static readonly DependencyProperty OrientationProperty =
			DependencyProperty.Register("Orientation", typeof(Orientation), typeof(TabHeadersPanel), new FrameworkPropertyMetadata(Orientation.Horizontal, FrameworkPropertyMetadataOptions.AffectsMeasure));
		#region Properties
		public Orientation Orientation {
			get { return (Orientation)GetValue(OrientationProperty); }
			set { SetValue(OrientationProperty, value); }
		}
		#endregion
		protected override Size ArrangeOverride(Size finalSize) {
			double position = 0.0;
			bool isHorizontal = Orientation == Orientation.Horizontal;
			foreach(UIElement elem in InternalChildren) {
				double childSize = isHorizontal ? elem.DesiredSize.Width : elem.DesiredSize.Height;
				Rect rect = isHorizontal ?
					new Rect(position, 0.0, childSize, finalSize.Height) :
					new Rect(0.0, position, finalSize.Width, childSize);
				elem.Arrange(rect);
				position += childSize;
			}
			return new Size(finalSize.Width, finalSize.Height);
		}
		protected override Size MeasureOverride(Size availableSize) {
			Object dockContainer = GetValue(DockPaneContainer.DockPaneContainerProperty);
			Object container = GetValue(DockPaneContainer.LayoutItemProperty);
			bool isHorizontal = Orientation == Orientation.Horizontal;
			// An unbounded length leaves nothing to divide, so the panel asks for no space and
			// skips measuring its children.
			if(isHorizontal && Double.IsInfinity(availableSize.Width))
				return new Size(0.0, 0.0);
			if(!isHorizontal && Double.IsInfinity(availableSize.Height))
				return new Size(0.0, 0.0);
			double captionsLength = 0.0;
			// Every caption counts as at least one character, so an empty caption still gets a
			// share and the total is never zero when there are children.
			foreach(TabbedPaneItem panel in Children) {
				captionsLength += GetCaptionLength(panel);
			}
			double accWidth = 0.0;
			double accHeight = 0.0;
			foreach(TabbedPaneItem panel in InternalChildren) {
				double minSize = GetCaptionMinSize(panel);
				// Each header gets its caption's share of the length, but never less than the
				// minimum. For example, captions of 4 and 12 characters in 320 units get 80 and
				// 240.
				double captionSize = Math.Max(minSize, GetCaptionLength(panel) / captionsLength * (isHorizontal ? availableSize.Width : availableSize.Height));
				// res starts false so the first attempt measures. If that attempt fits, the
				// fallback call returns at once.
				bool res = false;
				if(!TryMeasure(panel, captionSize, availableSize, ref accWidth, ref accHeight, ref res))
					TryMeasure(panel, minSize, availableSize, ref accWidth, ref accHeight, ref res);
				CheckVisibility(panel, res);
			}
			// accWidth always receives the largest cross size and accHeight the summed length, so
			// the horizontal case swaps them back into width and height.
			return isHorizontal ? new Size(accHeight, accWidth) : new Size(accWidth, accHeight);
		}
		/// <summary>
		/// Hidden rather than Collapsed, so a rejected header is not drawn but still takes part in
		/// arrangement at its desired size.
		/// </summary>
		private void CheckVisibility(TabbedPaneItem panel, Boolean visible) {
			panel.Visibility = visible ? Visibility.Visible : Visibility.Hidden;
		}
		/// <summary>
		/// Returns at once if an earlier attempt already fit. Otherwise it measures the header with
		/// size as its main-axis constraint and accepts it only if the running length plus its
		/// desired length stays strictly below the available length. For example, with 320
		/// available and 300 already used, a 20-unit header is rejected. On acceptance it grows
		/// length and widens dim to the largest cross size.
		/// </summary>
		private Boolean TryMeasure(TabbedPaneItem panel, Double size, Size availableSpace, ref Double dim, ref Double length, ref Boolean result) {
			if(result) return result;
			bool isHorizontal = Orientation == Orientation.Horizontal;
			double maxDim = isHorizontal ? availableSpace.Width : availableSpace.Height;
			if(isHorizontal)
				panel.Measure(new Size(size, maxDim));
			else
				panel.Measure(new Size(maxDim, size));
			double childSize = isHorizontal ? panel.DesiredSize.Width : panel.DesiredSize.Height;
			result = length + childSize < maxDim;
			if(result) {
				length += childSize;
				dim = Math.Max(dim, isHorizontal ? panel.DesiredSize.Height : panel.DesiredSize.Width);
			}
			return result;
		}
		private String GetCaption(TabbedPaneItem panel) {
			// The caption comes from the attached layout item, and a missing item or caption gives
			// an empty string.
			BaseLayoutItem lItem = panel.GetValue(DockPaneContainer.LayoutItemProperty) as BaseLayoutItem;
			if(lItem != null && !String.IsNullOrEmpty(lItem.Caption)) return lItem.Caption;
			return String.Empty;
		}
		private Double GetCaptionLength(TabbedPaneItem panel) {
			return Math.Max(GetCaption(panel).Length, 1);
		}
		private Double GetCaptionMinSize(TabbedPaneItem panel) {
			return 28.0;
		}
	}
}
