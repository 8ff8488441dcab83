/*
 * Maps points between a pane element and its DockPaneContainer, and gives the container's own
 * bounds and a rectangle's center. RelativeToContainerForce returns true, so the "screen" points
 * these methods take and return are container-relative coordinates obtained with TranslatePoint.
 */
using System.Windows;

namespace DevExpress.Wpf.Docking.Platform
{
    public static class CoordinateHelper
    {
        static bool RelativeToContainerForce
        {
            get { return true; }
        }

        public static Point PointToScreen(DockPaneContainer container, UIElement element, Point elementPoint)
        {
            if (RelativeToContainerForce)
                return element
                    .TranslatePoint(elementPoint, container);
            return element.PointToScreen(elementPoint);
        }
        public static Point PointFromScreen(DockPaneContainer container, UIElement element, Point screenPoint)
        {
            if (RelativeToContainerForce)
                return container
                    .TranslatePoint(screenPoint, element);
            return element.PointFromScreen(screenPoint);
        }
        public static Rect GetContainerRect(DockPaneContainer container)
        {
            return new Rect(new Point(0,0), container.RenderSize);
        }

        public static Point GetCenter(Rect rect)
        {
            // Midpoint of the rectangle: for Left 10, Top 20, Width 100 and Height 50 this gives
            // (60, 45).
            return new Point(rect.Left + rect.Width * 0.5, rect.Top + rect.Height * 0.5);
        }
    }
}
