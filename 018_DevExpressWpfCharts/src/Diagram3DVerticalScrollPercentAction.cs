/*
 * Drives the diagram's vertical scroll percent during a 3D animation by interpolating linearly
 * from the animation's initial value to a configured final value. A final value of NaN leaves the
 * scroll alone.
 */
using System.Windows;
using System.Windows.Media.Media3D;
using System.ComponentModel;

namespace DevExpress.Wpf.Charts {
    public sealed class Diagram3DVerticalScrollPercentAction : Diagram3DAnimationAction {
        /// <summary>
        /// The NaN default means "not set". Assigned values must pass the animation's
        /// scroll-percent validator.
        /// </summary>
        public static DependencyProperty FinalVerticalScrollPercentProperty = DependencyProperty.Register("FinalVerticalScrollPercent", typeof(double),
            typeof(Diagram3DVerticalScrollPercentAction), new PropertyMetadata(double.NaN), Diagram3DAnimation.ValidateScrollPercent);

        [Category("Behavior")]
        public double FinalVerticalScrollPercent {
            get { return (double)GetValue(FinalVerticalScrollPercentProperty); }
            set { SetValue(FinalVerticalScrollPercentProperty, value); }
        }

        /// <summary>
        /// The start value comes from the animation, not the diagram. For example, initial 20,
        /// final -20 and value 0.5 give 20 + (-40) * 0.5 = 0.
        /// </summary>
        protected internal override void PerformAnimation(double value) {
            if (!double.IsNaN(FinalVerticalScrollPercent)) 
                Diagram.VerticalScrollPercent = Animation.ActualInitialVerticalScrollPercent + (FinalVerticalScrollPercent - Animation.ActualInitialVerticalScrollPercent) * value;
        }
    }
}
