// Stand-in for the Silverlight runtime: Silverlight's Dispatcher.BeginInvoke takes an Action (WPF's
// takes a Delegate, which a lambda does not convert to).
using System.Windows.Threading;

namespace System.Windows {
	public static class SilverlightDispatcherExtensions {
		public static DispatcherOperation BeginInvoke(this Dispatcher dispatcher, Action action) {
			return dispatcher.BeginInvoke((Delegate)action);
		}
	}
}
