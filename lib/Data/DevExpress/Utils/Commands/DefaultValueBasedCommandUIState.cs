using System;

namespace DevExpress.Utils.Commands {
	/// <summary>
	/// A command UI state that also carries a typed value (a font name, a size, a style), which a
	/// command's UpdateUIState fills in; the untyped ICommandUIState.Value reads and writes the same
	/// value.
	/// </summary>
	public class DefaultValueBasedCommandUIState<T> : DefaultCommandUIState, ICommandUIState {
		T value;
		public new T Value { get { return value; } set { this.value = value; } }
		object ICommandUIState.Value {
			get { return Value; }
			set { Value = (T)value; }
		}
	}
}
