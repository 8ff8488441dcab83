/*
 * Adds layout awareness to property metadata: a property registered with the AffectsMeasure flag
 * invalidates the owning element's measure after each change, and the flags follow any copy made
 * for a new default value.
 */
namespace System.Windows {
    /// <summary>
    /// UIPropertyMetadata with options. AffectsMeasure makes a change remeasure the element;
    /// Inherits is kept for the callers but not acted on.
    /// </summary>
    public class FrameworkPropertyMetadata : UIPropertyMetadata {
        /// <summary>
        /// Options stays zero here, so AffectsMeasure is false and a change runs only the base
        /// step.
        /// </summary>
        public FrameworkPropertyMetadata(SLPropertyChangedCallback propertyChangedCallback) : base(propertyChangedCallback) { }
        public FrameworkPropertyMetadata(object defaultValue, FrameworkPropertyMetadataOptions flags, SLPropertyChangedCallback propertyChangedCallback)
            : base(defaultValue, propertyChangedCallback) {
            Options = flags;
        }
        public FrameworkPropertyMetadata(object defaultValue, FrameworkPropertyMetadataOptions flags, SLPropertyChangedCallback propertyChangedCallback, CoerceValueCallback coerceValueCallback)
            : base(defaultValue, propertyChangedCallback, coerceValueCallback) {
            Options = flags;
        }
        public FrameworkPropertyMetadataOptions Options { get; private set; }
        public bool AffectsMeasure { get { return (Options & FrameworkPropertyMetadataOptions.AffectsMeasure) != 0; } }
        /// <summary>
        /// Copies the flags and both callbacks, so an overridden default keeps its remeasuring and
        /// coercion.
        /// </summary>
        public override SLPropertyMetadata CloneWithNewDefaultValue(object newDefaultValue) {
            return new FrameworkPropertyMetadata(newDefaultValue, Options, PropertyChangedCallback, CoerceValueCallback);
        }
        protected override void PropertyChanged(DependencyObject d, SLDependencyPropertyChangedEventArgs e) {
            base.PropertyChanged(d, e);
            // Owners that are not UIElements have no measure to invalidate and are skipped; the
            // base step runs first in every case.
            if (AffectsMeasure && d is UIElement)
                ((UIElement)d).InvalidateMeasure();
        }
    }
}
