/*
 * Sets up two single-choice export actions for detail views, one for the pivot grid and one for
 * the chart, and each item carries a format name. Choosing an item routes that name through a
 * switch to one of the abstract export methods a platform subclass supplies. Activation attaches
 * the view's first analysis editor after creating its control, and deactivation detaches it. Both
 * then call UpdateActionState, so the subclass can set the actions' state from the editor.
 */
using System;
using DevExpress.ExpressApp.Actions;
using DevExpress.Persistent.Base;

namespace DevExpress.ExpressApp.PivotChart {
	// The pivot grid and chart export actions of a detail view with an analysis editor; each
	// format item runs its export method.
	public abstract class AnalysisExportControllerBase : ViewController {
		/// <summary>
		/// This is null while the controller is inactive or when the detail view has no analysis
		/// editor.
		/// </summary>
		protected AnalysisEditorBase analysisEditor;
		private readonly SingleChoiceAction exportPivotGridAction;
		private readonly SingleChoiceAction exportChartAction;
		protected AnalysisExportControllerBase() {
			TargetViewType = ViewType.DetailView;
			exportPivotGridAction = new SingleChoiceAction(this, "ExportPivotGrid", PredefinedCategory.Export);
			exportPivotGridAction.Caption = "Export Pivot Grid";
			exportPivotGridAction.ItemType = SingleChoiceActionItemType.ItemIsOperation;
			foreach(string format in new string[] { "Mht", "Xls", "Pdf", "Rtf", "Txt", "Html" }) {
				// Both constructor arguments are the format name, and the Execute handler switches
				// on the item's Data.
				exportPivotGridAction.Items.Add(new ChoiceActionItem(format, format));
			}
			exportPivotGridAction.Execute += new SingleChoiceActionExecuteEventHandler(exportPivotGridAction_Execute);
			exportChartAction = new SingleChoiceAction(this, "ExportChart", PredefinedCategory.Export);
			exportChartAction.Caption = "Export Chart";
			exportChartAction.ItemType = SingleChoiceActionItemType.ItemIsOperation;
			foreach(string format in new string[] { "Mht", "Xls", "Pdf", "Image", "Html" }) {
				exportChartAction.Items.Add(new ChoiceActionItem(format, format));
			}
			exportChartAction.Execute += new SingleChoiceActionExecuteEventHandler(exportChartAction_Execute);
		}
		private void exportPivotGridAction_Execute(object sender, SingleChoiceActionExecuteEventArgs e) {
			// A Data value with no matching case does nothing.
			switch((string)e.SelectedChoiceActionItem.Data) {
				case "Mht": ExportPivotGridToMht(); break;
				case "Xls": ExportPivotGridToXls(); break;
				case "Pdf": ExportPivotGridToPdf(); break;
				case "Rtf": ExportPivotGridToRtf(); break;
				case "Txt": ExportPivotGridToTxt(); break;
				case "Html": ExportPivotGridToHtml(); break;
			}
		}
		private void exportChartAction_Execute(object sender, SingleChoiceActionExecuteEventArgs e) {
			switch((string)e.SelectedChoiceActionItem.Data) {
				case "Mht": ExportChartToMht(); break;
				case "Xls": ExportChartToXls(); break;
				case "Pdf": ExportChartToPdf(); break;
				case "Image": ExportChartToImage(); break;
				case "Html": ExportChartToHtml(); break;
			}
		}
		// The view's first analysis editor is attached while the controller is active.
		protected override void OnActivated() {
			base.OnActivated();
			// It is cleared first, so an editor from an earlier activation is not kept when this
			// view has none.
			analysisEditor = null;
			DetailView detailView = View as DetailView;
			if(detailView != null) {
				foreach(AnalysisEditorBase editor in detailView.GetItems<AnalysisEditorBase>()) {
					// The control is created before the editor is stored, so the attached editor
					// has a control, and the break keeps only the first editor found.
					editor.CreateControl();
					analysisEditor = editor;
					break;
				}
			}
			UpdateActionState();
		}
		protected override void OnDeactivating() {
			// The editor is dropped and the action state updated before the base deactivation
			// runs.
			analysisEditor = null;
			UpdateActionState();
			base.OnDeactivating();
		}
		// Sets the actions' state from the attached editor.
		protected abstract void UpdateActionState();
		public SingleChoiceAction ExportPivotGridAction {
			get { return exportPivotGridAction; }
		}
		public SingleChoiceAction ExportChartAction {
			get { return exportChartAction; }
		}
		protected abstract void ExportPivotGridToMht();
		protected abstract void ExportPivotGridToXls();
		protected abstract void ExportPivotGridToPdf();
		protected abstract void ExportPivotGridToRtf();
		protected abstract void ExportPivotGridToTxt();
		protected abstract void ExportPivotGridToHtml();
		protected abstract void ExportChartToMht();
		protected abstract void ExportChartToXls();
		protected abstract void ExportChartToPdf();
		protected abstract void ExportChartToImage();
		protected abstract void ExportChartToHtml();
	}
}
