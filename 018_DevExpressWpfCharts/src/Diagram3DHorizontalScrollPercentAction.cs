/*
 * Drives the diagram's horizontal scroll percent during a 3D animation by interpolating linearly
 * from the animation's initial value to a configured final value. A final value of NaN turns the
 * action off.
 */
using System.Windows;
using System.Windows.Media.Media3D;
using System.ComponentModel;

namespace DevExpress.Wpf.Charts {
    public sealed class Diagram3DHorizontalScrollPercentAction : Diagram3DAnimationAction {
        /// <summary>
        /// NaN is the default and means "not set", so PerformAnimation leaves the scroll untouched.
        /// Values are checked by the animation's shared scroll-percent validator.
        /// </summary>
        public static DependencyProperty FinalHorizontalScrollPercentProperty = DependencyProperty.Register("FinalHorizontalScrollPercent", 
            typeof(double),  typeof(Diagram3DHorizontalScrollPercentAction), new PropertyMetadata(double.NaN),
            Diagram3DAnimation.ValidateScrollPercent);

        [Category("Behavior")]
        public double FinalHorizontalScrollPercent {
            get { return (double)GetValue(FinalHorizontalScrollPercentProperty); }
            set { SetValue(FinalHorizontalScrollPercentProperty, value); }
        }

        /// <summary>
        /// Progress 0 gives the initial percent and 1 gives the final one. For example, initial 0,
        /// final 50 and value 0.4 give 0 + 50 * 0.4 = 20.
        /// </summary>
        protected internal override void PerformAnimation(double value) {
            if (!double.IsNaN(FinalHorizontalScrollPercent)) 
                Diagram.HorizontalScrollPercent = Animation.ActualInitialHorizontalScrollPercent + (FinalHorizontalScrollPercent - Animation.ActualInitialHorizontalScrollPercent) * value;
        }
    }
}
