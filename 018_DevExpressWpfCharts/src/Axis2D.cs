/*
 * Adds the 2D axis properties (tickmarks, visibility, thickness, brush) on top of Axis and defines
 * the two concrete 2D axes. Tickmarks follow the same never-null pattern as the object properties
 * in Axis: actualTickmarks holds a default whenever Tickmarks is null. AxisX2D is an argument axis
 * that defaults to a qualitative scale. AxisY2D is a values axis that defaults to a numerical
 * scale and reads AlwaysShowZeroLevel from its actual range.
 */
namespace DevExpress.Wpf.Charts {
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media;
    using DevExpress.Charts.Native;
    using DevExpress.Wpf.Charts.Native;

    public abstract class Axis2D : Axis {
        public static readonly DependencyProperty TickmarksProperty;
        public static readonly DependencyProperty VisibleProperty;
        public static readonly DependencyProperty ThicknessProperty;
        public static readonly DependencyProperty BrushProperty;

        Tickmarks actualTickmarks;

        static Axis2D() {
            Type ownerType = typeof(Axis2D);
            TickmarksProperty = DependencyProperty.Register("Tickmarks", typeof(Tickmarks), typeof(Axis2D),
                new PropertyMetadata(null, new PropertyChangedCallback(TickmarksPropertyChanged)));
            // These changes go through ChartElementHelper.Update rather than the cache-clearing
            // variants the base Axis uses.
            VisibleProperty = DependencyProperty.Register("Visible", typeof(bool), ownerType,
                new PropertyMetadata(true, new PropertyChangedCallback(ChartElementHelper.Update)));
            ThicknessProperty = DependencyProperty.Register("Thickness", typeof(int), ownerType,
                new PropertyMetadata(1, new PropertyChangedCallback(ChartElementHelper.Update)));
            BrushProperty = DependencyProperty.Register("Brush", typeof(SolidColorBrush), ownerType,
                new FrameworkPropertyMetadata(null, new PropertyChangedCallback(ChartElementHelper.Update)));
        }
        /// <summary>
        /// A null value is swapped for a default Tickmarks, and the args are rewritten so
        /// ChangeOwnerAndUpdate takes ownership of the object stored in actualTickmarks.
        /// </summary>
        static void TickmarksPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
            Axis2D axis = d as Axis2D;
            if (axis != null) {
                Tickmarks tickmarks = e.NewValue as Tickmarks;
                if (tickmarks == null) {
                    axis.actualTickmarks = new Tickmarks();
                    e = new DependencyPropertyChangedEventArgs(e.Property, e.OldValue, axis.actualTickmarks);
                }
                else
                    axis.actualTickmarks = tickmarks;
            }
            ChartElementHelper.ChangeOwnerAndUpdate(d, e);
        }

        internal Tickmarks ActualTickmarks { get { return actualTickmarks; } }

        [System.ComponentModel.Category("Behavior")]
        public Tickmarks Tickmarks {
            get { return (Tickmarks)GetValue(TickmarksProperty); }
            set { SetValue(TickmarksProperty, value); }
        }
        [System.ComponentModel.Category("Behavior")]
        public bool Visible {
            get { return (bool)GetValue(VisibleProperty); }
            set { SetValue(VisibleProperty, value); }
        }

        [System.ComponentModel.Category("Appearance")]
        public int Thickness {
            get { return (int)GetValue(ThicknessProperty); }
            set { SetValue(ThicknessProperty, value); }
        }

        [System.ComponentModel.Category("Brushes")]
        public SolidColorBrush Brush {
            get { return (SolidColorBrush)GetValue(BrushProperty); }
            set { SetValue(BrushProperty, value); }
        }

        /// <summary>
        /// Runs after the Axis constructor, so the tickmark default is created once the base
        /// defaults and scale type already exist.
        /// </summary>
        public Axis2D() {
            actualTickmarks = new Tickmarks();
            actualTickmarks.ChangeOwner(null, this);
        }
    }
    public class AxisX2D : Axis2D {
        static AxisX2D() {
            Type ownerType = typeof(AxisX2D);
            // Each concrete axis uses its own type as its default style key, so a style keyed by
            // AxisX2D or AxisY2D applies to it.
            FrameworkContentElement.DefaultStyleKeyProperty.OverrideMetadata(ownerType, new FrameworkPropertyMetadata(ownerType));
        }

        internal override ScaleType DefaultScaleType { get { return ScaleType.Qualitative; } }

        /// <summary>
        /// Reported through IAxis.GridSpacingFactor: 100 here versus 70 for AxisY2D.
        /// </summary>
        internal override double GridSpacingFactor { get { return 100.0; } }

        internal override bool IsValuesAxis { get { return false; } }
    }
    public class AxisY2D : Axis2D {

        public static readonly DependencyProperty AlwaysShowZeroLevelProperty;

        static AxisY2D() {
            Type ownerType = typeof(AxisY2D);
            // AddOwner shares the attached property of AxisY, including its default of true,
            // instead of registering a new one.
            AlwaysShowZeroLevelProperty = AxisY.AlwaysShowZeroLevelProperty.AddOwner(ownerType);
            FrameworkContentElement.DefaultStyleKeyProperty.OverrideMetadata(ownerType, new FrameworkPropertyMetadata(ownerType));
        }

        internal override ScaleType DefaultScaleType { get { return ScaleType.Numerical; } }

        internal override double GridSpacingFactor { get { return 70.0; } }

        internal override bool IsValuesAxis { get { return true; } }

        /// <summary>
        /// Reads the attached value from ActualRange, not from the axis, so it must be set on the
        /// AxisRange object.
        /// </summary>
        internal override bool ActualAlwaysShowZeroLevel { get { return AxisY.GetAlwaysShowZeroLevel(ActualRange); } }
    }
}
