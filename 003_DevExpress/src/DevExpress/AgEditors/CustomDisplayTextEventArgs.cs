using System.Windows;

namespace DevExpress.AgEditors {
    /// <summary>
    /// A handler that sets Handled replaces the shown text with DisplayText.
    /// </summary>
    public class CustomDisplayTextEventArgs : SLRoutedEventArgs {
        public CustomDisplayTextEventArgs(SLRoutedEvent routedEvent) : base(routedEvent) { }
        public object EditValue { get; set; }
        public string DisplayText { get; set; }
    }
}
