using System;

namespace DevExpress.Utils {
	/// <summary>
	/// Hides a component from the toolbox while keeping it usable in code.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class)]
	public class HiddenToolboxItemAttribute : Attribute {
	}
}
