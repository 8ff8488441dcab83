/*
 * Builds embedded-resource names for command images and loads them as images from a given
 * assembly. A name is a fixed namespace prefix, then the image name, then a size suffix and the
 * .png extension. For example, an image name of Day gives
 * DevExpress.XtraScheduler.Images.Day16x16.png for the small size and Day32x32.png for the large
 * one.
 */
#region using
using System.Drawing;
using DevExpress.XtraScheduler.Commands;
using System.IO;
using System.Reflection;
#endregion

namespace DevExpress.XtraScheduler.Native {
	#region ResourceImageLoader
	public class ResourceImageLoader {
		public static Image LoadSmallImage(string imageName, Assembly asm) {
			return CreateBitmapFromResources(GetSmallImageName(imageName), asm);
		}
		public static Image LoadLargeImage(string imageName, Assembly asm) {
			return CreateBitmapFromResources(GetLargeImageName(imageName), asm);
		}
		internal static Image CreateBitmapFromResources(string name, Assembly asm) {
			Stream stream = asm.GetManifestResourceStream(name);
			Image result = Image.FromStream(stream);
			return result;
		}
		internal static string GetSmallImageName(string imageName) {
			return GetImageName(imageName, "16x16");
		}
		internal static string GetLargeImageName(string imageName) {
			return GetImageName(imageName, "32x32");
		}
		public static string GetImageName(string imageName, string size) {
			return string.Format("DevExpress.XtraScheduler.Images.{0}{1}.png", imageName, size);
		}
	}
	#endregion
}
