/*
 * Lets code set a value through a DependencyPropertyKey by unwrapping it to its underlying
 * property.
 */
using System.Linq.Expressions;

namespace System.Windows {
    public static class DependencyObjectExtensions {
        public static void SetValue(this DependencyObject o, DependencyPropertyKey key, object value) {
            o.SetValue(key.DependencyProperty, value);
        }
    }
}
