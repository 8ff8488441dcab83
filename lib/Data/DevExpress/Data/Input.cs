using System;

namespace DevExpress.Data {
	/// <summary>
	/// Key codes and modifier flags, with the values of the Windows virtual keys.
	/// </summary>
	[Flags]
	public enum Keys {
		None = 0,
		Back = 8, Tab = 9, Enter = 13, Escape = 27, Space = 32,
		PageUp = 33, PageDown = 34, End = 35, Home = 36, Left = 37, Up = 38, Right = 39, Down = 40,
		Insert = 45, Delete = 46,
		A = 65, C = 67, V = 86, X = 88, Z = 90,
		Add = 107, Subtract = 109,
		F2 = 113,
		KeyCode = 0xFFFF,
		Shift = 0x10000, Control = 0x20000, Alt = 0x40000,
		Modifiers = unchecked((int)0xFFFF0000)
	}
	[Flags]
	public enum MouseButtons {
		None = 0,
		Left = 0x100000,
		Right = 0x200000,
		Middle = 0x400000
	}
	/// <summary>
	/// A key press in the suite's terms: the key code with the modifiers held.
	/// </summary>
	public partial class KeyEventArgs : EventArgs {
		public KeyEventArgs(Keys keyData) {
			KeyData = keyData;
		}
		public Keys KeyData { get; private set; }
		public Keys KeyCode { get { return KeyData & Keys.KeyCode; } }
		public Keys Modifiers { get { return KeyData & Keys.Modifiers; } }
		public bool Shift { get { return (KeyData & Keys.Shift) != 0; } }
		public bool Control { get { return (KeyData & Keys.Control) != 0; } }
		public bool Alt { get { return (KeyData & Keys.Alt) != 0; } }
		bool handled;
		/// <summary>
		/// A handled key is also handled for the platform event it was made from.
		/// </summary>
		public bool Handled {
			get { return handled; }
			set {
				handled = value;
				OnHandledChanged();
			}
		}
		partial void OnHandledChanged();
	}
	/// <summary>
	/// A mouse action in the suite's terms; Source is the element the platform reported it on.
	/// </summary>
	public class MouseEventArgs : EventArgs {
		public MouseEventArgs(MouseButtons button, int clicks, int x, int y, int delta, bool shift, bool control)
			: this(null, button, clicks, x, y, delta, shift, control) {
		}
		public MouseEventArgs(object source, MouseButtons button, int clicks, int x, int y, int delta, bool shift, bool control) {
			Source = source;
			Button = button;
			Clicks = clicks;
			X = x;
			Y = y;
			Delta = delta;
			Shift = shift;
			Control = control;
		}
		public object Source { get; private set; }
		public MouseButtons Button { get; private set; }
		public int Clicks { get; private set; }
		public int X { get; private set; }
		public int Y { get; private set; }
		public int Delta { get; private set; }
		public bool Shift { get; private set; }
		public bool Control { get; private set; }
		public System.Drawing.Point Location { get { return new System.Drawing.Point(X, Y); } }
	}
}
