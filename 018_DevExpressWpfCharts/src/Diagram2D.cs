/*
 * Abstract base for two-dimensional diagrams; it adds nothing to Diagram.
 */
using System.Windows;
using DevExpress.Wpf.Charts.Native;
using DevExpress.Charts.Native;

namespace DevExpress.Wpf.Charts {
	public abstract class Diagram2D : Diagram {
		protected Diagram2D() {
		}
	}
}
