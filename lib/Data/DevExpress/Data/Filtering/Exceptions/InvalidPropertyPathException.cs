/*
 * An exception for an invalid property path that carries only a message.
 */
using System;

namespace DevExpress.Data.Filtering.Exceptions {
	public class InvalidPropertyPathException : Exception {
		public InvalidPropertyPathException(string message) : base(message) { }
	}
}
