/*
 * Argument checks that throw on null, empty or wrongly typed values, eager helpers for sequences,
 * tag text for tests, and named image lookup. ImageLoader searches the embedded resources of every
 * non-dynamic loaded assembly and caches each result under the image name, with a separate key for
 * the disabled form. The disabled form is drawn as a gray, half-transparent copy of the found
 * image. ImageInfo.Empty stands for "no image", and misses are cached as Empty too.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Reflection;

namespace DevExpress.ExpressApp.Utils {
	public static partial class Guard {
		public static void ArgumentNotNull(object value, string argumentName) {
			if(value == null) {
				throw new ArgumentNullException(argumentName);
			}
		}
		public static void ArgumentNotNullOrEmpty(string value, string argumentName) {
			if(string.IsNullOrEmpty(value)) {
				throw new ArgumentException(string.Format("The '{0}' argument is empty", argumentName), argumentName);
			}
		}
		/// <summary>
		/// A null value passes; only a non-null value that is not an instance of the type throws.
		/// </summary>
		public static void ArgumentIs(Type type, object value, string argumentName) {
			if(value != null && !type.IsInstanceOfType(value)) {
				throw new ArgumentException(string.Format("The '{0}' argument is '{1}', not '{2}'", argumentName, value.GetType(), type), argumentName);
			}
		}
	}
	public static class Enumerator {
		/// <summary>
		/// The whole source is converted at the call into a new list, so converter exceptions
		/// surface here rather than during later enumeration.
		/// </summary>
		public static IEnumerable<TOut> Convert<TIn, TOut>(IEnumerable<TIn> source, Converter<TIn, TOut> converter) {
			List<TOut> result = new List<TOut>();
			foreach(TIn item in source) {
				result.Add(converter(item));
			}
			return result;
		}
		public static T Find<T>(IEnumerable<T> source, Predicate<T> match) {
			foreach(T item in source) {
				if(match(item)) {
					return item;
				}
			}
			// On a miss the result is default(T), so for reference types a miss looks the same as
			// a matched null.
			return default(T);
		}
		public static int Count<T>(IEnumerable<T> source) {
			int result = 0;
			foreach(T item in source) {
				result++;
			}
			return result;
		}
	}
	public static class EasyTestTagHelper {
		public const string TestField = "TestField";
		public static string FormatTestField(string fieldName) {
			// "Name" gives "TestField=Name".
			return string.Format("{0}={1}", TestField, fieldName);
		}
		public static string FormatTestAction(string actionName) {
			return string.Format("TestAction={0}", actionName);
		}
	}
	public partial class ImageInfo {
		/// <summary>
		/// Its image is null, so IsEmpty is true; the one shared instance is returned for every
		/// blank name or miss.
		/// </summary>
		public static readonly ImageInfo Empty = new ImageInfo(null, null);
		private readonly string imageName;
		private readonly Image image;
		public ImageInfo(string imageName, Image image) {
			this.imageName = imageName;
			this.image = image;
		}
		public string ImageName {
			get { return imageName; }
		}
		public Image Image {
			get { return image; }
		}
		public bool IsEmpty {
			get { return image == null; }
		}
	}
	// Images by name from the loaded assemblies' embedded "<name>.png" (or .gif, .ico, .bmp)
	// resources; a large image is "<name>_32x32"; the disabled form is drawn from the image.
	public class ImageLoader {
		/// <summary>
		/// The setter can swap the shared loader, and each loader keeps its own cache.
		/// </summary>
		private static ImageLoader instance = new ImageLoader();
		private static readonly string[] extensions = { ".png", ".gif", ".ico", ".bmp" };
		private readonly Dictionary<string, ImageInfo> cache = new Dictionary<string, ImageInfo>();
		public static ImageLoader Instance {
			get { return instance; }
			set { instance = value; }
		}
		private Image LoadImage(string imageName) {
			foreach(Assembly assembly in AppDomain.CurrentDomain.GetAssemblies()) {
				if(assembly.IsDynamic) {
					continue;
				}
				foreach(string resourceName in assembly.GetManifestResourceNames()) {
					foreach(string extension in extensions) {
						// The leading dot means "Save" matches "App.Images.Save.png" but not
						// "App.QuickSave.png", in any case. The first resource that ends with any
						// listed extension wins, so extension order only ranks within one resource
						// name.
						if(resourceName.EndsWith("." + imageName + extension, StringComparison.OrdinalIgnoreCase)) {
							using(Stream stream = assembly.GetManifestResourceStream(resourceName)) {
								// Copying into a new Bitmap lets the resource stream be closed,
								// which an image from Image.FromStream would otherwise still need.
								return new Bitmap(Image.FromStream(stream));
							}
						}
					}
				}
			}
			return null;
		}
		public ImageInfo GetImageInfo(string imageName, bool enabled) {
			if(string.IsNullOrEmpty(imageName)) {
				return ImageInfo.Empty;
			}
			// "Save" and "Save#disabled" are cached separately, so each form is built once.
			string key = imageName + (enabled ? string.Empty : "#disabled");
			ImageInfo result;
			if(!cache.TryGetValue(key, out result)) {
				Image image = LoadImage(imageName);
				if(image != null && !enabled) {
					Bitmap disabled = new Bitmap(image.Width, image.Height);
					using(Graphics graphics = Graphics.FromImage(disabled)) {
						ImageAttributes attributes = new ImageAttributes();
						// Each output R, G and B becomes 0.3R + 0.59G + 0.11B, and alpha is
						// halved; an opaque pure red pixel (255, 0, 0, 255) becomes about (77, 77,
						// 77, 128).
						attributes.SetColorMatrix(new ColorMatrix(new float[][] {
							new float[] { 0.3f, 0.3f, 0.3f, 0, 0 }, new float[] { 0.59f, 0.59f, 0.59f, 0, 0 }, new float[] { 0.11f, 0.11f, 0.11f, 0, 0 },
							new float[] { 0, 0, 0, 0.5f, 0 }, new float[] { 0, 0, 0, 0, 1 } }));
						graphics.DrawImage(image, new Rectangle(0, 0, image.Width, image.Height), 0, 0, image.Width, image.Height, GraphicsUnit.Pixel, attributes);
					}
					image = disabled;
				}
				// A miss is cached as Empty, so the assemblies are not scanned again for that key.
				result = image != null ? new ImageInfo(imageName, image) : ImageInfo.Empty;
				cache[key] = result;
			}
			return result;
		}
		public ImageInfo GetImageInfo(string imageName) {
			return GetImageInfo(imageName, true);
		}
		public ImageInfo GetLargeImageInfo(string imageName) {
			// "Save" tries "Save_32x32" first and falls back to the enabled "Save"; a blank name
			// ends as Empty either way.
			ImageInfo result = string.IsNullOrEmpty(imageName) ? ImageInfo.Empty : GetImageInfo(imageName + "_32x32");
			return result.IsEmpty ? GetImageInfo(imageName) : result;
		}
	}
}
