namespace DevExpress.AgMenu.Utils
{
	using System.Windows;
	using System.Windows.Controls;

	/// <summary>
	/// Provides a set of Side extension methods.
	/// </summary>
	public static class SideExtentions {
		/// <summary>
		/// Returns the element's horizontal alignment within the margins of its parent element relative to the specified side.
		/// </summary>
		/// <param name="side">A member of the Side enumeration, specifying the element's side.</param>
		/// <returns>One of the HorizontalAlignment values, specifying the element's horizontal alignment.</returns>
		public static HorizontalAlignment GetHorizontalAlignment(this Side side) {
			// Left and Right align to that edge; every other side stretches horizontally.
			if(side.GetOrientation() == Orientation.Horizontal)
				return side.IsStart() ? HorizontalAlignment.Left : HorizontalAlignment.Right;
			return HorizontalAlignment.Stretch;
		}
		/// <summary>
		/// Returns the element's vertical alignment within the margins of its parent element relative to the specified side.
		/// </summary>
		/// <param name="side">A member of the Side enumeration, specifying the element's side.</param>
		/// <returns>One of the VerticalAlignment values, specifying the element's vertical alignment.</returns>
		public static VerticalAlignment GetVerticalAlignment(this Side side) {
			// Top and Bottom align to that edge; every other side stretches vertically.
			if(side.GetOrientation() == Orientation.Vertical)
				return side.IsStart() ? VerticalAlignment.Top : VerticalAlignment.Bottom;
			return VerticalAlignment.Stretch;
		}
		/// <summary>
		/// Gets the element's orientation relative to the specified side.
		/// </summary>
		/// <param name="side">A member of the Side enumeration, specifying the element's side.</param>
		public static Orientation GetOrientation(this Side side) {
			// Any value other than Left or Right counts as vertical.
			switch(side) {
				case Side.Left: case Side.Right:
					return Orientation.Horizontal;
				default:
					return Orientation.Vertical;
			}
		}
		/// <summary>
		/// Determines whether the element is placed near the start of its parent, relative to the specified side.
		/// </summary>
		/// <param name="side">A member of the Side enumeration, specifying the element's side.</param>
		/// <returns>true if an element is placed near its parent's start; otherwise, false.</returns>
		public static bool IsStart(this Side side) {
			// A value that is none of the four sides is neither start nor end.
			return side == Side.Left || side == Side.Top;
		}
		/// <summary>
		/// Determines whether the element is placed near the end of its parent, relative to the specified side.
		/// </summary>
		/// <param name="side">A member of the Side enumeration, specifying the element's side.</param>
		/// <returns>true if an element is placed near its parent's end; otherwise, false.</returns>
		public static bool IsEnd(this Side side) {
			return side == Side.Right || side == Side.Bottom;
		}
	}
}
