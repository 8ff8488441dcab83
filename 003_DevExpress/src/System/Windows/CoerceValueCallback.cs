/*
 * Declares a coercion callback that receives the object and its base value and returns the value
 * to use.
 */
namespace System.Windows {
    public delegate object CoerceValueCallback(DependencyObject d, object baseValue);
}
