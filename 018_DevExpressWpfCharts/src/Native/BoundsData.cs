/*
 * Pairs a rectangle, spanned by two corners, with a TransformGroup that callers append to. Bounds
 * returns that rectangle after every appended transform. ClearTransform swaps in a new empty group
 * rather than emptying the old one.
 */
using System.Windows;
using System.Windows.Media;

namespace DevExpress.Wpf.Charts.Native {
	public class BoundsData {
		Rect bounds;
		public Transform Transform { get { return transform; } }
		public Rect Bounds { get { return transform.TransformBounds(bounds); } }
		TransformGroup transform = new TransformGroup();
		public BoundsData(Point p1, Point p2) {
			bounds = new Rect(p1, p2);
		}
		public void AddTransform(Transform transform) {
			this.transform.Children.Add(transform);
		}
		public void ClearTransform() {
			transform = new TransformGroup();
		}
	}
}
