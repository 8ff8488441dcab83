using System;
using DevExpress.XtraCharts.Web;

namespace DevExpress.ExpressApp.PivotChart {
	// The control an analysis editor shows: a pivot grid with a chart of its data.
	public interface IAnalysisControl {
		WebChartControl Chart { get; }
	}
	// Shows the analysed objects (the property's value) in an analysis control.
	public abstract class AnalysisEditorBase : DevExpress.ExpressApp.Editors.PropertyEditor {
		protected AnalysisEditorBase(Type objectType, DictionaryNode info) : base(objectType, info) { }
		public new IAnalysisControl Control {
			get { return (IAnalysisControl)base.Control; }
		}
		protected override object ControlValue {
			get { return PropertyValue; }
		}
	}
}
