using System;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using DevExpress.XtraPrinting.Native;

namespace DevExpress.XtraPrinting.Export.Web {
	/// <summary>
	/// What an HTML export of a document works with: the document, the page taking its scripts
	/// and the store of its images. FixPng lets a host fix the display of PNG images for browsers
	/// that need it; this base leaves them as they are.
	/// </summary>
	public class HtmlExportContext {
		readonly PrintingSystem printingSystem;
		readonly IScriptContainer scriptContainer;
		readonly IImageRepository imageRepository;
		string blankGifUrl = "blank.gif";
		public HtmlExportContext(PrintingSystem ps, IScriptContainer scriptContainer, IImageRepository imageRepository) {
			this.printingSystem = ps;
			this.scriptContainer = scriptContainer;
			this.imageRepository = imageRepository;
		}
		public PrintingSystem PrintingSystem { get { return printingSystem; } }
		public IScriptContainer ScriptContainer { get { return scriptContainer; } }
		public IImageRepository ImageRepository { get { return imageRepository; } }
		/// <summary>
		/// The URL of a transparent 1x1 GIF on the site.
		/// </summary>
		public string BlankGifUrl { get { return blankGifUrl; } set { blankGifUrl = value; } }
		/// <summary>
		/// Called for each exported image; only PNG images are handed to FixPngCore.
		/// </summary>
		public void FixPng(Control imageContainer, HtmlImage htmlImage) {
			if (htmlImage.Src != null && htmlImage.Src.EndsWith(".png", StringComparison.OrdinalIgnoreCase))
				FixPngCore(imageContainer, htmlImage);
		}
		protected virtual void FixPngCore(Control imageContainer, HtmlImage htmlImage) {
		}
		protected string GetBlankGifSrc() {
			return blankGifUrl;
		}
	}
}
