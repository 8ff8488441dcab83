/*
 * Turns docking layout items into sizeable wrapper elements, then feeds view geometry and hit
 * tests between WPF visuals and those wrappers. CreateElement switches on the item's type, and for
 * groups on its orientation, to choose a wrapper class. Every wrapper gets the item's UI element,
 * the view and the container. UpdateElementViewInfo moves and resizes a wrapper from its computed
 * view location and size, then arranges its view info. CalcHitInfoCore hit-tests a point, reads
 * the hit visual's HitTestType value and maps it onto sizeable-element hit codes; the class holds
 * no state.
 */
using DevExpress.Wpf.Layout.Core.Base;
using DevExpress.Wpf.Layout.Core.Sizing;
using System.Windows;
using System.Windows.Media;
using D = DevExpress.Wpf.Docking.VisualElements;
using DevExpress.Wpf.Docking.Base;
using DevExpress.Wpf.Docking.VisualElements;
using DevExpress.Wpf.Layout.Core;
using System.Windows.Controls;

namespace DevExpress.Wpf.Docking.Platform
{
    public static class ViewElementHelper
    {
        public static void UpdateElementViewInfo<T>(IViewElement element)
                where T : class
        {
            CalculateContainerRect<T>(element);
        }

        private static void CalculateContainerRect<T>(IViewElement viewElement)
            where T : class
        {
            // The same object is used in two roles: location and size are computed through its
            // IViewElement side and applied through its BaseSizeableElement<T> side.
            BaseSizeableElement<T> element = viewElement as BaseSizeableElement<T>;

            // Move, resize and arrange all run between BeginUpdate and CancelUpdate, so the three
            // changes sit inside one update bracket.
            element.BeginUpdate();

            element.Move(viewElement.CalcViewLocation());
            element.Resize(viewElement.CalcViewSize());
            // Arrange reads ViewSize after Resize has set it; running it before Resize would lay
            // out with the previous size.
            element.ViewInfo.Arrange(element.ViewSize);

            element.CancelUpdate();
        }

        public static void CalcHitInfoCore(UIElement viewElement, BaseSizeableElementHitInfo<D::DockPane> hi, Point pt)
        {
            // Only a ViewItemHitInfo offers CheckAndSetHitTest, so any other hit info is returned
            // untouched.
            ViewItemHitInfo ahi = hi as ViewItemHitInfo;

            if (ahi == null)
                return;

            HitTestResult res = GetHitResult(viewElement, pt);

            // VisualTreeHelper.HitTest gives null when nothing is under the point, and then no hit
            // code is set.
            if (res != null && res.VisualHit != null)
            {
                // The value is read from the hit visual itself, not from its ancestors; a visual
                // without the property set yields the property's default.
                HitTestType hitTest = (HitTestType)res.VisualHit.GetValue(D::DockPane.HitTestTypeProperty);

                /* closeButton, captionButton */
                ahi.CheckAndSetHitTest(HitTestType.CloseButton, hitTest, BaseSizeableElementHitTest.CaptionButton);
                // Each call pairs a visual hit type with a sizeable-element code: Header to
                // Caption, Content to Client, Border to Border, CloseButton to CaptionButton.
                ahi.CheckAndSetHitTest(HitTestType.Header, hitTest, BaseSizeableElementHitTest.Caption);
                ahi.CheckAndSetHitTest(HitTestType.Content, hitTest, BaseSizeableElementHitTest.Client);
                ahi.CheckAndSetHitTest(HitTestType.Border, hitTest, BaseSizeableElementHitTest.Border);
            }
        }

        private static HitTestResult GetHitResult(UIElement view, Point hitPoint)
        {
            // The point must be in the view's own coordinate space, and the result holds the
            // topmost visual hit there.
            return VisualTreeHelper.HitTest(view, hitPoint);
        }

        private static void Assert(UIElement itemElement, UIElement viewElement)
        {
        }

        public static ILayoutWrapper<D::DockPane> CreateElement(BaseLayoutItem item, UIElement uiElement, UIElement view, DockPaneContainer container)
        {
            Assert(uiElement, view);

            ILayoutWrapper<D::DockPane> element = null;

            // An item type with no case here leaves element as null, and null is returned.
            switch (item.ItemType)
            {
                case LayoutItemType.Panel:
                    element = CreatePanelElement(uiElement, view, container);
                    break;
                case LayoutItemType.Group:
                    // Horizontal orientation builds a row group, and any other orientation builds
                    // a column, e.g. Vertical gives LayoutType.Vertical.
                    bool isRow = ((LayoutGroup)item).Orientation == System.Windows.Controls.Orientation.Horizontal;
                    element = CreateBaseGroupElement(isRow, uiElement, view, container);
                    break;
                case LayoutItemType.FloatGroup:
                    // Float groups follow the same orientation rule but are wrapped in
                    // FloatGroupItem instead of GroupItem.
                    bool isFloatRow = ((LayoutFloatGroup)item).Orientation == System.Windows.Controls.Orientation.Horizontal;
                    element = CreateBaseFloatGroupElement(isFloatRow, uiElement, view, container);
                    break;
                case LayoutItemType.TabbedGroup:
                    element = CreateTabbedElement(uiElement, view, container);
                    break;
                case LayoutItemType.DocumentPanel:
                    element = CreateDocumentElement(uiElement, view, container);
                    break;
                case LayoutItemType.DocumentGroup:
                    element = CreateDocumentContainerElement(uiElement, view, container);
                    break;
            }

            return element;
        }
        /// <summary>
        /// Each factory below passes its three arguments straight to a wrapper constructor and does
        /// no other work.
        /// </summary>
        private static BasePanelElement<D::DockPane> CreatePanelElement(UIElement itemElement, UIElement view, DockPaneContainer container)
        {
            return new PanelItem(itemElement, view, container);
        }

        private static ILayoutWrapper<D::DockPane> CreateBaseGroupElement(bool isRow, UIElement itemElement, UIElement view, DockPaneContainer container)
        {
            if (isRow)
                return CreateRowGroup(itemElement, view, container);
            else
                return CreateColumnGroup(itemElement, view, container);
        }

        /// <summary>
        /// Rows and columns are the same GroupItem type, set apart only by the LayoutType given to
        /// it.
        /// </summary>
        private static BaseGroupElement<D::DockPane> CreateRowGroup(UIElement itemElement, UIElement view, DockPaneContainer container)
        {
            return new GroupItem(LayoutType.Horizontal, itemElement, view, container);
        }

        private static BaseGroupElement<D::DockPane> CreateColumnGroup(UIElement itemElement, UIElement view, DockPaneContainer container)
        {
            return new GroupItem(LayoutType.Vertical, itemElement, view, container);
        }

        private static ILayoutWrapper<D::DockPane> CreateBaseFloatGroupElement(bool isRow, UIElement itemElement, UIElement view, DockPaneContainer container)
        {
            if (isRow)
                return CreateFloatRowGroup(itemElement, view, container);
            else
                return CreateFloatColumnGroup(itemElement, view, container);
        }

        private static BaseGroupElement<D::DockPane> CreateFloatRowGroup(UIElement itemElement, UIElement view, DockPaneContainer container)
        {
            return new FloatGroupItem(LayoutType.Horizontal, itemElement, view, container);
        }

        private static BaseGroupElement<D::DockPane> CreateFloatColumnGroup(UIElement itemElement, UIElement view, DockPaneContainer container)
        {
            return new FloatGroupItem(LayoutType.Vertical, itemElement, view, container);
        }

        private static ILayoutWrapper<D::DockPane> CreateTabbedElement(UIElement itemElement, UIElement view, DockPaneContainer container)
        {
            return new TabbedItem(itemElement, view, container);
        }

        /// <summary>
        /// Document panels share the BasePanelElement return type with ordinary panels but are
        /// built as DocumentItem.
        /// </summary>
        private static BasePanelElement<D::DockPane> CreateDocumentElement(UIElement itemElement, UIElement view, DockPaneContainer container)
        {
            return new DocumentItem(itemElement, view, container);
        }

        /// <summary>
        /// A DocumentGroup item is wrapped as a DocumentContainerItem.
        /// </summary>
        private static ILayoutWrapper<D::DockPane> CreateDocumentContainerElement(UIElement itemElement, UIElement view, DockPaneContainer container)
        {
            return new DocumentContainerItem(itemElement, view, container);
        }
    }
}
