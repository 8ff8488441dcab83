// Stand-in for the suite's printing export engines (HTML, MHT, XLS, PDF, RTF, text): writes one
// table of cells in each format's plainest working form.
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Text;
using System.Web;

namespace DevExpress.PivotChartWeb.Stubs {
	internal static class PlainExport {
		public static void WriteText(Stream stream, string[][] table) {
			StringBuilder text = new StringBuilder();
			foreach(string[] row in table) {
				text.Append(string.Join("\t", row)).Append("\r\n");
			}
			Write(stream, Encoding.UTF8, text.ToString());
		}
		public static string GetHtml(string characterSet, string title, string[][] table, string imageUrl) {
			StringBuilder html = new StringBuilder();
			html.Append("<html><head><meta http-equiv=\"Content-Type\" content=\"text/html; charset=").Append(characterSet).Append("\">");
			html.Append("<title>").Append(HttpUtility.HtmlEncode(title)).Append("</title></head><body>");
			if(imageUrl != null) {
				html.Append("<img src=\"").Append(imageUrl).Append("\">");
			}
			html.Append("<table border=\"1\" cellspacing=\"0\">");
			foreach(string[] row in table) {
				html.Append("<tr>");
				foreach(string cell in row) {
					html.Append("<td>").Append(HttpUtility.HtmlEncode(cell)).Append("</td>");
				}
				html.Append("</tr>");
			}
			html.Append("</table></body></html>");
			return html.ToString();
		}
		public static void WriteHtml(Stream stream, string characterSet, string title, string[][] table) {
			Write(stream, Encoding.GetEncoding(characterSet), GetHtml(characterSet, title, table, null));
		}
		// A MIME multipart/related document: the HTML page, then the image it shows, if any.
		public static void WriteMht(Stream stream, string characterSet, string title, string[][] table, byte[] png) {
			const string boundary = "----=_NextPart_000_0000";
			StringBuilder mht = new StringBuilder();
			mht.Append("MIME-Version: 1.0\r\nContent-Type: multipart/related; boundary=\"").Append(boundary).Append("\"; type=\"text/html\"\r\n\r\n");
			mht.Append("--").Append(boundary).Append("\r\nContent-Type: text/html; charset=\"").Append(characterSet).Append("\"\r\n");
			mht.Append("Content-Transfer-Encoding: base64\r\nContent-Location: file:///index.htm\r\n\r\n");
			mht.Append(Convert.ToBase64String(Encoding.GetEncoding(characterSet).GetBytes(GetHtml(characterSet, title, table, png != null ? "image.png" : null)), Base64FormattingOptions.InsertLineBreaks)).Append("\r\n\r\n");
			if(png != null) {
				mht.Append("--").Append(boundary).Append("\r\nContent-Type: image/png\r\nContent-Transfer-Encoding: base64\r\nContent-Location: file:///image.png\r\n\r\n");
				mht.Append(Convert.ToBase64String(png, Base64FormattingOptions.InsertLineBreaks)).Append("\r\n\r\n");
			}
			mht.Append("--").Append(boundary).Append("--\r\n");
			Write(stream, Encoding.ASCII, mht.ToString());
		}
		// The Excel 2003 XML spreadsheet; numbers are written as numbers.
		public static void WriteXls(Stream stream, string[][] table) {
			// Unlike the suite's XLS export, which produces a binary workbook, this stub writes
			// XML text.
			StringBuilder xml = new StringBuilder();
			xml.Append("<?xml version=\"1.0\" encoding=\"utf-8\"?>\r\n<?mso-application progid=\"Excel.Sheet\"?>\r\n");
			xml.Append("<Workbook xmlns=\"urn:schemas-microsoft-com:office:spreadsheet\" xmlns:ss=\"urn:schemas-microsoft-com:office:spreadsheet\"><Worksheet ss:Name=\"Sheet1\"><Table>");
			foreach(string[] row in table) {
				xml.Append("<Row>");
				foreach(string cell in row) {
					decimal number;
					bool isNumber = decimal.TryParse(cell, System.Globalization.NumberStyles.Number, System.Globalization.CultureInfo.InvariantCulture, out number);
					xml.Append("<Cell><Data ss:Type=\"").Append(isNumber ? "Number" : "String").Append("\">").Append(HttpUtility.HtmlEncode(cell)).Append("</Data></Cell>");
				}
				xml.Append("</Row>");
			}
			xml.Append("</Table></Worksheet></Workbook>");
			Write(stream, Encoding.UTF8, xml.ToString());
		}
		public static void WriteRtf(Stream stream, string[][] table) {
			StringBuilder rtf = new StringBuilder("{\\rtf1\\ansi\\deff0{\\fonttbl{\\f0 Arial;}}\\f0\\fs20\r\n");
			foreach(string[] row in table) {
				for(int i = 0; i < row.Length; i++) {
					if(i > 0) {
						rtf.Append("\\tab ");
					}
					foreach(char c in row[i]) {
						if(c == '\\' || c == '{' || c == '}') {
							rtf.Append('\\').Append(c);
						}
						else if(c > 127) {
							rtf.Append("\\u").Append((int)c).Append('?');
						}
						else {
							rtf.Append(c);
						}
					}
				}
				rtf.Append("\\par\r\n");
			}
			rtf.Append("}");
			Write(stream, Encoding.ASCII, rtf.ToString());
		}
		// One page of Helvetica text lines, the cells of a row spaced apart.
		public static void WritePdf(Stream stream, string[][] table) {
			// Every row goes on a single A4 page, starting 800 points up with 14-point leading, so
			// about 57 lines fit and later rows fall below the page; the suite's PDF export breaks
			// long tables across pages.
			StringBuilder content = new StringBuilder("BT /F1 10 Tf 40 800 Td 14 TL\n");
			foreach(string[] row in table) {
				StringBuilder line = new StringBuilder();
				foreach(string cell in row) {
					line.Append(cell.PadRight(16));
				}
				content.Append('(');
				foreach(char c in line.ToString().TrimEnd()) {
					if(c == '\\' || c == '(' || c == ')') {
						content.Append('\\');
					}
					content.Append(c > 126 ? '?' : c);
				}
				content.Append(") Tj T*\n");
			}
			content.Append("ET");
			string[] objects = new string[] {
				"<< /Type /Catalog /Pages 2 0 R >>",
				"<< /Type /Pages /Kids [3 0 R] /Count 1 >>",
				"<< /Type /Page /Parent 2 0 R /MediaBox [0 0 595 842] /Resources << /Font << /F1 4 0 R >> >> /Contents 5 0 R >>",
				"<< /Type /Font /Subtype /Type1 /BaseFont /Helvetica >>",
				"<< /Length " + content.Length + " >>\nstream\n" + content + "\nendstream"
			};
			StringBuilder pdf = new StringBuilder("%PDF-1.4\n");
			int[] offsets = new int[objects.Length];
			for(int i = 0; i < objects.Length; i++) {
				offsets[i] = pdf.Length;
				pdf.Append(i + 1).Append(" 0 obj\n").Append(objects[i]).Append("\nendobj\n");
			}
			int xref = pdf.Length;
			pdf.Append("xref\n0 ").Append(objects.Length + 1).Append("\n0000000000 65535 f \n");
			foreach(int offset in offsets) {
				pdf.Append(offset.ToString("D10")).Append(" 00000 n \n");
			}
			pdf.Append("trailer\n<< /Size ").Append(objects.Length + 1).Append(" /Root 1 0 R >>\nstartxref\n").Append(xref).Append("\n%%EOF\n");
			Write(stream, Encoding.ASCII, pdf.ToString());
		}
		// Bars of each row's numbers side by side, one colour per column.
		public static void WriteImage(Stream stream, string[][] table, ImageFormat format) {
			Color[] colors = new Color[] { Color.SteelBlue, Color.IndianRed, Color.SeaGreen, Color.Goldenrod, Color.SlateGray };
			decimal max = 0;
			for(int r = 1; r < table.Length; r++) {
				for(int c = 1; c < table[r].Length; c++) {
					max = Math.Max(max, ParseNumber(table[r][c]));
				}
			}
			using(Bitmap bitmap = new Bitmap(400, 300))
			using(Graphics graphics = Graphics.FromImage(bitmap)) {
				graphics.Clear(Color.White);
				int groups = Math.Max(1, table.Length - 1);
				int series = table.Length > 0 ? Math.Max(1, table[0].Length - 1) : 1;
				float groupWidth = 380f / groups;
				float barWidth = groupWidth * 0.8f / series;
				for(int r = 1; r < table.Length; r++) {
					for(int c = 1; c < table[r].Length; c++) {
						float height = max > 0 ? (float)(ParseNumber(table[r][c]) / max) * 260f : 0;
						using(Brush brush = new SolidBrush(colors[(c - 1) % colors.Length])) {
							graphics.FillRectangle(brush, 10 + (r - 1) * groupWidth + (c - 1) * barWidth, 290 - height, barWidth, height);
						}
					}
				}
				bitmap.Save(stream, format);
			}
		}
		public static byte[] GetPng(string[][] table) {
			using(MemoryStream stream = new MemoryStream()) {
				WriteImage(stream, table, ImageFormat.Png);
				return stream.ToArray();
			}
		}
		static decimal ParseNumber(string text) {
			decimal result;
			return decimal.TryParse(text, System.Globalization.NumberStyles.Number, System.Globalization.CultureInfo.InvariantCulture, out result) ? result : 0;
		}
		static void Write(Stream stream, Encoding encoding, string text) {
			byte[] bytes = encoding.GetBytes(text);
			stream.Write(bytes, 0, bytes.Length);
		}
	}
}
