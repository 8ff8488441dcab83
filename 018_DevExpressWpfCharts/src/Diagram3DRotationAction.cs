/*
 * Animates the diagram's 3D content rotation. The action exposes its target rotation, plus the
 * owning animation's initial rotation and transform, through IRotationAnimation, and passes each
 * step to RotationAnimationHelper. The only write path that interface offers is the Transform
 * setter, which assigns Diagram.ContentTransform.
 */
using System.Windows;
using System.Windows.Media.Media3D;
using System.ComponentModel;

namespace DevExpress.Wpf.Charts {
    public sealed class Diagram3DRotationAction : Diagram3DAnimationAction, IRotationAnimation {
        public static DependencyProperty RotationProperty = DependencyProperty.Register("Rotation", 
            typeof(AnimationRotation), typeof(Diagram3DRotationAction), new PropertyMetadata(default(AnimationRotation)));

        [Category("Behavior")]
        public AnimationRotation Rotation {
            get { return (AnimationRotation)GetValue(RotationProperty); }
            set { SetValue(RotationProperty, value); }
        }

        /// <summary>
        /// Both start values are read from the owning Animation rather than stored here. The action
        /// therefore holds only the target Rotation.
        /// </summary>
        Transform3D IRotationAnimation.InitialTransform { get { return Animation.ActualInitialContentTransform; } }
        /// <summary>
        /// A write-only member: setting it replaces the diagram's content transform directly.
        /// </summary>
        Transform3D IRotationAnimation.Transform { set { Diagram.ContentTransform = value; } }
        AnimationRotation IRotationAnimation.InitialRotation { get { return Animation.InitialRotation; } }
        AnimationRotation IRotationAnimation.Rotation { get { return Rotation; } }

        protected internal override void PerformAnimation(double value) {
            RotationAnimationHelper.PerformAnimation(this, value);
        }
    }
}
