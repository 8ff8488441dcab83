/*
 * A diagram region tied to a viewport; Calculate recomputes its derived values.
 */
using System.Collections.Generic;
using System.Windows;

namespace DevExpress.Wpf.Charts.Native {
	public abstract class DiagramDomain {
		public static List<DiagramDomain> CreateDiagramDomains(Diagram diagram) {
			List<DiagramDomain> domains = diagram.CreateDiagramDomains();
			foreach (DiagramDomain domain in domains)
				domain.Calculate();
			return domains;
		}
		private readonly Diagram diagram;
		protected Diagram Diagram {
			get { return diagram; }
		}
		private Rect viewport;
		public Rect Viewport {
			get { return viewport; }
			set {
				viewport = value;
				// A new viewport triggers an immediate recalculation.
				Calculate();
			}
		}
		protected DiagramDomain(Diagram diagram, Rect viewport) {
			this.diagram = diagram;
			this.viewport = viewport;
		}
		protected virtual void Calculate() { }
	}
}
