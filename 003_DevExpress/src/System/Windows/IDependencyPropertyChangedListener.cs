/*
 * Declares a listener that is called with SLDependencyPropertyChangedEventArgs when a dependency
 * property changes.
 */
namespace System.Windows {
    public interface IDependencyPropertyChangedListener {
        void OnPropertyChanged(SLDependencyPropertyChangedEventArgs e);
    }
}
