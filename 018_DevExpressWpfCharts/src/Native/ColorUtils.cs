/*
 * Tints and adjusts WPF brushes used in chart drawings. A grey of 128 is the pivot: for each
 * channel, an overlay blend darkens the target colour where the source is below 128 and lightens
 * it where it is above, so grey maps exactly onto the target. Public helpers clone a brush,
 * recolour its solid colour or each gradient stop, and write the results back into the
 * GeometryDrawings of a DrawingGroup. Gradients can first be split where they cross the grey, so
 * each segment stays on one side of the pivot. Other helpers set alpha or opacity and flip brush
 * transforms.
 */
namespace DevExpress.Wpf.Charts.Native {

    using System.Windows.Media;
    using System;
    public static class ColorUtils {
        /// <summary>
        /// Grey pivot for the overlay blend; a source channel equal to its 128 passes the target
        /// channel through unchanged.
        /// </summary>
        public static readonly Color DefaultColor = Color.FromRgb(128, 128, 128);
        
        #region BrushMixing

        /// <summary>
        /// Overlay blend of one channel: a source below 128 multiplies and one above 128 screens.
        /// E.g. 64 over 200 gives 2*64*200/255 = 100; 200 over 100 gives 255 - 2*55*155/255 = 189
        /// with integer division.
        /// </summary>
        private static byte OverlayComponents(byte component1, byte component2) {
            if (component1 < 128)
                return MultiplyComponents(component1, component2);
            else if (component1 > 128)
                return ScreenComponents(component1, component2);
            else
                return component2;
        }

        private static byte ScreenComponents(int component1, int component2) {
            // Doubled screen formula with integer truncation; a negative result is clamped to 0.
            int component = 255 - 2 * (255 - component1) * (255 - component2) / 255;
            if (component >= 0)
                return (byte)component;
            else
                return 0;
        }

        private static byte MultiplyComponents(int component1, int component2) {
            // Doubled multiply formula with integer truncation; a result above 255 is clamped.
            int component = 2 * component1 * component2 / 255;
            if (component <= 255)
                return (byte)component;
            else
                return 255;
        }

        private static Brush MixBrush(Brush brush, Color color) {
            // Works on a mutable clone so the caller's brush, which may be frozen, is not changed;
            // a brush that is neither solid nor gradient comes back as that clone untouched.
            Brush normalColorBrush = brush.CloneCurrentValue();
            SolidColorBrush solidColorBrush = normalColorBrush as SolidColorBrush;
            if (solidColorBrush == null) {
                GradientBrush gradientBrush = normalColorBrush as GradientBrush;
                if (gradientBrush != null)
                    foreach (GradientStop gradientStop in gradientBrush.GradientStops) {
                        // Each stop is blended on its own, so stop offsets and the stop count are
                        // kept.
                        gradientStop.Color = OverlayColor(gradientStop.Color, color);
                    }
            }
            else
                solidColorBrush.Color = OverlayColor(solidColorBrush.Color, color);
            return normalColorBrush;
        }

        private static Color OverlayColor(Color color1, Color color2) {
            // Alpha comes from the source colour; only RGB is blended with the target.
            return Color.FromArgb(
                  color1.A,
                OverlayComponents(color1.R, color2.R), 
                OverlayComponents(color1.G, color2.G), 
                OverlayComponents(color1.B, color2.B));
        }

        /// <summary>
        /// Where two neighbouring stops have red channels on opposite sides of 128, inserts a grey
        /// stop at the offset where red crosses 128 by linear interpolation; only red is tested.
        /// E.g. red 0 at offset 0 and red 255 at offset 1 give range -255 and offset (0-128)/(-255)
        /// ≈ 0.502.
        /// </summary>
        private static void NormalizeGradientBrush(GradientBrush gradientBrush) {
            for (int i = 0; i < gradientBrush.GradientStops.Count - 1; i++) {
                int lighter = Math.Max(gradientBrush.GradientStops[i].Color.R, gradientBrush.GradientStops[i + 1].Color.R);
                int darker = Math.Min(gradientBrush.GradientStops[i].Color.R, gradientBrush.GradientStops[i + 1].Color.R);
                if (darker < 128 && lighter > 128) {
                    int range = gradientBrush.GradientStops[i].Color.R - gradientBrush.GradientStops[i + 1].Color.R;
                    double distance = gradientBrush.GradientStops[i + 1].Offset - gradientBrush.GradientStops[i].Offset;
                    double offset = (double)(gradientBrush.GradientStops[i].Color.R - DefaultColor.R) / (double)range * distance + gradientBrush.GradientStops[i].Offset;
                    int transparancyRange = gradientBrush.GradientStops[i].Color.A - gradientBrush.GradientStops[i + 1].Color.A;
                    Color stopColor = DefaultColor;
                    // The new stop's alpha is interpolated between the two stops' alphas over the
                    // same distance.
                    stopColor.A = (byte)((int)((gradientBrush.GradientStops[i].Offset - offset) / distance * transparancyRange) + gradientBrush.GradientStops[i].Color.A);
                    // The inserted stop becomes index i+1 with red 128, so the next pass compares
                    // it with the following stop and finds no crossing.
                    gradientBrush.GradientStops.Insert(i + 1, new GradientStop(stopColor, offset));
                }
            }
        }

        public static Brush MixBrush(Brush brush, SolidColorBrush targetBrush) {
            // Null in either argument yields null rather than a brush.
            if (brush == null || targetBrush == null)
                return null;
            return MixBrush(brush, targetBrush.Color);
        }

        public static Brush NormalizeGradients(Brush brush) {
            // Clones first, so a brush that is not a gradient comes back as the unchanged clone.
            Brush normalColorBrush = brush.CloneCurrentValue();
            GradientBrush gradientBrush = normalColorBrush as GradientBrush;
            if (gradientBrush != null) {
                NormalizeGradientBrush(gradientBrush);
                return gradientBrush;
            }
            return normalColorBrush;
        }

        public static SolidColorBrush GetTransparentBrush(SolidColorBrush brush, double transparensy) {
            // NaN returns the same instance; otherwise a new brush is built, e.g. 0.25 gives alpha
            // (byte)191.25 = 191.
            if (double.IsNaN(transparensy))
                return brush;
            return new SolidColorBrush(Color.FromArgb((byte)(255 * (1 - transparensy)), brush.Color.R, brush.Color.G, brush.Color.B));
        }

        public static SolidColorBrush GetNotTransparentBrush(SolidColorBrush brush) {
            return new SolidColorBrush(Color.FromArgb(255, brush.Color.R, brush.Color.G, brush.Color.B));
        }

        public static SolidColorBrush MixWithDefaultBrush(SolidColorBrush targetBrush) {
            // Overlay over 128 returns the target channel, so the result has the target's RGB and
            // DefaultColor's alpha of 255.
            return (SolidColorBrush)MixBrush(new SolidColorBrush(DefaultColor), targetBrush);
        }

        public static void MixBrushes(DrawingGroup drawingGroup, SolidColorBrush targetBrush) {
            if (targetBrush == null)
                return;
            // Fill and pen brushes are each replaced with a blended clone, while the drawings
            // themselves are changed in place.
            foreach (GeometryDrawing drawing in drawingGroup.Children) {
                if (drawing.Brush != null)
                    drawing.Brush = MixBrush(drawing.Brush, targetBrush.Color);
                if (drawing.Pen != null && drawing.Pen.Brush != null)
                    drawing.Pen.Brush = MixBrush(drawing.Pen.Brush, targetBrush.Color);
            }
        }

        public static void NormalizeGradients(DrawingGroup drawingGroup) {
            foreach (GeometryDrawing drawing in drawingGroup.Children) {
                if (drawing.Brush != null)
                    drawing.Brush = NormalizeGradients(drawing.Brush);
                if (drawing.Pen != null && drawing.Pen.Brush != null) {
                    var brush = drawing.Pen.Brush;
                    drawing.Pen.Brush = NormalizeGradients(brush);
                }
            }
        }

        public static void InvertBrush(DrawingGroup group) {
            foreach (GeometryDrawing drawing in group.Children) {
                // Mirrors each fill vertically about its drawing's bounds centre and combines the
                // flip with any existing brush transform.
                var center = MathUtils.CalcCenter(drawing.Bounds);
                if (drawing.Brush != null)
                    drawing.Brush.Transform = Graphics3DUtils.UnionTransforms(drawing.Brush.Transform, new ScaleTransform(1, -1, center.X, center.Y));
            }
        }

        public static void SetBrushOpacity(DrawingGroup group, double transparency) {
            // NaN leaves every brush alone; otherwise opacity is set on the existing brush
            // objects, e.g. transparency 0.3 gives opacity 0.7.
            if (double.IsNaN(transparency))
                return;
            foreach (GeometryDrawing drawing in group.Children)
                if (drawing.Brush != null)
                    drawing.Brush.Opacity = 1.0 - transparency;
        }

        #endregion
    }
}
