using System;

namespace DevExpress.XtraPrinting {
	/// <summary>
	/// The document a report is printed into and exported from.
	/// </summary>
	public class PrintingSystem {
	}
}
