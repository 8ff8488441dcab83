using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Windows;

namespace DevExpress.AgCore {
	/// <summary>
	/// Sets a dependency property without running its changed handler: while the value is set the
	/// property counts as suspended, and handlers that ask IsHandlerSuspended return early.
	/// </summary>
	public static class DependencyPropertyExtension {
		static readonly ConditionalWeakTable<DependencyObject, HashSet<DependencyProperty>> suspended = new ConditionalWeakTable<DependencyObject, HashSet<DependencyProperty>>();
		public static bool IsHandlerSuspended(this DependencyObject d, DependencyProperty property) {
			HashSet<DependencyProperty> properties;
			return suspended.TryGetValue(d, out properties) && properties.Contains(property);
		}
		public static void SetValueNoCallback(this DependencyObject d, DependencyProperty property, object value) {
			HashSet<DependencyProperty> properties = suspended.GetOrCreateValue(d);
			bool added = properties.Add(property);
			try {
				d.SetValue(property, value);
			} finally {
				if(added) properties.Remove(property);
			}
		}
	}
}
