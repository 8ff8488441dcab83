/*
 * Declares the handler signature for custom display text events, taking a sender and
 * CustomDisplayTextEventArgs.
 */
namespace DevExpress.AgEditors {
    public delegate void CustomDisplayTextEventHandler(object sender, CustomDisplayTextEventArgs e);
}
