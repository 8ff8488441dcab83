/*
 * Animation action that moves a point's argument linearly from the animation's initial numerical
 * argument toward NumericalArgument and writes it back as text.
 */
using System.ComponentModel;
using System.Windows;
namespace DevExpress.Wpf.Charts
{
    #region CodeCoverage
    public sealed class SeriesPointNumericalArgumentAction : SeriesPointAnimationAction
    {
        public static DependencyProperty NumericalArgumentProperty;
        [Category("Behavior")]
        public double NumericalArgument
        {
            get { return (double)GetValue(NumericalArgumentProperty); }
            set { SetValue(NumericalArgumentProperty, value); }
        }
        static SeriesPointNumericalArgumentAction()
        {
            NumericalArgumentProperty = DependencyProperty.Register("NumericalArgument", typeof(double), typeof(SeriesPointNumericalArgumentAction));
        }
        #endregion CodeCoverage
        /// <summary>
        /// Interpolates by the progress value: an initial 10, a target of 20 and a value of 0.25
        /// give 12.5, stored as its ToString text. Nothing happens without a point or an initial
        /// argument.
        /// </summary>
        protected internal override void PerformAnimation(double value)
        {
            double? initialValue = Animation.ActualInitialNumericalArgument;
            if (SeriesPoint != null && initialValue.HasValue)
                SeriesPoint.SetAnimatedArgument((initialValue + (NumericalArgument - initialValue) * value).ToString());
        }
    }
}
