/*
 * Maps between a domain's own y-up coordinates and the y-down screen space of its viewport.
 * Calculate rebuilds both transforms.
 */
using System.Windows;
using DevExpress.Charts.Native;
using System.Windows.Media;

namespace DevExpress.Wpf.Charts.Native {
	public abstract class Diagram2DDomain : DiagramDomain {
		public Diagram2DDomain(Diagram2D diagram, Rect viewPort)
			: base(diagram, viewPort) {
		}
		Transform forwardTransform;
		Transform backwardTransform;
		public Transform ForwardTransform { get { return forwardTransform; } }
		public Transform BackwardTransform { get { return backwardTransform; } }
		/// <summary>
		/// Flips y, shifts by the height, then offsets to the viewport origin: with Left 10, Top 20
		/// and Height 100, point (5, 30) becomes (5, -30), then (5, 70), then (15, 90).
		/// </summary>
		void CalculateForwardTransform() {
			TransformGroup group = new TransformGroup();
			group.Children.Add(new ScaleTransform(1.0, -1.0));
			group.Children.Add(new TranslateTransform(0.0, Viewport.Height));
			group.Children.Add(new TranslateTransform(Viewport.Left, Viewport.Top));
			this.forwardTransform = group;
		}
		void CalculateBackwardTransform() {
			// Undoes the forward steps in reverse order, taking (15, 90) back to (5, 30).
			TransformGroup group = new TransformGroup();
			group.Children.Add(new TranslateTransform(-Viewport.Left, -Viewport.Top));
			group.Children.Add(new TranslateTransform(0.0, -Viewport.Height));
			group.Children.Add(new ScaleTransform(1.0, -1.0));
			this.backwardTransform = group;
		}
		protected override void Calculate() {
			CalculateForwardTransform();
			CalculateBackwardTransform();
		}
	}
}
