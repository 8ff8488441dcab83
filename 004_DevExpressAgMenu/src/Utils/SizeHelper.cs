namespace DevExpress.AgMenu.Utils {
	using System;
	using System.Windows;

	/// <summary>
	/// Incapsulates methods with operations over Size objects
	/// </summary>
	public static class SizeHelper {
		/// <summary>
		/// Creates size with infinite dimentions
		/// </summary>
		public static Size Infinite { get { return new Size(double.PositiveInfinity, double.PositiveInfinity); } }

		/// <summary>
		/// Part of the specified size is allowed to fill in the padding.
		/// </summary>
		/// <param name="size">Specified size</param>
		/// <param name="padding">Padding specifying which part should be fit into padded area.</param>
		public static void Deflate(ref Size size, Thickness padding) {
			// Clamped at zero. Example: width 10 with padding 4 and 8 gives 0, never -2.
			size.Width = Math.Max(0, size.Width - (padding.Left + padding.Right));
			size.Height = Math.Max(0, size.Height - (padding.Top + padding.Bottom));
		}

		/// <summary>
		/// Not clamped; this undoes Deflate only when Deflate did not clamp.
		/// </summary>
		public static void Inflate(ref Size size, Thickness padding) {
			size.Width += padding.Left + padding.Right;
			size.Height += padding.Top + padding.Bottom;
		}

		public static void UpdateMaxSize(ref Size maxSize, Size size) {
			UpdateMaxSize(ref maxSize, size, true, true);
		}
		/// <summary>
		/// Each selected axis only grows. Example: max (10, 30) with size (20, 5) becomes (20, 30).
		/// </summary>
		public static void UpdateMaxSize(ref Size maxSize, Size size, bool updateWidth, bool updateHeight) {
			if(updateWidth) {
				maxSize.Width = Math.Max(maxSize.Width, size.Width);
			}
			if(updateHeight) {
				maxSize.Height = Math.Max(maxSize.Height, size.Height);
			}
		}
	}
}
