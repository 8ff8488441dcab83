/*
 * Declares an exception type that adds no members to Exception.
 */
namespace DevExpress.Wpf.Charts {
    using System;

    public class DefaultSwitchException : Exception {
    }
}
