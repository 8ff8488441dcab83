/*
 * Defines a chart element that holds grid line settings as three pairs of dependency properties,
 * main and minor: visibility, thickness and brush. Every property passes its changes to
 * ChartElementHelper.UpdateWithClearDiagramCache. Both thickness properties share one validation
 * that rejects values below one.
 */
namespace DevExpress.Wpf.Charts {
    using System;
    using System.Windows;
    using System.Windows.Media;
    using System.ComponentModel;

    public class GridLines : ChartElement {
        public static readonly DependencyProperty VisibleProperty;
        public static readonly DependencyProperty MinorVisibleProperty;

        public static readonly DependencyProperty ThicknessProperty;
        public static readonly DependencyProperty MinorThicknessProperty;

        public static readonly DependencyProperty BrushProperty;
        public static readonly DependencyProperty MinorBrushProperty;

        /// <summary>
        /// Registers all six properties. The defaults are Visible false, MinorVisible true, both
        /// thicknesses 1 and both brushes null, so MinorVisible is the only flag that starts true.
        /// </summary>
        static GridLines() {
            Type ownerType = typeof(GridLines);
            VisibleProperty = DependencyProperty.Register("Visible", typeof(bool), ownerType, 
                new FrameworkPropertyMetadata(false, new PropertyChangedCallback(ChartElementHelper.UpdateWithClearDiagramCache)));
            // ValidateThickness is the validate-value callback, so WPF refuses a value such as 0
            // or -2 with an ArgumentException instead of storing it.
            ThicknessProperty = DependencyProperty.Register("Thickness", typeof(int), ownerType,
                new FrameworkPropertyMetadata(1, new PropertyChangedCallback(ChartElementHelper.UpdateWithClearDiagramCache)), ValidateThickness);
            MinorVisibleProperty = DependencyProperty.Register("MinorVisible", typeof(bool), ownerType,
                new FrameworkPropertyMetadata(true, new PropertyChangedCallback(ChartElementHelper.UpdateWithClearDiagramCache)));
            MinorThicknessProperty = DependencyProperty.Register("MinorThickness", typeof(int), ownerType,
                new FrameworkPropertyMetadata(1, new PropertyChangedCallback(ChartElementHelper.UpdateWithClearDiagramCache)), ValidateThickness);
            // The brush properties are typed SolidColorBrush, so a gradient or other brush kind
            // cannot be assigned; null is both allowed and the default.
            BrushProperty = DependencyProperty.Register("Brush", typeof(SolidColorBrush), ownerType,
                new FrameworkPropertyMetadata(null, 
                new PropertyChangedCallback(ChartElementHelper.UpdateWithClearDiagramCache)));
            MinorBrushProperty = DependencyProperty.Register("MinorBrush", typeof(SolidColorBrush), ownerType,
                new FrameworkPropertyMetadata(null, 
                new PropertyChangedCallback(ChartElementHelper.UpdateWithClearDiagramCache)));
        }
        /// <summary>
        /// Accepts only a thickness of 1 or greater. The unboxing cast relies on WPF having already
        /// matched the value against the registered int type.
        /// </summary>
        static bool ValidateThickness(object thickness) { return (int)thickness > 0; }
        [Category("Behavior")]
        public bool Visible {
            get { return (bool)GetValue(VisibleProperty); }
            set { SetValue(VisibleProperty, value); }
        }
        [Category("Appearance")]
        public int Thickness {
            get { return (int)GetValue(ThicknessProperty); }
            set { SetValue(ThicknessProperty, value); }
        }
        [Category("Behavior")]
        public bool MinorVisible {
            get { return (bool)GetValue(MinorVisibleProperty); }
            set { SetValue(MinorVisibleProperty, value); }
        }
        [Category("Appearance")]
        public int MinorThickness {
            get { return (int)GetValue(MinorThicknessProperty); }
            set { SetValue(MinorThicknessProperty, value); }
        }
        [Category("Brushes")]
        public SolidColorBrush Brush {
            get { return (SolidColorBrush)GetValue(BrushProperty); }
            set { SetValue(BrushProperty, value); }
        }
        [Category("Brushes")]
        public SolidColorBrush MinorBrush {
            get { return (SolidColorBrush)GetValue(MinorBrushProperty); }
            set { SetValue(MinorBrushProperty, value); }
        }
    }
}
