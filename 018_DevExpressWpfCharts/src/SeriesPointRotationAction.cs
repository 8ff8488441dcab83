/*
 * Animation action that rotates a point by exposing its rotation settings through
 * IRotationAnimation and letting RotationAnimationHelper compute the transform.
 */
namespace DevExpress.Wpf.Charts {
    using System.ComponentModel;
    using System.Windows;
    using System.Windows.Media;
    using System.Windows.Media.Media3D;
    using System.Windows.Media.Animation;
	#region CodeCoverage
    public sealed class SeriesPointRotationAction : SeriesPointAnimationAction, IRotationAnimation {
        public static DependencyProperty RotationProperty;

        [Category("Behavior")]
        public AnimationRotation Rotation {
            get {return (AnimationRotation)GetValue(RotationProperty);}
            set { SetValue(RotationProperty, value); }
        }
        static SeriesPointRotationAction() {
            RotationProperty = DependencyProperty.Register("Rotation", typeof(AnimationRotation), typeof(SeriesPointRotationAction), 
                new PropertyMetadata(default(AnimationRotation)));
        }
        /// <summary>
        /// The initial transform and initial rotation come from the owning animation, and the
        /// target rotation comes from this action. The computed transform is written to the point
        /// with BarSeries3D.SetTransform.
        /// </summary>
        Transform3D IRotationAnimation.InitialTransform { get { return Animation.ActualInitialTransform; } }
        Transform3D IRotationAnimation.Transform { set { BarSeries3D.SetTransform(SeriesPoint, value); } }
        AnimationRotation IRotationAnimation.InitialRotation { get { return Animation.InitialRotation; } }
        AnimationRotation IRotationAnimation.Rotation { get { return Rotation; } }
        #endregion CodeCoverage
        /// <summary>
        /// Skipped when the animation has no current point, because the resulting transform is
        /// written to that point.
        /// </summary>
        protected internal override void PerformAnimation(double value) {
            if(SeriesPoint != null)
                RotationAnimationHelper.PerformAnimation(this, value);
        }
    }
}
