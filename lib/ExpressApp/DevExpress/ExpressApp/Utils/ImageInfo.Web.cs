using System;

namespace DevExpress.ExpressApp.Utils {
	public partial class ImageInfo {
		/// <summary>
		/// The address a web page loads the image from: UrlFormat with the image name; the web
		/// application sets UrlFormat to its image handler.
		/// </summary>
		public static string UrlFormat = "ImageResource.axd?name={0}";
		public string ImageUrl {
			get { return IsEmpty ? string.Empty : string.Format(UrlFormat, Uri.EscapeDataString(ImageName)); }
		}
		public int Width {
			get { return IsEmpty ? 0 : Image.Width; }
		}
		public int Height {
			get { return IsEmpty ? 0 : Image.Height; }
		}
	}
}
