/*
 * Empty obsolete class, non-persistent and carrying the toolbar-suppressing marker.
 */
using System;
using DevExpress.Persistent.Validation;
using DevExpress.Xpo;
using DevExpress.ExpressApp.Validation.Serialization;

namespace DevExpress.ExpressApp.Validation.DiagnosticViews {
	[Obsolete]
	[NonPersistent]
	[SuppressToolBar]
	public class ContextInfo {
	}
}
