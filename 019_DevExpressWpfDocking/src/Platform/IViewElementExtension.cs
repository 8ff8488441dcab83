/*
 * Reads the layout item stored in DockPaneContainer.LayoutItemProperty on a view element's visual,
 * and returns null for a null element.
 */
using System.Windows;
using DevExpress.Wpf.Layout.Core;

namespace DevExpress.Wpf.Docking.Platform
{
    public static class IViewElementExtension
    {
        public static BaseLayoutItem GetItem(this IViewElement e)
        {
            if (e == null)
                return null;
            return (BaseLayoutItem)e.Element.GetValue(DockPaneContainer.LayoutItemProperty);
        }
    }
}
