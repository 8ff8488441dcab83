// Stand-in for the suite's web pivot grid: sums one data field of its data source by the values
// of a row field and a column field, renders the sums as an HTML table and hands them to a chart.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Globalization;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace DevExpress.XtraPivotGrid {
	public enum PivotArea { RowArea, ColumnArea, FilterArea, DataArea }
}
namespace DevExpress.Web.ASPxPivotGrid {
	using DevExpress.XtraPivotGrid;
	public class PivotGridField {
		public PivotGridField(string fieldName, PivotArea area) {
			FieldName = fieldName;
			Area = area;
		}
		public string FieldName { get; set; }
		public PivotArea Area { get; set; }
		public string Caption { get; set; }
	}
	public class ASPxPivotGrid : WebControl {
		private readonly List<PivotGridField> fields = new List<PivotGridField>();
		public object DataSource { get; set; }
		public List<PivotGridField> Fields {
			get { return fields; }
		}
		PivotGridField GetField(PivotArea area) {
			// Find returns only the first field placed in an area, so at most one row, one column
			// and one data field are used here; the real pivot grid nests several fields per area
			// and can show several data fields.
			return fields.Find(delegate(PivotGridField field) { return field.Area == area; });
		}
		static string GetCaption(PivotGridField field) {
			return field == null ? string.Empty : (string.IsNullOrEmpty(field.Caption) ? field.FieldName : field.Caption);
		}
		static object GetValue(object item, PivotGridField field) {
			if(field == null) {
				return null;
			}
			PropertyDescriptor property = TypeDescriptor.GetProperties(item)[field.FieldName];
			if(property == null) {
				throw new InvalidOperationException("The data source has no '" + field.FieldName + "' field.");
			}
			return property.GetValue(item);
		}
		// The sums by row value and column value, in the order the values first appear.
		void Summarize(out List<string> rows, out List<string> columns, out Dictionary<string, decimal> cells) {
			rows = new List<string>();
			columns = new List<string>();
			cells = new Dictionary<string, decimal>();
			PivotGridField rowField = GetField(PivotArea.RowArea);
			PivotGridField columnField = GetField(PivotArea.ColumnArea);
			PivotGridField dataField = GetField(PivotArea.DataArea);
			IEnumerable items = DataSource as IEnumerable;
			if(items == null || dataField == null) {
				return;
			}
			foreach(object item in items) {
				string row = Convert.ToString(GetValue(item, rowField), CultureInfo.InvariantCulture);
				string column = columnField == null ? GetCaption(dataField) : Convert.ToString(GetValue(item, columnField), CultureInfo.InvariantCulture);
				if(!rows.Contains(row)) {
					rows.Add(row);
				}
				if(!columns.Contains(column)) {
					columns.Add(column);
				}
				string key = row + "\n" + column;
				decimal sum;
				cells.TryGetValue(key, out sum);
				cells[key] = sum + Convert.ToDecimal(GetValue(item, dataField), CultureInfo.InvariantCulture);
			}
		}
		static string Format(decimal value) {
			return value.ToString(CultureInfo.InvariantCulture);
		}
		// The cross table with row and column grand totals, header row first.
		public string[][] GetCells() {
			List<string> rows, columns;
			Dictionary<string, decimal> cells;
			Summarize(out rows, out columns, out cells);
			List<string[]> result = new List<string[]>();
			List<string> header = new List<string>();
			header.Add(GetCaption(GetField(PivotArea.RowArea)));
			header.AddRange(columns);
			header.Add("Grand Total");
			result.Add(header.ToArray());
			decimal[] columnTotals = new decimal[columns.Count];
			foreach(string row in rows) {
				List<string> line = new List<string>();
				line.Add(row);
				decimal rowTotal = 0;
				for(int i = 0; i < columns.Count; i++) {
					decimal value;
					bool hasValue = cells.TryGetValue(row + "\n" + columns[i], out value);
					line.Add(hasValue ? Format(value) : string.Empty);
					rowTotal += value;
					columnTotals[i] += value;
				}
				line.Add(Format(rowTotal));
				result.Add(line.ToArray());
			}
			List<string> totals = new List<string>();
			totals.Add("Grand Total");
			decimal total = 0;
			foreach(decimal value in columnTotals) {
				totals.Add(Format(value));
				total += value;
			}
			totals.Add(Format(total));
			result.Add(totals.ToArray());
			return result.ToArray();
		}
		// The sums without totals: one row per row value, one series column per column value.
		public DataTable ChartDataSource {
			get {
				List<string> rows, columns;
				Dictionary<string, decimal> cells;
				Summarize(out rows, out columns, out cells);
				DataTable table = new DataTable("PivotGrid");
				table.Columns.Add(GetCaption(GetField(PivotArea.RowArea)), typeof(string));
				foreach(string column in columns) {
					table.Columns.Add(column, typeof(decimal));
				}
				foreach(string row in rows) {
					DataRow dataRow = table.NewRow();
					dataRow[0] = row;
					for(int i = 0; i < columns.Count; i++) {
						decimal value;
						cells.TryGetValue(row + "\n" + columns[i], out value);
						dataRow[i + 1] = value;
					}
					table.Rows.Add(dataRow);
				}
				return table;
			}
		}
		protected override HtmlTextWriterTag TagKey {
			get { return HtmlTextWriterTag.Div; }
		}
		protected override void RenderContents(HtmlTextWriter writer) {
			writer.Write(DevExpress.PivotChartWeb.Stubs.PlainExport.GetHtml("utf-8", string.Empty, GetCells(), null));
		}
	}
}
namespace DevExpress.Web.ASPxPivotGrid.Export {
	using System.IO;
	using DevExpress.PivotChartWeb.Stubs;
	// Writes the pivot grid's cells in the export formats.
	public class ASPxPivotGridExporter : Control {
		public ASPxPivotGridExporter() { }
		public ASPxPivotGridExporter(ASPxPivotGrid pivotGrid) {
			PivotGrid = pivotGrid;
		}
		public ASPxPivotGrid PivotGrid { get; set; }
		/// <summary>
		/// The compressed argument is ignored by this stub, here and in ExportToMht; in the real
		/// exporter, true strips spare whitespace from the written HTML.
		/// </summary>
		public void ExportToHtml(Stream stream, string characterSet, string title, bool compressed) {
			PlainExport.WriteHtml(stream, characterSet, title, PivotGrid.GetCells());
		}
		public void ExportToMht(Stream stream, string characterSet, string title, bool compressed) {
			PlainExport.WriteMht(stream, characterSet, title, PivotGrid.GetCells(), null);
		}
		public void ExportToPdf(Stream stream) {
			PlainExport.WritePdf(stream, PivotGrid.GetCells());
		}
		public void ExportToRtf(Stream stream) {
			PlainExport.WriteRtf(stream, PivotGrid.GetCells());
		}
		public void ExportToText(Stream stream) {
			PlainExport.WriteText(stream, PivotGrid.GetCells());
		}
		public void ExportToXls(Stream stream) {
			PlainExport.WriteXls(stream, PivotGrid.GetCells());
		}
	}
}
