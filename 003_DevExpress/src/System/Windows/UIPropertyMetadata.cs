/*
 * A subclass of SLPropertyMetadata that passes every constructor through unchanged, so it behaves
 * the same and differs only in its type.
 */
using System.Linq.Expressions;


namespace System.Windows {
    public class UIPropertyMetadata : SLPropertyMetadata {
        public UIPropertyMetadata() : base() { }
        public UIPropertyMetadata(object defaultValue)
            : base(defaultValue) { }
        public UIPropertyMetadata(SLPropertyChangedCallback propertyChangedCallback) : base(propertyChangedCallback) { }
        public UIPropertyMetadata(object defaultValue, SLPropertyChangedCallback propertyChangedCallback) : base(defaultValue, propertyChangedCallback) { }
        public UIPropertyMetadata(object defaultValue, SLPropertyChangedCallback propertyChangedCallback, CoerceValueCallback coerceValueCallback) : base(defaultValue, propertyChangedCallback, coerceValueCallback) { }
        /// <summary>
        /// Overridden so that cloning with a new default still yields a UIPropertyMetadata,
        /// carrying over both the change and coerce callbacks.
        /// </summary>
        public override SLPropertyMetadata CloneWithNewDefaultValue(object newDefaultValue) {
            return new UIPropertyMetadata(newDefaultValue, PropertyChangedCallback, CoerceValueCallback);
        }
    }
}
