namespace System.Windows {
    /// <summary>
    /// Change notification passed to SLPropertyChangedCallback; after a coercion OldValue is the
    /// value from before the coercion.
    /// </summary>
    public class SLDependencyPropertyChangedEventArgs : EventArgs {
        public SLDependencyPropertyChangedEventArgs(DependencyProperty property, object oldValue, object newValue) {
            Property = property;
            OldValue = oldValue;
            NewValue = newValue;
        }
        public DependencyProperty Property { get; private set; }
        public object OldValue { get; private set; }
        public object NewValue { get; private set; }
    }
}
