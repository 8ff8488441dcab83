/*
 * An exception for unparsable criteria text that appends the failing position to its message and
 * keeps that position.
 */
using System;

namespace DevExpress.Data.Filtering {
	public class CriteriaParserException : Exception {
		public CriteriaParserException(string message, int position)
			: base(message + " (at position " + position + ")") {
			Position = position;
		}
		public int Position { get; private set; }
	}
}
