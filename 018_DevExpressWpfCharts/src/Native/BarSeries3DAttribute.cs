/*
 * An attribute type with no members; applying it only marks the target.
 */
using System;

namespace DevExpress.Wpf.Charts.Native {

	public class BarSeries3DAttribute : System.Attribute {
		public BarSeries3DAttribute () {
		}
	}
}
