/*
 * Drags a bar to resize the two items beside it in its parent panel. A press records both
 * neighbours, their rendered lengths and the pointer position, then captures the mouse. Each move
 * turns the pointer offset into two clamped absolute lengths on the items and invalidates the
 * panel's measure. Release ends capture and forgets the pair.
 */
namespace DevExpress.Wpf.Docking.VisualElements {
	using System;
	using System.Windows;
	using System.Windows.Controls;
	using System.Windows.Input;
	using System.Windows.Media;
	/// <summary>
	/// A bar between two neighbouring items of a group. Dragging it moves the border between
	/// them: both get absolute lengths that add up to what they had, each kept at or above its
	/// MinSize. An upright bar (stretched vertically) resizes widths, a lying bar heights.
	/// </summary>
	public class BaseSplitterItem : Control {
		/// <summary>
		/// These fields are snapshots taken at the press. Every move measures from them rather than
		/// from the last move, so clamping never builds up drift.
		/// </summary>
		Point startPoint;
		BaseLayoutItem prevItem, nextItem;
		double prevStart, nextStart;
		protected bool IsHorizontalResizing { get { return VerticalAlignment == VerticalAlignment.Stretch; } }
		protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e) {
			base.OnMouseLeftButtonDown(e);
			Panel panel = VisualTreeHelper.GetParent(this) as Panel;
			if(panel == null) return;
			// The neighbours are the children just before and after the bar in the panel's child
			// order. A bar at the first or last index finds no pair, so it never captures.
			int index = panel.Children.IndexOf(this);
			FrameworkElement prev = index > 0 ? panel.Children[index - 1] as FrameworkElement : null;
			FrameworkElement next = index + 1 < panel.Children.Count ? panel.Children[index + 1] as FrameworkElement : null;
			if(prev == null || next == null) return;
			prevItem = prev.GetValue(DockPaneContainer.LayoutItemProperty) as BaseLayoutItem;
			nextItem = next.GetValue(DockPaneContainer.LayoutItemProperty) as BaseLayoutItem;
			if(prevItem == null || nextItem == null) return;
			// The start lengths come from rendered sizes, so a star-sized item becomes absolute on
			// the first move.
			prevStart = IsHorizontalResizing ? prev.ActualWidth : prev.ActualHeight;
			nextStart = IsHorizontalResizing ? next.ActualWidth : next.ActualHeight;
			startPoint = e.GetPosition(panel);
			Cursor = IsHorizontalResizing ? Cursors.SizeWE : Cursors.SizeNS;
			// Capture keeps move and up events coming to the bar after the pointer leaves it.
			// OnMouseMove does nothing without capture.
			CaptureMouse();
			e.Handled = true;
		}
		protected override void OnMouseMove(MouseEventArgs e) {
			base.OnMouseMove(e);
			if(!IsMouseCaptured || prevItem == null) return;
			Panel panel = VisualTreeHelper.GetParent(this) as Panel;
			if(panel == null) return;
			Point pt = e.GetPosition(panel);
			double delta = IsHorizontalResizing ? pt.X - startPoint.X : pt.Y - startPoint.Y;
			double prevMin = IsHorizontalResizing ? prevItem.MinSize.Width : prevItem.MinSize.Height;
			double nextMin = IsHorizontalResizing ? nextItem.MinSize.Width : nextItem.MinSize.Height;
			// Example: prevStart 300, nextStart 200, both MinSize 50. The clamps allow a delta
			// from -250 to 150, so a drag of +180 gives 450 and 50, still summing to 500.
			delta = Math.Max(delta, prevMin - prevStart);
			delta = Math.Min(delta, nextStart - nextMin);
			SetLength(prevItem, prevStart + delta);
			SetLength(nextItem, nextStart - delta);
			// LayoutItemsPanel reads the items' Width or Height in CalcLengths, so a fresh measure
			// shows the new lengths.
			panel.InvalidateMeasure();
			e.Handled = true;
		}
		protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e) {
			base.OnMouseLeftButtonUp(e);
			if(IsMouseCaptured) {
				ReleaseMouseCapture();
				ClearValue(CursorProperty);
				e.Handled = true;
			}
			// The pair is cleared even without capture, so a stray move after release does
			// nothing.
			prevItem = nextItem = null;
		}
		void SetLength(BaseLayoutItem item, double length) {
			// GridLength does not accept a negative value. When both minimums cannot be met, the
			// result is cut to zero.
			GridLength value = new GridLength(Math.Max(0d, length));
			if(IsHorizontalResizing) item.Width = value;
			else item.Height = value;
		}
	}
}
