/*
 * Places a rectangle of a given size inside a target rectangle according to an Alignment value.
 * Arrange returns the target unchanged for Fill; otherwise it combines a horizontal offset from
 * GetLeft with a vertical offset from GetTop, and each defaults to the target's leading edge.
 */
using System.Windows;
using DevExpress.Wpf.Layout.Core.Sizing;

namespace DevExpress.Wpf.Layout.Core.Dragging {
    public static class PlacementHelper {
        /// <summary>
        /// For a 100x50 size in target (0,0,300,200) with BottomRight, left = 300-100 = 200 and top
        /// = 200-50 = 150, giving (200,150,100,50). The size is never clipped, so a size larger
        /// than the target extends past it.
        /// </summary>
        public static Rect Arrange(Size size, Rect targetRect, Alignment alignment) {
            if(alignment == Alignment.Fill)
                return targetRect;
            double left = GetLeft(size.Width, targetRect, alignment);
            double top = GetTop(size.Height, targetRect, alignment);
            return new Rect(new Point(left, top), size);
        }
        private static double GetLeft(double width, Rect targetRect, Alignment alignment) {
            // Any alignment not listed below, including the Left ones, keeps the target's left
            // edge.
            double left = targetRect.Left;
            switch(alignment) {
                case Alignment.TopCenter:
                case Alignment.MiddleCenter:
                case Alignment.BottomCenter:
                    left = MathHelper.CenterRange(targetRect.Left, targetRect.Width, width);
                    break;
                case Alignment.TopRight:
                case Alignment.MiddleRight:
                case Alignment.BottomRight:
                    left = targetRect.Right - width;
                    break;
            }
            return left;
        }
        private static double GetTop(double height, Rect targetRect, Alignment alignment) {
            // Top alignments, and any others not listed, keep the target's top edge.
            double top = targetRect.Top;
            switch(alignment) {
                case Alignment.MiddleCenter:
                case Alignment.MiddleLeft:
                case Alignment.MiddleRight:
                    top = MathHelper.CenterRange(targetRect.Top, targetRect.Height, height);
                    break;
                case Alignment.BottomCenter:
                case Alignment.BottomLeft:
                case Alignment.BottomRight:
                    top = targetRect.Bottom - height;
                    break;
            }
            return top;
        }
    }

}
