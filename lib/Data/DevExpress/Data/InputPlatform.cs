using System.Windows.Input;

namespace DevExpress.Data {
	/// <summary>
	/// A key press from the platform's keyboard events, with the modifiers held at that moment.
	/// </summary>
	public partial class KeyEventArgs {
		readonly System.Windows.Input.KeyEventArgs platformArgs;
		public KeyEventArgs(System.Windows.Input.KeyEventArgs e)
			: this(ToKeys(e.Key == Key.System ? e.SystemKey : e.Key, Keyboard.Modifiers)) {
			platformArgs = e;
		}
		partial void OnHandledChanged() {
			if(platformArgs != null) platformArgs.Handled = Handled;
		}
		static Keys ToKeys(Key key, ModifierKeys modifiers) {
			Keys result = (Keys)KeyInterop.VirtualKeyFromKey(key);
			if((modifiers & ModifierKeys.Shift) != 0) result |= Keys.Shift;
			if((modifiers & ModifierKeys.Control) != 0) result |= Keys.Control;
			if((modifiers & ModifierKeys.Alt) != 0) result |= Keys.Alt;
			return result;
		}
	}
}
