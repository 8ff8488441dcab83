/*
 * Abstract data holder for 2D diagrams that only narrows the diagram to Diagram2D.
 */
using DevExpress.Wpf.Charts.Native;

namespace DevExpress.Wpf.Charts.Native{
	public abstract class Diagram2DData : DiagramData{
		public Diagram2DData(Diagram2D diagram) : base(diagram) {
		}
	}
}
