// Stand-in for Microsoft.Windows.Design.ToolboxBrowsableAttribute of the WPF designer: whether the
// toolbox shows a control.
using System;

namespace Microsoft.Windows.Design {
	public sealed class ToolboxBrowsableAttribute : Attribute {
		readonly bool browsable;
		public ToolboxBrowsableAttribute(bool browsable) {
			this.browsable = browsable;
		}
		public bool Browsable { get { return browsable; } }
	}
}
