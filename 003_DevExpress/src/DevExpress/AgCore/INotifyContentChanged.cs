/*
 * Declares a single plain EventHandler event that implementers raise when their content changes.
 */
using System;
namespace DevExpress.AgCore {
    public interface INotifyContentChanged {
        event EventHandler ContentChanged;
    }
}
