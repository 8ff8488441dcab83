/*
 * Animation action that moves a point's value linearly from the animation's initial numerical
 * value toward NumericalValue.
 */
namespace DevExpress.Wpf.Charts {
    using System.ComponentModel;
    using System.Windows;
    using System.Windows.Media.Media3D;
    using System.Windows.Media.Animation;
	#region CodeCoverage
    public sealed class SeriesPointNumericalValueAction : SeriesPointAnimationAction {
        /// <summary>
        /// Registered without metadata, so NumericalValue defaults to 0.0.
        /// </summary>
        public static DependencyProperty NumericalValueProperty;
    
        [Category("Behavior")]
        public double NumericalValue {
            get {return (double)GetValue(NumericalValueProperty);}
            set { SetValue(NumericalValueProperty, value); }
        }
        static SeriesPointNumericalValueAction() {
            NumericalValueProperty = DependencyProperty.Register("NumericalValue", typeof(double), typeof(SeriesPointNumericalValueAction));
        }
        #endregion CodeCoverage
        /// <summary>
        /// Example: an initial 4, a target of 8 and a value of 0.5 give 6. SetAnimatedValue leaves
        /// the point's NonAnimatedValue unchanged, and nothing happens without a point or an
        /// initial value.
        /// </summary>
        protected internal override void PerformAnimation(double value) {
            double? initialValue = Animation.ActualInitialNumericalValue;
            if(SeriesPoint != null && initialValue.HasValue)
                SeriesPoint.SetAnimatedValue((double)initialValue + (NumericalValue - (double)initialValue) * value);
        }
    }
}
