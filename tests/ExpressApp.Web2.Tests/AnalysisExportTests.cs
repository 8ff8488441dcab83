/*
 * Builds an in-memory SalesAnalysis detail view, with or without an AnalysisEditorWeb, puts a
 * WebAnalysisExportController in a Frame on that view, and runs the controller's export actions.
 * The resulting download's headers and body are read from a ResponseCapture. The pivot grid lays
 * out four sales rows as Region by Year with Amount summed, so the expected text and chart tables
 * follow from those rows.
 */
using System;
using System.Collections.Generic;
using System.Text;
using DevExpress.ExpressApp;
using DevExpress.ExpressApp.DC;
using DevExpress.ExpressApp.Editors;
using DevExpress.ExpressApp.PivotChart.Web;
using DevExpress.ExpressApp.Templates;
using DevExpress.Web.ASPxPivotGrid;
using DevExpress.XtraPivotGrid;
using Xunit;

namespace ExpressApp.Web2.Tests {
	public class Sale {
		public string Region { get; set; }
		public int Year { get; set; }
		public decimal Amount { get; set; }
	}
	public class SalesAnalysis {
		public List<Sale> Sales { get; set; }
	}
	// The export controller in a frame with the analysis view; the downloads go to the response.
	public class AnalysisExportTests {
		/// <summary>
		/// Frame.SetView attaches the controller to the view before the fields are added to each
		/// editor's pivot grid. withEditor decides whether the view has an AnalysisEditorWeb at
		/// all, and through that whether the actions are enabled.
		/// </summary>
		static WebAnalysisExportController ShowAnalysis(bool withEditor) {
			SalesAnalysis analysis = new SalesAnalysis();
			analysis.Sales = new List<Sale> {
				new Sale { Region = "North", Year = 2008, Amount = 10 },
				new Sale { Region = "North", Year = 2009, Amount = 5 },
				new Sale { Region = "South", Year = 2009, Amount = 7 },
				new Sale { Region = "North", Year = 2009, Amount = 1 } };
			// The view's model node is built by hand, and its Caption "Sales" later becomes the
			// title of the chart export.
			DictionaryNode info = new DictionaryNode("DetailView");
			info.SetAttribute("ID", "SalesAnalysis_DetailView");
			info.SetAttribute("Caption", "Sales");
			DictionaryNode item = new DictionaryNode("Item");
			item.SetAttribute("ID", "Sales");
			item.SetAttribute("PropertyName", "Sales");
			List<DetailViewItem> items = new List<DetailViewItem>();
			if(withEditor) {
				items.Add(new AnalysisEditorWeb(typeof(SalesAnalysis), item));
			}
			DetailView view = new DetailView(info, null, analysis, XafTypesInfo.Instance.FindTypeInfo(typeof(SalesAnalysis)), items, new DevExpress.ExpressApp.Web.Layout.WebLayoutManagerOld(), true);
			WebAnalysisExportController controller = new WebAnalysisExportController();
			new Frame(null, TemplateContext.View, controller).SetView(view);
			// Only views built with the editor have items here, so without it no fields are added.
			foreach(AnalysisEditorWeb editor in view.GetItems<AnalysisEditorWeb>()) {
				editor.Control.PivotGrid.Fields.Add(new PivotGridField("Region", PivotArea.RowArea));
				editor.Control.PivotGrid.Fields.Add(new PivotGridField("Year", PivotArea.ColumnArea));
				editor.Control.PivotGrid.Fields.Add(new PivotGridField("Amount", PivotArea.DataArea));
			}
			return controller;
		}
		/// <summary>
		/// Runs the choice item whose ID matches format, such as "Txt", "Mht" or "Image". The
		/// capture is disposed even if the action throws, and its headers and body are read
		/// afterwards.
		/// </summary>
		static ResponseCapture Export(DevExpress.ExpressApp.Actions.SingleChoiceAction action, string format) {
			ResponseCapture response = new ResponseCapture();
			try {
				action.DoExecute(action.Items.FindItemByID(format));
			}
			finally {
				response.Dispose();
			}
			return response;
		}
		[Fact]
		public void PivotGridDownloadsAsTextWithSums() {
			WebAnalysisExportController controller = ShowAnalysis(true);
			Assert.True(controller.ExportPivotGridAction.Enabled);
			ResponseCapture response = Export(controller.ExportPivotGridAction, "Txt");
			Assert.Equal("text/plain", response.Headers["Content-Type"]);
			Assert.Equal("attachment; filename=PivotGrid.txt", response.Headers["Content-Disposition"]);
			// North 2009 sums 5 and 1 into 6, so North's total is 10 + 6 = 16. South has no 2008
			// sale, so that cell is empty. The 2009 total is 6 + 7 = 13, and the grand total is 16
			// + 7 = 23.
			Assert.Equal("Region\t2008\t2009\tGrand Total\r\nNorth\t10\t6\t16\r\nSouth\t\t7\t7\r\nGrand Total\t10\t13\t23\r\n", response.Text);
		}
		[Fact]
		public void ChartDownloadsAsMhtWithTitleTableAndImage() {
			WebAnalysisExportController controller = ShowAnalysis(true);
			ResponseCapture response = Export(controller.ExportChartAction, "Mht");
			Assert.Equal("multipart/related", response.Headers["Content-Type"]);
			Assert.Equal("attachment; filename=Chart.mht", response.Headers["Content-Disposition"]);
			string text = response.Text;
			Assert.Contains("Content-Type: image/png", text);
			// The index.htm part's body starts after the blank line that ends its headers and runs
			// to the next blank line. It is base64-decoded as UTF-8.
			int start = text.IndexOf("\r\n\r\n", text.IndexOf("Content-Location: file:///index.htm")) + 4;
			string html = Encoding.UTF8.GetString(Convert.FromBase64String(text.Substring(start, text.IndexOf("\r\n\r\n", start) - start)));
			Assert.Contains("<title>Sales</title>", html);
			// In the chart's table, South's missing 2008 value is shown as 0, not left empty as in
			// the text export.
			Assert.Contains("<tr><td>South</td><td>0</td><td>7</td></tr>", html);
		}
		[Fact]
		public void ChartImageIsTheGifItIsNamed() {
			ResponseCapture response = Export(ShowAnalysis(true).ExportChartAction, "Image");
			Assert.Equal("image/gif", response.Headers["Content-Type"]);
			Assert.Equal("attachment; filename=Chart.gif", response.Headers["Content-Disposition"]);
			// Every GIF file starts with the bytes "GIF8".
			Assert.Equal("GIF8", Encoding.ASCII.GetString(response.Body.ToArray(), 0, 4));
		}
		[Fact]
		public void ExportActionsDisabledWithoutAnalysisEditor() {
			WebAnalysisExportController controller = ShowAnalysis(false);
			Assert.False(controller.ExportPivotGridAction.Enabled);
			Assert.False(controller.ExportChartAction.Enabled);
		}
	}
}
