/*
 * Streams the web analysis editor's pivot grid or chart to the browser as a downloadable file in
 * one of several formats. Each export override renders into a fresh in-memory stream through the
 * editor's exporter or chart. It then hands the bytes, a content type and a fixed file name to
 * WriteToResponse, which replaces the current HTTP response with an attachment and ends the
 * request. Both export actions are enabled only while an analysis editor is attached. The
 * constructor creates the component container before registering the actions with it, and Dispose
 * releases that container.
 */
using System;
using System.Web;
using System.ComponentModel;
using DevExpress.Web.ASPxPivotGrid;
using DevExpress.Web.ASPxPivotGrid.Export;
using DevExpress.XtraCharts.Web;
using DevExpress.XtraPrinting;
using System.IO;
using System.Drawing.Imaging;

namespace DevExpress.ExpressApp.PivotChart.Web {
    public class WebAnalysisExportController : AnalysisExportControllerBase
    {
        private System.ComponentModel.IContainer components;
        /// <summary>
        /// ToArray copies the whole stream whatever its position, so the exporter does not need to
        /// rewind it. Clearing the response first drops any page output already buffered, so only
        /// the file bytes reach the client.
        /// </summary>
        private void WriteToResponse(MemoryStream stream, string contentType, string fileName)
        {
            byte[] buffer = stream.ToArray();
            HttpContext.Current.Response.Clear();
            HttpContext.Current.Response.Buffer = false;
            HttpContext.Current.Response.AppendHeader("Content-Type", contentType);
            HttpContext.Current.Response.AppendHeader("Content-Transfer-Encoding", "binary");
            HttpContext.Current.Response.AppendHeader("Content-Disposition", "attachment; filename=" + fileName);
            HttpContext.Current.Response.BinaryWrite(buffer);
            // Response.End stops the request, in ASP.NET by aborting the thread. Nothing after the
            // calling export method runs for this request, though the caller's using block still
            // disposes the stream.
            HttpContext.Current.Response.End();
        }
        protected override void UpdateActionState()
        {
            // The "AnalysisEditor presents" key is this controller's entry in each action's
            // Enabled list. While analysisEditor is null the entry is false and the action stays
            // disabled, so the export methods that cast analysisEditor are not reached through
            // these actions.
            ExportPivotGridAction.Enabled.SetItemValue("AnalysisEditor presents", analysisEditor != null);
            ExportChartAction.Enabled.SetItemValue("AnalysisEditor presents", analysisEditor != null);
        }
        protected override void ExportPivotGridToMht()
        {
            using (MemoryStream stream = new MemoryStream())
            {
                ((AnalysisEditorWeb)analysisEditor).Control.PivotGridExporter.ExportToMht(stream, "utf-8", View.Caption, true);
                // MHT and HTML exports pass utf-8 and the view caption as the document title. The
                // other pivot formats take only the stream.
                this.WriteToResponse(stream, "multipart/related", "PivotGrid.mht");
            }
        }
        protected override void ExportPivotGridToXls()
        {
            using (MemoryStream stream = new MemoryStream())
            {
                ((AnalysisEditorWeb)analysisEditor).Control.PivotGridExporter.ExportToXls(stream);
                this.WriteToResponse(stream, "application/ms-excel", "PivotGrid.xls");
            }
        }
        protected override void ExportPivotGridToPdf()
        {
            using (MemoryStream stream = new MemoryStream())
            {
                ((AnalysisEditorWeb)analysisEditor).Control.PivotGridExporter.ExportToPdf(stream);
                this.WriteToResponse(stream, "application/pdf", "PivotGrid.pdf");
            }
        }
        protected override void ExportPivotGridToRtf()
        {
            using (MemoryStream stream = new MemoryStream())
            {
                ((AnalysisEditorWeb)analysisEditor).Control.PivotGridExporter.ExportToRtf(stream);
                this.WriteToResponse(stream, "text/enriched", "PivotGrid.rtf");
            }
        }
        protected override void ExportPivotGridToTxt()
        {
            using (MemoryStream stream = new MemoryStream())
            {
                ((AnalysisEditorWeb)analysisEditor).Control.PivotGridExporter.ExportToText(stream);
                this.WriteToResponse(stream, "text/plain", "PivotGrid.txt");
            }
        }
        protected override void ExportPivotGridToHtml()
        {
            using (MemoryStream stream = new MemoryStream())
            {
                ((AnalysisEditorWeb)analysisEditor).Control.PivotGridExporter.ExportToHtml(stream, "utf-8", View.Caption, true);
                this.WriteToResponse(stream, "text/html", "PivotGrid.htm");
            }
        }
        /// <summary>
        /// Every chart export casts the control to AnalysisControlWeb and calls
        /// UpdateChartDataSource before exporting, then writes the result under a fixed Chart.*
        /// name.
        /// </summary>
        protected override void ExportChartToMht()
        {
            using (MemoryStream stream = new MemoryStream())
            {
                ((AnalysisControlWeb)analysisEditor.Control).UpdateChartDataSource();
                analysisEditor.Control.Chart.ExportToMht(stream, new MhtExportOptions("utf-8", View.Caption));
                this.WriteToResponse(stream, "multipart/related", "Chart.mht");
            }
        }
        protected override void ExportChartToXls()
        {
            using (MemoryStream stream = new MemoryStream())
            {
                ((AnalysisControlWeb)analysisEditor.Control).UpdateChartDataSource();
                analysisEditor.Control.Chart.ExportToXls(stream);
                this.WriteToResponse(stream, "application/ms-excel", "Chart.xls");
            }
        }
        protected override void ExportChartToPdf()
        {
            using (MemoryStream stream = new MemoryStream())
            {
                ((AnalysisControlWeb)analysisEditor.Control).UpdateChartDataSource();
                analysisEditor.Control.Chart.ExportToPdf(stream);
                this.WriteToResponse(stream, "application/pdf", "Chart.pdf");
            }
        }
        protected override void ExportChartToImage()
        {
            using (MemoryStream stream = new MemoryStream())
            {
                ((AnalysisControlWeb)analysisEditor.Control).UpdateChartDataSource();
                // The GIF image format here matches the image/gif content type and the .gif file
                // name passed on the next line.
                analysisEditor.Control.Chart.ExportToImage(stream, ImageFormat.Gif);
                this.WriteToResponse(stream, "image/gif", "Chart.gif");
            }
        }
        protected override void ExportChartToHtml()
        {
            using (MemoryStream stream = new MemoryStream())
            {
                ((AnalysisControlWeb)analysisEditor.Control).UpdateChartDataSource();
                analysisEditor.Control.Chart.ExportToHtml(stream);
                this.WriteToResponse(stream, "text/html", "Chart.htm");
            }
        }
        public WebAnalysisExportController()
            : base()
        {
            // InitializeComponent must run first because it creates the container that
            // RegisterActions receives. Swapping the two calls would pass a null container.
            InitializeComponent();
            RegisterActions(components);
        }
        protected override void Dispose(bool disposing)
        {
            // The null check covers disposal of an instance whose container was never created.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
        }
    }
}
