/*
 * Event arguments that store Handled, an SLRoutedEvent and a Source as plain settable properties;
 * the one-argument constructor leaves Source null.
 */
using System.Linq.Expressions;


namespace System.Windows {
	public class SLRoutedEventArgs : RoutedEventArgs {
        public SLRoutedEventArgs() { }
        public SLRoutedEventArgs(SLRoutedEvent routedEvent)
            : this(routedEvent, null) { }
        public SLRoutedEventArgs(SLRoutedEvent routedEvent, object source) {
            RoutedEvent = routedEvent;
            Source = source;
        }
        public bool Handled { get; set; }
        public SLRoutedEvent RoutedEvent { get; set; }
        public object Source { get; set; }
	}
}
