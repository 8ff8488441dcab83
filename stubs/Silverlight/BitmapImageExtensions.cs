// Stand-in for the Silverlight runtime: BitmapImage.SetSource(Stream) decodes an image from a
// stream, which WPF does through StreamSource.
using System.IO;

namespace System.Windows.Media.Imaging {
	public static class SilverlightBitmapImageExtensions {
		public static void SetSource(this BitmapImage image, Stream streamSource) {
			image.BeginInit();
			image.CacheOption = BitmapCacheOption.OnLoad;
			image.StreamSource = streamSource;
			image.EndInit();
		}
	}
}
