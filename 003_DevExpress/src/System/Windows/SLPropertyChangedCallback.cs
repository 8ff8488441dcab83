/*
 * Declares the property-changed callback that takes the object and
 * SLDependencyPropertyChangedEventArgs.
 */
namespace System.Windows {
    public delegate void SLPropertyChangedCallback(DependencyObject d, SLDependencyPropertyChangedEventArgs e);
}
