/*
 * Property metadata that sends every change through one static callback, which looks up the
 * metadata registered for the property and then runs coercion and change notification. When a
 * coerce callback alters the value, that value is set again, and the nested change it causes is
 * reported with the value from before coercion as its old value. Listeners are reached through the
 * stored PropertyChangedCallback and, if the object implements IDependencyPropertyChangedListener,
 * through its OnPropertyChanged.
 */
using System.ComponentModel;
using System.Linq.Expressions;


namespace System.Windows {
    public class SLPropertyMetadata : PropertyMetadata {
        /// <summary>
        /// Without a default, IsDefaultValueSpecified stays false and DefaultValue stays null.
        /// </summary>
        public SLPropertyMetadata() : base(InternalPropertyChangedCallback) { }
        public SLPropertyMetadata(object defaultValue) : base(defaultValue, InternalPropertyChangedCallback) {
            DefaultValue = defaultValue;
            IsDefaultValueSpecified = true;
        }
        public SLPropertyMetadata(SLPropertyChangedCallback propertyChangedCallback)
            : base(InternalPropertyChangedCallback) {
            this.PropertyChangedCallback = propertyChangedCallback;
        }
        public SLPropertyMetadata(object defaultValue, SLPropertyChangedCallback propertyChangedCallback)
            : base(defaultValue, InternalPropertyChangedCallback) {
            DefaultValue = defaultValue;
            IsDefaultValueSpecified = true;
            this.PropertyChangedCallback = propertyChangedCallback;
        }
        public SLPropertyMetadata(object defaultValue, SLPropertyChangedCallback propertyChangedCallback, CoerceValueCallback coerceValueCallback)
            : this(defaultValue, propertyChangedCallback) {
            this.CoerceValueCallback = coerceValueCallback;
        }
        public CoerceValueCallback CoerceValueCallback { get; protected set; }
        public object DefaultValue { get; private set; }
        public bool IsDefaultValueSpecified { get; private set; }
        public SLPropertyChangedCallback PropertyChangedCallback { get; protected set; }
        /// <summary>
        /// Copies both callbacks onto the new default; UIPropertyMetadata overrides this so the
        /// clone keeps its type.
        /// </summary>
        public virtual SLPropertyMetadata CloneWithNewDefaultValue(object newDefaultValue) {
            return new SLPropertyMetadata(newDefaultValue, PropertyChangedCallback, CoerceValueCallback);
        }
        protected virtual void PropertyChanged(DependencyObject d, SLDependencyPropertyChangedEventArgs e) {
            if (PropertyChangedCallback != null)
                PropertyChangedCallback(d, e);
            if (d is IDependencyPropertyChangedListener)
                (d as IDependencyPropertyChangedListener).OnPropertyChanged(e);
        }
        /// <summary>
        /// This state belongs to the metadata instance, so it is shared by every object that uses
        /// it, and it marks the nested set made during coercion.
        /// </summary>
        bool isValueCoercion;
        object oldPropertyValueBeforeCoercion;
        void InternalPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
            if (!isValueCoercion && CoerceValueCallback != null) {
                isValueCoercion = true;
                try {
                    oldPropertyValueBeforeCoercion = e.OldValue;
                    object coercedValue = CoerceValueCallback(d, e.NewValue);
                    // Example: with a callback that clamps to 10, setting 15 calls SetValue(10);
                    // that nested change arrives while the flag is set and is reported once, from
                    // the old value to 10, so 15 is never reported.
                    if (Equals(coercedValue, e.NewValue))
                        PropertyChanged(d, new SLDependencyPropertyChangedEventArgs(e.Property, e.OldValue, e.NewValue));
                    else
                        d.SetValue(e.Property, coercedValue);
                } finally {
                    // The reset sits in finally so that an exception in coercion or in a handler
                    // does not leave later changes treated as nested.
                    isValueCoercion = false;
                }
            } else if (isValueCoercion) {
                PropertyChanged(d, new SLDependencyPropertyChangedEventArgs(e.Property, oldPropertyValueBeforeCoercion, e.NewValue));
            } else {
                PropertyChanged(d, new SLDependencyPropertyChangedEventArgs(e.Property, e.OldValue, e.NewValue));
            }    
        }
        static void InternalPropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e) {
            // GetPropertyMetadata throws if the property was not registered through
            // DependencyPropertyManager.
            DevExpress.WPFToSLUtils.DependencyPropertyManager.GetPropertyMetadata(e.Property).InternalPropertyChanged(d, e);
        }
    }
}
