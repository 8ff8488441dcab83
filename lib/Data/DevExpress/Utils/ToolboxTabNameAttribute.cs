/*
 * Holds a toolbox tab name for a class; the mark applies only to classes and derived classes
 * inherit it.
 */
using System;

namespace DevExpress.Utils {
	[AttributeUsage(AttributeTargets.Class, Inherited = true)]
	public class ToolboxTabNameAttribute : Attribute {
		readonly string tabName;
		public ToolboxTabNameAttribute(string tabName) {
			this.tabName = tabName;
		}
		public string TabName { get { return tabName; } }
	}
}
