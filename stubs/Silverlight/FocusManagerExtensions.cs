// Stand-in for the Silverlight runtime: Silverlight's FocusManager.GetFocusedElement() takes no
// argument and returns the element that has keyboard focus in the plug-in.
using System.Windows.Input;

namespace System.Windows.Input {
	public static class SilverlightFocusManagerExtensions {
		extension(FocusManager) {
			public static object GetFocusedElement() {
				return Keyboard.FocusedElement;
			}
		}
	}
}
