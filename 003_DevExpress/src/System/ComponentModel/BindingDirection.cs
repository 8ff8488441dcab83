/*
 * Lists the binding directions: one-way and two-way.
 */
namespace System.ComponentModel {
    public enum BindingDirection {
        OneWay,
        TwoWay
    }
}
