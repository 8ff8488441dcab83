/*
 * Supplies the per-item info objects that hit-test and track pressed state for the items in
 * PanelItem.cs, plus the hit-info type they share. Each info reads its owner through OwnerCore,
 * converts a view point with the owner's ToElementPoint, and hands it to
 * ViewElementHelper.CalcHitInfoCore together with the owner's Element. The panel, group and tabbed
 * infos also copy a pressed close button into DockPane's IsCloseButtonPressed attached value, and
 * clear it when states are cleared without saving. None of these infos report rectangles, because
 * HasRectsCore is false.
 */
using DevExpress.Wpf.Layout.Core.Sizing;
using DevExpress.Wpf.Layout.Core;
using DevExpress.Wpf.Docking.VisualElements;
using System.Windows;
using DevExpress.Wpf.Docking.Base;

namespace DevExpress.Wpf.Docking.Platform
{
    //-------------------------------------------------------
    public class PanelItemInfo : BaseElementInfo<DockPane>
    {
        public PanelItemInfo(PanelItem panelItem) : base(panelItem) { }
        protected PanelItem PanelItem
        {
            // This is an as-cast, so it is null when the owner is not a PanelItem; the overrides
            // below need it to be non-null.
            get { return OwnerCore as PanelItem; }
        }
        protected override bool HasRectsCore
        {
            get { return false; }
        }

        protected override void CalcHitInfoCore(BaseSizeableElementHitInfo<DockPane> hi, Point viewPoint)
        {
            // The point arrives in view coordinates and is moved into the element's space before
            // the shared hit test runs.
            ViewElementHelper.CalcHitInfoCore(PanelItem.Element, hi, PanelItem.ToElementPoint(viewPoint));
        }
        
        protected override void SetPressedInfoCore(BaseSizeableElementHitInfo<DockPane> hitInfo)
        {
            // Base state is set first, then the close-button flag follows the hit info: it is true
            // only while the press is on the close button.
            base.SetPressedInfoCore(hitInfo);
            DockPane.SetIsCloseButtonPressed(PanelItem.Element, hitInfo.InCloseButton);
        }
        protected override void ClearStates(bool saveStates)
        {
            base.ClearStates(saveStates);
            // With saveStates true the pressed flag is left as it is; otherwise it is reset to
            // false.
            if (!saveStates)
                DockPane.SetIsCloseButtonPressed(PanelItem.Element, false);
        }

    }
    //-------------------------------------------------------
    public class GroupItemInfo : BaseGroupInfo<DockPane>
    {
        public GroupItemInfo(GroupItem groupItem)
            : base(groupItem)
        {
        }
        protected override bool HasRectsCore
        {
            get { return false; }
        }
        protected GroupItem GroupItem
        {
            get { return OwnerCore as GroupItem; }
        }

        protected override void CalcHitInfoCore(BaseSizeableElementHitInfo<DockPane> hi, Point viewPoint)
        {
            // Same hit test as for panels, run against the group's visual.
            ViewElementHelper.CalcHitInfoCore(GroupItem.Element, hi, GroupItem.ToElementPoint(viewPoint));
        }
        protected override void SetPressedInfoCore(BaseSizeableElementHitInfo<DockPane> hitInfo)
        {
            base.SetPressedInfoCore(hitInfo);
            DockPane.SetIsCloseButtonPressed(GroupItem.Element, hitInfo.InCloseButton);
        }
        protected override void ClearStates(bool saveStates)
        {
            base.ClearStates(saveStates);
            if (!saveStates)
                DockPane.SetIsCloseButtonPressed(GroupItem.Element, false);
        }
    }
    //-------------------------------------------------------
    public class FloatGroupItemInfo : GroupItemInfo
    {
        public FloatGroupItemInfo(FloatGroupItem groupItem)
            : base(groupItem)
        {
        }
        protected FloatGroupItem FloatGroupItem
        {
            get { return OwnerCore as FloatGroupItem; }
        }

        protected override void CalcHitInfoCore(BaseSizeableElementHitInfo<DockPane> hi, Point viewPoint)
        {
            // Expects the group's Element to be a FloatPanePresenter. The test runs on the
            // presenter's inner Element, while the point is still converted by the group item.
            FloatPanePresenter element = GroupItem.Element as FloatPanePresenter;
            ViewElementHelper.CalcHitInfoCore(element.Element, hi, GroupItem.ToElementPoint(viewPoint));
        }
        protected override void SetPressedInfoCore(BaseSizeableElementHitInfo<DockPane> hitInfo)
        {
            base.SetPressedInfoCore(hitInfo);
            FloatPanePresenter element = GroupItem.Element as FloatPanePresenter;
            // The pressed flag goes on the presenter's inner element, the same one that is
            // hit-tested.
            DockPane.SetIsCloseButtonPressed(element.Element, hitInfo.InCloseButton);
        }
        protected override void ClearStates(bool saveStates)
        {
            base.ClearStates(saveStates);
            // The presenter is looked up even when saveStates is true, but it is only used to
            // reset the flag when saveStates is false.
            FloatPanePresenter element = GroupItem.Element as FloatPanePresenter;
            if (!saveStates)
                DockPane.SetIsCloseButtonPressed(element.Element, false);
        }
    }

    //-------------------------------------------------------
    public class TabbedItemInfo : BaseElementInfo<DockPane>
    {
        public TabbedItemInfo(TabbedItem panelItem) : base(panelItem) { }
        protected TabbedItem TabbedItem
        {
            get { return OwnerCore as TabbedItem; }
        }
        protected override bool HasRectsCore
        {
            get { return false; }
        }
        protected override void CalcHitInfoCore(BaseSizeableElementHitInfo<DockPane> hi, Point viewPoint)
        {
            // Hit test against the tab container's visual.
            ViewElementHelper.CalcHitInfoCore(TabbedItem.Element, hi, TabbedItem.ToElementPoint(viewPoint));
        }

        protected override void SetPressedInfoCore(BaseSizeableElementHitInfo<DockPane> hitInfo)
        {
            base.SetPressedInfoCore(hitInfo);
            DockPane.SetIsCloseButtonPressed(TabbedItem.Element, hitInfo.InCloseButton);
        }
        protected override void ClearStates(bool saveStates)
        {
            base.ClearStates(saveStates);
            if (!saveStates)
                DockPane.SetIsCloseButtonPressed(TabbedItem.Element, false);
        }

    }

    //-------------------------------------------------------
    public class DocumentContainerItemInfo : BaseElementInfo<DockPane>
    {
        public DocumentContainerItemInfo(DocumentContainerItem documentContainer) : base(documentContainer) { }
        protected DocumentContainerItem DocumentContainer
        {
            get { return OwnerCore as DocumentContainerItem; }
        }
        protected override bool HasRectsCore
        {
            get { return false; }
        }
        /// <summary>
        /// Only hit testing is overridden here; no close-button pressed flag is set or cleared for
        /// document containers.
        /// </summary>
        protected override void CalcHitInfoCore(BaseSizeableElementHitInfo<DockPane> hi, Point viewPoint)
        {
            ViewElementHelper.CalcHitInfoCore(DocumentContainer.Element, hi, DocumentContainer.ToElementPoint(viewPoint));
        }
    }

    //-------------------------------------------------------
    public class DocumentItemInfo : BaseElementInfo<DockPane>
    {
        public DocumentItemInfo(DocumentItem document) : base(document) { }
        protected DocumentItem DocumentItem
        {
            get { return OwnerCore as DocumentItem; }
        }
        protected override bool HasRectsCore
        {
            get { return false; }
        }

        protected override void CalcHitInfoCore(BaseSizeableElementHitInfo<DockPane> hi, Point viewPoint)
        {
            // Document items hit-test like panels but, as with document containers, leave the
            // close-button flag alone.
            ViewElementHelper.CalcHitInfoCore(DocumentItem.Element, hi, DocumentItem.ToElementPoint(viewPoint));
        }
    }

    //-------------------------------------------------------
    public class ViewItemHitInfo : BaseSizeableElementHitInfo<DockPane>
    {

        public ViewItemHitInfo(Point pt)
            : base(pt)
        {
        }
        /// <summary>
        /// Stores hitTest as this hit info's result only when result equals expected, and reports
        /// whether it did; on a mismatch the previously stored hit test stays unchanged.
        /// </summary>
        public bool CheckAndSetHitTest(HitTestType expected, HitTestType result, BaseSizeableElementHitTest hitTest)
        {
            bool ok = result == expected;
            if (ok)
                hitTestCore = hitTest;
            return ok;
        }
    }
}
