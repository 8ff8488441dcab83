/*
 * Wraps a dependency property so that read-only registration can hand out a key; the wrapped
 * property can be set only at construction.
 */
using System.Linq.Expressions;


namespace System.Windows {
    public class DependencyPropertyKey {
        public DependencyPropertyKey(DependencyProperty dependencyProperty)
        {
            DependencyProperty = dependencyProperty;
        }
        public DependencyProperty DependencyProperty
        {
            get;
            private set;
        }
    }
}
