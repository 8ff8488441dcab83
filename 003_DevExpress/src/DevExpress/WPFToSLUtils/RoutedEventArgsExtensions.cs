/*
 * Handled accessors that do nothing: GetHandled always reports false and SetHandled discards the
 * value.
 */
using System.Windows;

namespace DevExpress.WPFToSLUtils {
    public static class RoutedEventArgsExtensions {
        public static bool GetHandled(this RoutedEventArgs e) {
            return false;
        }
        public static void SetHandled(this RoutedEventArgs e, bool value) {
        }
    }
}
