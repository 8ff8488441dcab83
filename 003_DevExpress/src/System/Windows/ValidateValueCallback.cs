/*
 * Declares a validation callback that returns whether a proposed value is accepted.
 */
namespace System.Windows {
    public delegate bool ValidateValueCallback(object value);
}
