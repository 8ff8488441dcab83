namespace DevExpress.AgMenu.Utils {
	using System;

	/// <summary>
	/// Provides data for the value change events.
	/// </summary>
	/// <typeparam name="T">A type specifying the type of the events data.</typeparam>
	public class ValueChangedEventArgs<T> : EventArgs {
		/// <summary>
		/// Gets a value that indicates the previous value.
		/// </summary>
		public T PreviousValue { get; private set; }
		/// <summary>
		/// Gets a value that indicates the new value.
		/// </summary>
		public T Value { get; private set; }
		/// <summary>
		/// Initializes a new instance of the ValueChangedEventArgs class.
		/// </summary>
		/// <param name="previousValue">A type specifying the previous value.</param>
		/// <param name="value">A type specifying the new value.</param>
		public ValueChangedEventArgs(T previousValue, T value) {
			// Both values are fixed at construction, and the private setters keep them read-only
			// to handlers.
			this.PreviousValue = previousValue;
			this.Value = value;
		}
	}
}
