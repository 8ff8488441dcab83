/*
 * Focuses an element only when it is a Control; other UIElements get false, and inputs that are
 * not UIElements are ignored.
 */
using System.Windows.Controls;
using System.Windows;

namespace DevExpress.WPFToSLUtils {
    public static class FocusHelper {
        public static bool Focus(UIElement element) {
            if (element is Control)
                return (element as Control).Focus();
            return false;
        }
        public static void Focus(IInputElement element) {
            if (element is UIElement)
                Focus(element as UIElement);
        }
    }
}
