/*
 * Reads the current keyboard modifiers and tests the Shift or Control bit on each call.
 */
using System.Windows.Input;

namespace DevExpress.AgCore {
	public static class KeyboardHelper {
		public static bool IsShiftPressed { get { return (Keyboard.Modifiers & ModifierKeys.Shift) != 0; } }
		public static bool IsControlPressed { get { return (Keyboard.Modifiers & ModifierKeys.Control) != 0; } }
	}
}
