/*
 * Turns images into bytes and MD5 hex strings so image content can be compared by a short string.
 * An image is saved in its own raw format when an encoder exists for that format, otherwise as
 * BMP, and the resulting bytes are hashed.
 */
using System;
using System.Drawing;
using System.Web.UI;
using System.IO;
using System.Drawing.Imaging;
using System.Security.Cryptography;
using System.Text;

namespace DevExpress.ExpressApp.Web
{
	public class WebImageHelper
	{
		public static ImageFormat FindAppropriateImageFormat(ImageFormat imageFormat) {
			ImageFormat result = null;
			foreach(ImageCodecInfo encoder in ImageCodecInfo.GetImageEncoders()) {
				if(imageFormat.Guid == encoder.FormatID) {
					result = imageFormat;
				}
			}
			// Formats with no matching encoder fall back to Bmp, and so does MemoryBmp.
			if(result == null || result == ImageFormat.MemoryBmp) {
				result = ImageFormat.Bmp;
			}
			return result;
		}
		public static byte[] ConvertImageToByteArray(Image image) {
			using(MemoryStream ms = new MemoryStream()) {
				image.Save(ms, FindAppropriateImageFormat(image.RawFormat));
				return ms.ToArray();
			}
		}
		public static string GetImageHash(Image image) {
			string imageHash = string.Empty;
			// A null image yields an empty string instead of a hash.
			if(image != null) {
				byte[] imageBytes = WebImageHelper.ConvertImageToByteArray(image);
				imageHash = WebImageHelper.GetHashString(imageBytes);
			}
			return imageHash;
		}
		public static string GetHashString(byte[] arrayToHash) {
			MD5 md5 = MD5.Create();
			string hash = "";
			foreach(byte b in md5.ComputeHash(arrayToHash)) {
				// Each byte is written as unpadded uppercase hex, so 0x0A gives "A" and 0xAB gives
				// "AB". The resulting string's length therefore varies.
				hash += b.ToString("X");
			}
			return hash;
		}
		public static string GetHashString(string stringToHash) {
			return GetHashString(Encoding.UTF8.GetBytes(stringToHash));
		}
	}
}
