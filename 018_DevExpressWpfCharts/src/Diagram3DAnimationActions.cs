/*
 * Defines the actions that a 3D diagram animation applies step by step. Each action receives a
 * progress value and changes the owning diagram.
 */
using DevExpress.Wpf.Charts;
using System.Windows;
using System.ComponentModel;

namespace DevExpress.Wpf.Charts {
	public class Diagram3DAnimationActionCollection : ChartElementCollection<Diagram3DAnimationAction> {
	}
	public abstract class Diagram3DAnimationAction : ChartElement {
		#region Retrieving parent diagram
		/// <summary>
		/// Walks two owner levels up, from the action through its collection to the animation; the
		/// cast fails if that grandparent is not a Diagram3DAnimation.
		/// </summary>
		protected Diagram3DAnimation Animation { get { return (Diagram3DAnimation)((IChartElement)this).Owner.Owner; } }
		protected Diagram3D Diagram { get { return Animation.Diagram; } }
		#endregion
		protected Diagram3DAnimationAction() {
		}
		protected internal abstract void PerformAnimation(double value);
	}
	public sealed class Diagram3DPerspectiveAction : Diagram3DAnimationAction {
		public static DependencyProperty FinalPerspectiveAngleProperty;
		static Diagram3DPerspectiveAction() {
			FinalPerspectiveAngleProperty = DependencyProperty.Register("FinalPerspectiveAngle", typeof(double), typeof(Diagram3DPerspectiveAction),
				new PropertyMetadata(double.NaN), new System.Windows.ValidateValueCallback(Diagram3DAnimation.ValidatePerspectiveAngle));
		}
		[Category("Behavior")]
		public double FinalPerspectiveAngle {
			get { return (double)GetValue(FinalPerspectiveAngleProperty); }
			set { SetValue(FinalPerspectiveAngleProperty, value); }
		}
		protected internal override void PerformAnimation(double value) {
			// NaN, the registered default, leaves the angle unchanged. Otherwise the angle is
			// interpolated linearly: initial 40, final 60 and value 0.5 give 40 + 20 × 0.5 = 50.
			if (!double.IsNaN(FinalPerspectiveAngle))
				Diagram.PerspectiveAngle = Animation.ActualInitialPerspectiveAngle + (FinalPerspectiveAngle - Animation.ActualInitialPerspectiveAngle) * value;
		}
	}
}
