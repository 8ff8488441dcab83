/*
 * Class-only marker attribute, allowed once per class, carrying no data.
 */
using System;

namespace DevExpress.ExpressApp.Validation.DiagnosticViews {
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
	public class SuppressToolBarAttribute : Attribute {
	}
}
