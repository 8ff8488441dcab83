// Stand-in for the Silverlight runtime: its Key enumeration names the modifier keys Shift and
// Ctrl (WPF has left and right keys), and Control.TabNavigation is WPF's attached
// KeyboardNavigation.TabNavigation.
using System.Windows.Controls;

namespace System.Windows.Input {
	public static class SilverlightKeyExtensions {
		extension(Key) {
			public static Key Shift { get { return Key.LeftShift; } }
			public static Key Ctrl { get { return Key.LeftCtrl; } }
		}
	}
	public static class SilverlightControlExtensions {
		extension(Control control) {
			public KeyboardNavigationMode TabNavigation {
				get { return KeyboardNavigation.GetTabNavigation(control); }
				set { KeyboardNavigation.SetTabNavigation(control, value); }
			}
		}
	}
}
