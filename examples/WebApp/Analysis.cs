/*
 * ContactAnalysis is a persistent object whose Contacts property only returns the Contact type.
 * The controller's UpdateModel points that property's editor in the class's detail view to
 * AnalysisEditorWeb. OnActivated then lays out the pivot grid, either at once if the control
 * already exists or when it is created.
 */
using System;
using DevExpress.ExpressApp;
using DevExpress.ExpressApp.PivotChart.Web;
using DevExpress.Persistent.Base;
using DevExpress.Web.ASPxPivotGrid;
using DevExpress.Xpo;
using DevExpress.XtraPivotGrid;
using WebApp.BusinessObjects;

namespace WebApp {
	/// <summary>
	/// An analysis of the contacts: their salaries by kind and rank, in a pivot grid with a chart.
	/// </summary>
	[DefaultClassOptions]
	public class ContactAnalysis : XPObject {
		private string title;
		public ContactAnalysis(Session session) : base(session) { }
		public string Title {
			get { return title; }
			// SetPropertyValue stores the value and raises the property change for the session.
			set { SetPropertyValue("Title", ref title, value); }
		}
		/// <summary>
		/// Has no field and always returns typeof(Contact). This is the item whose editor
		/// UpdateModel replaces.
		/// </summary>
		public Type Contacts {
			get { return typeof(Contact); }
		}
	}
	/// <summary>
	/// Shows the analysis in the analysis editor and lays out its pivot grid.
	/// </summary>
	public class ContactAnalysisController : ViewController {
		public ContactAnalysisController() {
			TargetObjectType = typeof(ContactAnalysis);
			TargetViewType = ViewType.DetailView;
		}
		public override void UpdateModel(Dictionary model) {
			base.UpdateModel(model);
			// The ID is built as "ContactAnalysis_DetailView". The chained lookups have no null
			// checks, so a missing node throws here or on the next line.
			DictionaryNode view = model.RootNode.FindChildNode("Views").FindChildNode("DetailView", "ID", typeof(ContactAnalysis).Name + "_DetailView");
			view.FindChildNode("Items").FindChildNode("PropertyEditor", "ID", "Contacts").SetAttribute("PropertyEditorType", typeof(AnalysisEditorWeb).FullName);
		}
		protected override void OnActivated() {
			base.OnActivated();
			// Subscribing covers a control created later, and the null check covers one that
			// already exists. If both paths run, LayOut clears the fields first, so the grid still
			// ends with three fields.
			foreach(AnalysisEditorWeb editor in ((DetailView)View).GetItems<AnalysisEditorWeb>()) {
				editor.ControlCreated += delegate(object sender, EventArgs e) { LayOut((AnalysisEditorWeb)sender); };
				if(editor.Control != null) {
					LayOut(editor);
				}
			}
		}
		static void LayOut(AnalysisEditorWeb editor) {
			editor.Control.PivotGrid.Fields.Clear();
			// Kind goes on the rows, Rank on the columns, and Salary is aggregated in the cells.
			editor.Control.PivotGrid.Fields.Add(new PivotGridField("Kind", PivotArea.RowArea));
			editor.Control.PivotGrid.Fields.Add(new PivotGridField("Rank", PivotArea.ColumnArea));
			editor.Control.PivotGrid.Fields.Add(new PivotGridField("Salary", PivotArea.DataArea));
		}
	}
}
