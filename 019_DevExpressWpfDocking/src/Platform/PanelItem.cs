/*
 * Adapts docking visuals to the layout core's element types: panes and documents become panel
 * elements, groups and floating groups become group elements, and tab and document containers
 * become tabbed elements. Each one also implements IViewElement by keeping the UI element, the
 * view it is measured against and the owning DockPaneContainer, and each calls
 * SetLayoutingEnabled(false) when it is built. The layout core gets an info object from
 * PanelItemInfo.cs through CreateViewInfo or CreateGroupInfo, and a ViewItemHitInfo for each hit
 * test. Location is Element's origin translated into View, or into a FloatPanePresenter's inner
 * Element; size is Element's RenderSize.
 */
using DevExpress.Wpf.Layout.Core.Sizing;
using DevExpress.Wpf.Docking.VisualElements;
using DevExpress.Wpf.Layout.Core;
using System.Windows;

namespace DevExpress.Wpf.Docking.Platform
{
    //-------------------------------------------------------------
    public class PanelItem : BasePanelElement<DockPane>, IViewElement
    {
        /// <summary>
        /// The pane visual. It is also passed to the base as a DockPane, which gives the base null
        /// when the visual is some other UIElement.
        /// </summary>
        UIElement paneCore;
        /// <summary>
        /// The visual that CalcViewLocation measures Element against.
        /// </summary>
        UIElement viewCore;
        DockPaneContainer containerCore;

        public PanelItem(UIElement uiElement, UIElement view, DockPaneContainer container)
            : base(uiElement as DockPane)
        {
            this.paneCore = uiElement;
            this.viewCore = view;
            this.containerCore = container;
            // Every item type in this file is created with layouting disabled.
            SetLayoutingEnabled(false);
        }

        protected override void OnDispose()
        {
            // Drops the references to the visuals and the container before the base class
            // disposes.
            paneCore = null;
            viewCore = null;
            containerCore = null;
            base.OnDispose();
        }

        protected override BaseElementInfo<DockPane> CreateViewInfo()
        {
            return new PanelItemInfo(this);
        }

        protected override BaseSizeableElementHitInfo<DockPane> CreateHitInfo(Point pt)
        {
            return new ViewItemHitInfo(pt);
        }

        public UIElement View
        {
            get
            {
                return viewCore;
            }
        }
        public UIElement Element
        {
            get
            {
                return paneCore;
            }
        }
        public DockPaneContainer Container
        {
            get
            {
                return containerCore;
            }
        }

        #region IViewElement Members

        public virtual Point CalcViewLocation()
        {
            // Offset of Element's top-left corner within View; if Element sits 40 right and 25
            // down inside View, this is (40, 25).
            Point pt = Element.TranslatePoint(new Point(0, 0), View);
            // For a floating presenter the offset is measured against its inner Element instead,
            // and that replaces the first result.
            if (View is FloatPanePresenter)
                pt = Element.TranslatePoint(new Point(0, 0), ((FloatPanePresenter)View).Element);
            return pt;
        }

        public virtual Size CalcViewSize()
        {
            // The rendered size from the last layout pass; it is zero before the element has been
            // arranged.
            return Element.RenderSize;
        }
        #endregion
    }

    //-------------------------------------------------------------
    public class GroupItem : BaseGroupElement<DockPane>, IViewElement
    {
        UIElement uiElementCore;
        UIElement viewCore;
        DockPaneContainer containerCore;

        public GroupItem(LayoutType type, UIElement uiElement, UIElement view, DockPaneContainer container)
            : base(type)
        {
            this.uiElementCore = uiElement;
            this.viewCore = view;
            this.containerCore = container;
            SetLayoutingEnabled(false);
        }

        protected override void OnDispose()
        {
            uiElementCore = null;
            viewCore = null;
            base.OnDispose();
        }

        protected override BaseGroupInfo<DockPane> CreateGroupInfo(LayoutType type)
        {
            return new GroupItemInfo(this);
        }

        protected override BaseSizeableElementHitInfo<DockPane> CreateHitInfo(Point pt)
        {
            return new ViewItemHitInfo(pt);
        }

        public UIElement View
        {
            get
            {
                return viewCore;
            }
        }
        public UIElement Element
        {
            get
            {
                return uiElementCore;
            }
        }
        public DockPaneContainer Container
        {
            get
            {
                return containerCore;
            }
        }

        #region IViewElement Members

        public virtual Point CalcViewLocation()
        {
            Point pt = Element.TranslatePoint(new Point(0, 0), View);
            if (View is FloatPanePresenter)
                pt = Element.TranslatePoint(new Point(0, 0), ((FloatPanePresenter)View).Element);
            return pt;
        }

        public virtual Size CalcViewSize()
        {
            return Element.RenderSize;
        }
        #endregion
    }

    //-------------------------------------------------------------
    public class FloatGroupItem : GroupItem
    {
        public FloatGroupItem(LayoutType type, UIElement uiElement, UIElement view, DockPaneContainer container)
            : base(type, uiElement, view, container)
        {
        }

        /// <summary>
        /// Gives floating groups an info object that hit-tests the presenter's inner element.
        /// </summary>
        protected override BaseGroupInfo<DockPane> CreateGroupInfo(LayoutType type)
        {
            return new FloatGroupItemInfo(this);
        }
        #region IViewElement Members

        /// <summary>
        /// Always the origin, with no translation through View.
        /// </summary>
        public override Point CalcViewLocation()
        {
            return new Point(0, 0);
        }

        public override Size CalcViewSize()
        {
            // Element must be a FloatPanePresenter or the cast throws InvalidCastException; the
            // size is the presenter's FloatSize, not its RenderSize.
            return ((FloatPanePresenter)Element).FloatSize;
        }

        #endregion
    }

    //-------------------------------------------------------------
    public class TabbedItem : BaseTabbedElement<DockPane>, IViewElement
    {
        UIElement uiElementCore;
        UIElement viewCore;
        DockPaneContainer containerCore;

        public TabbedItem(UIElement uiElement, UIElement view, DockPaneContainer container)
            : base()
        {
            this.uiElementCore = uiElement;
            this.viewCore = view;
            this.containerCore = container;
            SetLayoutingEnabled(false);
        }
        /// <summary>
        /// All item types in this file create the same ViewItemHitInfo for a point.
        /// </summary>
        protected override BaseSizeableElementHitInfo<DockPane> CreateHitInfo(Point pt)
        {
            return new ViewItemHitInfo(pt);
        }

        protected override BaseElementInfo<DockPane> CreateViewInfo()
        {
            return new TabbedItemInfo(this);
        }

        public UIElement View
        {
            get
            {
                return viewCore;
            }
        }
        public UIElement Element
        {
            get
            {
                return uiElementCore;
            }
        }
        public DockPaneContainer Container
        {
            get
            {
                return containerCore;
            }
        }

        #region IViewElement Members

        public virtual Point CalcViewLocation()
        {
            Point pt = Element.TranslatePoint(new Point(0, 0), View);
            // Handles a float presenter the same way PanelItem and GroupItem do.
            if (View is FloatPanePresenter)
                pt = Element.TranslatePoint(new Point(0, 0), ((FloatPanePresenter)View).Element);
            return pt;
        }

        public virtual Size CalcViewSize()
        {
            return Element.RenderSize;
        }

        #endregion
        /// <summary>
        /// No page is reported as active; the method returns null for every TabbedItem.
        /// </summary>
        protected override DockPane GetActivePageCore()
        {
            return null;
        }
    }

    //-------------------------------------------------------------
    public class DocumentContainerItem : TabbedItem
    {
        public DocumentContainerItem(UIElement uiElement, UIElement view, DockPaneContainer container)
            : base(uiElement, view, container)
        {
        }

        /// <summary>
        /// Overrides the item type so the layout core sees a document container; construction and
        /// measuring come from TabbedItem.
        /// </summary>
        public override LayoutItemType ItemType
        {
            get
            {
                return LayoutItemType.DocumentContainer;
            }
        }

        protected override BaseElementInfo<DockPane> CreateViewInfo()
        {
            return new DocumentContainerItemInfo(this);
        }
    }

    //-------------------------------------------------------------
    public class DocumentItem : PanelItem
    {
        public DocumentItem(UIElement uiElement, UIElement view, DockPaneContainer container)
            : base(uiElement, view, container)
        {
        }
        /// <summary>
        /// Same as PanelItem except for the reported item type and its DocumentItemInfo.
        /// </summary>
        public override LayoutItemType ItemType
        {
            get
            {
                return LayoutItemType.Document;
            }
        }
        protected override BaseElementInfo<DockPane> CreateViewInfo()
        {
            return new DocumentItemInfo(this);
        }
    }
}
