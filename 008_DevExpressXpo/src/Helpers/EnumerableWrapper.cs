/*
 * Exposes a wrapped sequence only as a plain IEnumerable<T>; both explicit GetEnumerator
 * implementations forward to the parent, so a null parent fails only when enumeration starts.
 */
using System.Collections.Generic;
namespace DevExpress.Xpo.Helpers
{
    class EnumerableWrapper<T> : IEnumerable<T> {
        IEnumerable<T> parent;
        public EnumerableWrapper(IEnumerable<T> parent) { this.parent = parent; }
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() {
            return parent.GetEnumerator();
        }
        System.Collections.Generic.IEnumerator<T> System.Collections.Generic.IEnumerable<T>.GetEnumerator()
        {
            return parent.GetEnumerator();
        }
    }
}
