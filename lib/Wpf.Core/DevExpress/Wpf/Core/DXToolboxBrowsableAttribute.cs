/*
 * A class-level attribute carrying one Browsable flag, true when constructed without an argument
 * and not inherited by subclasses.
 */
using System;

namespace DevExpress.Wpf.Core {
	[AttributeUsage(AttributeTargets.Class, Inherited = false)]
	public sealed class DXToolboxBrowsableAttribute : Attribute {
		readonly bool browsable;
		public DXToolboxBrowsableAttribute() : this(true) { }
		public DXToolboxBrowsableAttribute(bool browsable) {
			this.browsable = browsable;
		}
		public bool Browsable { get { return browsable; } }
	}
}
