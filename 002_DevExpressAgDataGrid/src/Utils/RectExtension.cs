/*
 * Extension methods that split a Rect into its top-left Point and its Size.
 */
using System.Windows;

namespace DevExpress.AgDataGrid.Utils {
    public static class RectExtension {
        #region Extensions

        public static Point Location(this Rect rect) {
            return new Point(rect.X, rect.Y);
        }
        public static Size Size(this Rect rect) {
            return new Size(rect.Width, rect.Height);
        }

        #endregion
    }
}
