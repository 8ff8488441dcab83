/*
 * Adjusts HTML report export for the web: when the browser is Internet Explorer older than version
 * 7, PNG images are shown through an AlphaImageLoader filter instead of the img source.
 */
using System;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using DevExpress.Web.ASPxClasses.Internal;
using DevExpress.XtraPrinting.Export.Web;
using DevExpress.XtraPrinting;
using DevExpress.Web.ASPxClasses;
using DevExpress.XtraPrinting.Native;

namespace DevExpress.XtraReports.Web.Native {
	public class HtmlWebExportContext : HtmlExportContext {
		public HtmlWebExportContext(PrintingSystem ps, IScriptContainer scriptContainer, IImageRepository imageRepository)
			: base(ps, scriptContainer, imageRepository) {
		}			

		protected override void FixPngCore(Control imageContainer, HtmlImage htmlImage) {
			// For any other browser the image is left unchanged.
			if (RenderUtils.IsIEVersionLessThan7) {
				// Each backslash in the path is doubled before the path goes inside the quoted src
				// argument of the filter.
				string src = htmlImage.Src.Replace(@"\", @"\\");
				htmlImage.Style.Add("filter", "progid:DXImageTransform.Microsoft.AlphaImageLoader(src='" + src + "',sizingMethod='scale')");
				// The blank GIF replaces the source, so the image appears only through the filter.
				htmlImage.Src = GetBlankGifSrc();
			}
		}
	}
}
