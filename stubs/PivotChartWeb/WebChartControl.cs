// Stand-in for the suite's web chart: bars of a table's numbers (first column the arguments, one
// series per other column), exported as an image or with the table in the export formats.
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Web.UI;
using System.Web.UI.WebControls;
using DevExpress.PivotChartWeb.Stubs;
using DevExpress.XtraPrinting;

namespace DevExpress.XtraCharts.Web {
	public class WebChartControl : WebControl {
		/// <summary>
		/// Only a DataTable here, with no series bindings, whereas DevExpress's
		/// WebChartControl.DataSource is an object and its series name their own argument and value
		/// members.
		/// </summary>
		public DataTable DataSource { get; set; }
		string[][] GetCells() {
			List<string[]> result = new List<string[]>();
			if(DataSource != null) {
				List<string> header = new List<string>();
				foreach(DataColumn column in DataSource.Columns) {
					header.Add(column.ColumnName);
				}
				result.Add(header.ToArray());
				foreach(DataRow row in DataSource.Rows) {
					List<string> line = new List<string>();
					foreach(object value in row.ItemArray) {
						line.Add(Convert.ToString(value, CultureInfo.InvariantCulture));
					}
					result.Add(line.ToArray());
				}
			}
			return result.ToArray();
		}
		public void ExportToHtml(Stream stream) {
			PlainExport.WriteHtml(stream, "utf-8", string.Empty, GetCells());
		}
		public void ExportToImage(Stream stream, ImageFormat format) {
			PlainExport.WriteImage(stream, GetCells(), format);
		}
		public void ExportToMht(Stream stream, MhtExportOptions options) {
			string[][] cells = GetCells();
			PlainExport.WriteMht(stream, options.CharacterSet, options.Title, cells, PlainExport.GetPng(cells));
		}
		public void ExportToPdf(Stream stream) {
			PlainExport.WritePdf(stream, GetCells());
		}
		public void ExportToXls(Stream stream) {
			PlainExport.WriteXls(stream, GetCells());
		}
	}
}
