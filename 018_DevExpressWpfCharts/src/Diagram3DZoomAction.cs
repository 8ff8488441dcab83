/*
 * Interpolates the diagram's zoom percent from the animation's initial zoom toward a final zoom. A
 * NaN final value does nothing.
 */
using System.Windows;
using System.Windows.Media.Media3D;
using System.ComponentModel;

namespace DevExpress.Wpf.Charts {
    public sealed class Diagram3DZoomAction : Diagram3DAnimationAction {
        /// <summary>
        /// NaN by default, meaning no zoom change. Other values must pass the zoom validator.
        /// </summary>
        public static DependencyProperty FinalZoomPercentProperty = DependencyProperty.Register("FinalZoomPercent", typeof(double),
            typeof(Diagram3DZoomAction), new PropertyMetadata(double.NaN), Diagram3DAnimation.ValidateZoomPercent);

        [Category("Behavior")]
        public double FinalZoomPercent {
            get { return (double)GetValue(FinalZoomPercentProperty); }
            set { SetValue(FinalZoomPercentProperty, value); }
        }

        /// <summary>
        /// For example, initial 100, final 300 and value 0.25 give 100 + 200 * 0.25 = 150.
        /// </summary>
        protected internal override void PerformAnimation(double value) {
            if (!double.IsNaN(FinalZoomPercent)) 
                Diagram.ZoomPercent = Animation.ActialInitialZoomPercent + (FinalZoomPercent - Animation.ActialInitialZoomPercent) * value;
        }
    }
}
