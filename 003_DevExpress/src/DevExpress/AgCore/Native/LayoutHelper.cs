/*
 * Returns the visual parent, or the logical Parent of a FrameworkElement when there is no visual
 * parent; null if neither exists.
 */
using System.Windows;
using System.Windows.Media;

namespace DevExpress.AgCore.Native {
    public static class LayoutHelper {
        public static DependencyObject GetParent(DependencyObject d) {
            DependencyObject result = VisualTreeHelper.GetParent(d);
            if (result == null && d is FrameworkElement)
                result = (d as FrameworkElement).Parent;
            return result;
        }
    }
}
