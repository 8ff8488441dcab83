/*
 * Gives option objects an empty text form instead of the type name and defines the event data for
 * an option change: the option's name with its old and new values.
 */
using System;

namespace DevExpress.Utils.Controls {
	/// <summary>
	/// Base of the option sets shown as expandable properties.
	/// </summary>
	public class BaseOptions {
		public override string ToString() {
			return String.Empty;
		}
	}
	public class BaseOptionChangedEventArgs : EventArgs {
		readonly string name;
		readonly object oldValue;
		readonly object newValue;
		/// <summary>
		/// Empty name with null old and new values.
		/// </summary>
		public BaseOptionChangedEventArgs() : this(String.Empty, null, null) { }
		public BaseOptionChangedEventArgs(string name, object oldValue, object newValue) {
			this.name = name;
			this.oldValue = oldValue;
			this.newValue = newValue;
		}
		public string Name { get { return name; } }
		public object OldValue { get { return oldValue; } }
		public object NewValue { get { return newValue; } }
	}
	public delegate void BaseOptionChangedEventHandler(object sender, BaseOptionChangedEventArgs e);
}
