using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Text;

namespace DevExpress.ExpressApp.Utils {
	public static partial class Guard {
		public static void ArgumentNotNull(object value, string name) {
			if(value == null) {
				throw new ArgumentNullException(name);
			}
		}
		public static void ArgumentIs(Type type, object value, string name) {
			ArgumentNotNull(value, name);
			if(!type.IsInstanceOfType(value)) {
				throw new ArgumentException(string.Format("The '{0}' argument is {1}, not {2}", name, value.GetType(), type), name);
			}
		}
	}
	public class ImageInfo {
		public static readonly ImageInfo Empty = new ImageInfo(null);
		private readonly Image image;
		public ImageInfo(Image image) {
			this.image = image;
		}
		public Image Image {
			get { return image; }
		}
		public bool IsEmpty {
			get { return image == null; }
		}
	}
	// Images by name from the embedded "Images" resources of the loaded assemblies: Name.png,
	// and Name_32x32.png for the large one.
	public class ImageLoader {
		private static ImageLoader instance = new ImageLoader();
		private readonly Dictionary<string, ImageInfo> cache = new Dictionary<string, ImageInfo>();
		public static ImageLoader Instance {
			get { return instance; }
			set { instance = value; }
		}
		private ImageInfo Find(string resourceFileName) {
			ImageInfo result;
			if(cache.TryGetValue(resourceFileName, out result)) {
				return result;
			}
			result = ImageInfo.Empty;
			foreach(Assembly assembly in AppDomain.CurrentDomain.GetAssemblies()) {
				if(assembly.IsDynamic) {
					continue;
				}
				foreach(string name in assembly.GetManifestResourceNames()) {
					if(name.EndsWith(".Images." + resourceFileName, StringComparison.OrdinalIgnoreCase)) {
						using(Stream stream = assembly.GetManifestResourceStream(name)) {
							result = new ImageInfo(new Bitmap(Image.FromStream(stream)));
						}
					}
				}
			}
			cache[resourceFileName] = result;
			return result;
		}
		public ImageInfo GetImageInfo(string imageName) {
			return string.IsNullOrEmpty(imageName) ? ImageInfo.Empty : Find(imageName + ".png");
		}
		public ImageInfo GetLargeImageInfo(string imageName) {
			return string.IsNullOrEmpty(imageName) ? ImageInfo.Empty : Find(imageName + "_32x32.png");
		}
	}
	// The tag an automated test finds a control by: the text without its spaces and symbols.
	public static class EasyTestTagHelper {
		public static string FormatTestField(string text) {
			StringBuilder result = new StringBuilder();
			foreach(char c in text.Trim()) {
				if(char.IsLetterOrDigit(c) || c == '_') {
					result.Append(c);
				}
			}
			return result.ToString();
		}
	}
}
