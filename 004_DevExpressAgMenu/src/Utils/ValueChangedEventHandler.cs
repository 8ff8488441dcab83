/*
 * Generic handler for events whose args carry a value of type T.
 */
namespace DevExpress.AgMenu.Utils {
    public delegate void ValueChangedEventHandler<T>(object sender, ValueChangedEventArgs<T> e);
}
