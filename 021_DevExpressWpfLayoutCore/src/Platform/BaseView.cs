/*
 * Supplies the shared behavior of a layout view. BaseView holds a layout root, a key, a floating
 * flag and an adapter back-reference, and it meets the dragging-client contract by forwarding to
 * abstract Core members and to the adapter's hit testing. Mouse and key input goes to the adapter,
 * except that a left-button double-click on an element header is caught first. That double-click
 * floats the element or, for a floating view, docks it. DoubleClickChecker keeps the last
 * mouse-down's view, screen point and time in static fields shared by every view of the same T,
 * and pairs clicks against the system double-click limits.
 */
using System;
using System.Linq;
using System.Windows;

using DevExpress.Wpf.Layout.Core.Base;
using DevExpress.Wpf.Layout.Core.Dragging;
using DevExpress.Wpf.Layout.Core.Sizing;
using DevExpress.Wpf.Layout.Core.VisualState;
using System.Windows.Input;
namespace DevExpress.Wpf.Layout.Core.Platform {
    /// <summary>
    /// The explicit IDraggingClient members keep the dragging contract off the public surface.
    /// Derived views supply platform specifics through the abstract Core members.
    /// </summary>
    public abstract class BaseView<T> : BaseObject, IView<T> where T : class {
        ILayoutWrapper<T> layoutRootCore;
        object keyCore;
        readonly bool isFloatingCore;
        /// <summary>
        /// Set only through ViewAffinityHelper when the view is added to or removed from an
        /// adapter's Views. It is null before that, so the adapter-based members need the view to
        /// be registered first.
        /// </summary>
        internal IPlatformAdapter<T> adapterCore;
        /// <summary>
        /// -1 means not yet computed; see VisualOrder.
        /// </summary>
        int visualOrderCore = -1;

        protected BaseView(bool floating, ILayoutWrapper<T> layoutRoot, object key)
            : base() {
            this.isFloatingCore = floating;
            this.layoutRootCore = layoutRoot;
            this.keyCore = key;
        }
        /// <summary>
        /// Clearing the key also stops PerformLayoutRootRequest from requesting a new root after
        /// disposal.
        /// </summary>
        protected override void OnDispose() {
            this.adapterCore = null;
            this.layoutRootCore = null;
            this.keyCore = null;
            base.OnDispose();
        }
        public IPlatformAdapter<T> Adapter {
            get { return this.adapterCore; }
        }
        public bool IsFloating {
            get { return this.isFloatingCore; }
        }
        public object Key {
            get { return this.keyCore; }
        }
        protected abstract bool IsActiveAndCanProcessEventCore();
        protected abstract bool CanProcessResizingCore { get; }
        protected abstract bool CanProcessDraggingCore { get; }
        protected abstract bool CanResizeCore(Point clientPoint);
        protected abstract bool CanDragCore(Point clientPoint);
        protected abstract bool CanDropCore(Point clientPoint);
        protected abstract bool CanFloatDragItemCore(ILayoutWrapper<T> dragItem);
        protected abstract bool CanDropFloatingItemCore(Point clientPoint, ILayoutWrapper<T> floatingItem);
        protected abstract int CalculateVisualOrderCore();
        protected abstract ILayoutWrapper<T> PerformLayoutRootRequestCore();
        protected abstract Point ViewToScreenCore(Point clientPoint);
        protected abstract Point ScreenToViewCore(Point screenPoint);
        protected abstract void ReleaseCaptureCore();
        protected abstract void SetCaptureCore();
        protected abstract void BringToFrontCore();
        bool IDraggingClient<T>.IsActiveAndCanProcessEvent {
            get { return IsActiveAndCanProcessEventCore(); }
        }
        /// <summary>
        /// The screen point is converted to client coordinates first, because the adapter hit-tests
        /// in view coordinates.
        /// </summary>
        bool IDraggingClient<T>.HitTest(Point screenPoint) {
            Point clientPoint = ScreenToViewCore(screenPoint);
            return Adapter.CalcHitInfo(this, clientPoint).InBounds;
        }
        Point IDraggingClient<T>.ClientToScreen(Point clientPoint) {
            return ViewToScreenCore(clientPoint);
        }
        Point IDraggingClient<T>.ScreenToClient(Point screenPoint) {
            return ScreenToViewCore(screenPoint);
        }
        bool IDraggingClient<T>.IsPointInItemResizeBounds(Point clientPoint) {
            return Adapter.CalcHitInfo(this, clientPoint).InResizeBounds;
        }
        bool IDraggingClient<T>.IsPointInItemDragBounds(Point clientPoint) {
            return Adapter.CalcHitInfo(this, clientPoint).InDragBounds;
        }
        bool IDraggingClient<T>.CanProcessResizing {
            get { return CanProcessResizingCore; }
        }
        bool IDraggingClient<T>.CanProcessDragging {
            get { return CanProcessDraggingCore; }
        }
        ILayoutWrapper<T> IDraggingClient<T>.ProcessResizeItemRequest(Point clientPoint) {
            return Adapter.CalcHitInfo(this, clientPoint).Element;
        }
        ILayoutWrapper<T> IDraggingClient<T>.ProcessDragItemRequest(Point clientPoint) {
            return Adapter.CalcHitInfo(this, clientPoint).Element;
        }
        bool IDraggingClient<T>.CanResize(Point clientPoint) {
            return CanResizeCore(clientPoint);
        }
        bool IDraggingClient<T>.CanDrag(Point clientPoint) {
            return CanDragCore(clientPoint);
        }
        bool IDraggingClient<T>.CanDrop(Point clientPoint) {
            return CanDropCore(clientPoint);
        }
        void IDraggingClient<T>.ReleaseCapture() {
            ReleaseCaptureCore();
        }
        void IDraggingClient<T>.SetCapture() {
            SetCaptureCore();
        }
        bool IDraggingClient<T>.CanFloatDragItem(ILayoutWrapper<T> dragItem) {
            return CanFloatDragItemCore(dragItem);
        }
        bool IDraggingClient<T>.CanDropFloatingItem(Point clientPoint, ILayoutWrapper<T> floatingItem) {
            return CanDropFloatingItemCore(clientPoint, floatingItem);
        }
        /// <summary>
        /// Raising one view changes the stacking of all views, so every view in the adapter drops
        /// its cached visual order and recomputes it on the next read.
        /// </summary>
        void IDraggingClient<T>.BringToFront() {
            BringToFrontCore();
            if(Adapter != null)
                Adapter.Views.Accept(delegate(IView<T> view) { view.InvalidateVisualOrder(); });
        }
        /// <summary>
        /// Empty default hooks for the dragging, resizing and floating stages; overriding any of
        /// them is optional.
        /// </summary>
        public virtual void DoEscapeOperation() { }
        public virtual void DoHideDragVisualization() { }
        public virtual void DoBeginResizing(ILayoutWrapper<T> resizeItem, Point clientPoint) { }
        public virtual void DoEndResizing(ILayoutWrapper<T> resizeItem, Point clientPoint) { }
        public virtual void DoResizing(ILayoutWrapper<T> resizeItem, Point clientPoint) { }
        public virtual void DoResizingCancel() { }
        public virtual void DoBeginDrag(Point clientPoint, ILayoutWrapper<T> dragItem) { }
        public virtual void DoDrop(Point clientPoint, ILayoutWrapper<T> dragItem) { }
        public virtual void DoDragging(Point clientPoint, ILayoutWrapper<T> dragItem) { }
        public virtual void DoDragCancel() { }
        public virtual void DoFloat(Rect screenRect) { }
        /// <summary>
        /// Keeps the position and enforces a 200 by 200 minimum: a 150x300 rectangle at (40,60)
        /// becomes (40,60,200,300).
        /// </summary>
        public virtual Rect MeasureFloatRect(ILayoutWrapper<T> floatingItem, Rect screenRect) {
            return new Rect(screenRect.Left, screenRect.Top, Math.Max(200, screenRect.Width), Math.Max(200, screenRect.Height));
        }
        public virtual void DoCloseFloating() { }
        public virtual void OnFloatingDragLeave(ILayoutWrapper<T> floatingItem) { }
        public virtual void OnFloatingDragOver(Point clientPoint, ILayoutWrapper<T> floatingItem) { }
        public virtual void OnFloatingDropOver(Point clientPoint, ILayoutWrapper<T> floatingItem) { }
        public virtual void OnDragEnter() { }
        public virtual void OnDragLeave() { }
        public virtual void FloatingDoBeginDrag(Point screenLocation) { }
        public virtual void FloatingDoDragging(Point screenLocation) { }
        public virtual void FloatingDoEndDrag(Point screenLocation) { }
        public virtual void FloatingDoBeginResizing(Rect screenRect) { }
        public virtual void FloatingDoResizing(Rect screenRect) { }
        public virtual void FloatingDoEndResizing(Rect screenRect) { }

        public ILayoutWrapper<T> LayoutRoot {
            get { return this.layoutRootCore; }
        }
        /// <summary>
        /// Releases the current root through Ref.Dispose; a later PerformLayoutRootRequest can
        /// build a new one.
        /// </summary>
        public void InvalidateLayout() {
            Ref.Dispose(ref layoutRootCore);
        }

        /// <summary>
        /// Computed lazily and cached until InvalidateVisualOrder. If CalculateVisualOrderCore
        /// itself returns -1, the value is recomputed on every read.
        /// </summary>
        int IView<T>.VisualOrder {
            get {
                if(this.visualOrderCore == -1)
                    this.visualOrderCore = CalculateVisualOrderCore();
                return this.visualOrderCore;
            }
        }
        void IView<T>.InvalidateVisualOrder() {
            this.visualOrderCore = -1;
        }
        void IView<T>.PerformLayoutRootRequest() {
            // A view without a key never requests a root, and this also covers disposed views.
            if(Key == null) return;
            this.layoutRootCore = PerformLayoutRootRequestCore();
        }

        void IView<T>.ProcessKey(Key key) {
            Adapter.ProcessViewKeyEvent(this, key);
        }
        /// <summary>
        /// A floating view is raised before anything else. When this press completes a
        /// double-click, the handler runs and the adapter never sees the mouse-down, so no
        /// activation or drag starts from it.
        /// </summary>
        void IView<T>.ProcessMouseDown(MouseEventArgs ea) {
            if(IsFloating)
                ((IDraggingClient<T>)this).BringToFront();
            if(DoubleClickChecker<T>.CheckDoubleClick(this, ea, OnDoubleClickCore)) return;
            Adapter.ProcessViewMouseEvent(this, MouseEventType.MouseDown, ea);
        }
        void IView<T>.ProcessMouseUp(MouseEventArgs ea) {
            Adapter.ProcessViewMouseEvent(this, MouseEventType.MouseUp, ea);
        }
        void IView<T>.ProcessMouseMove(MouseEventArgs ea) {
            Adapter.ProcessViewMouseEvent(this, MouseEventType.MouseMove, ea);
        }
        void IView<T>.ProcessMouseLeave() {
            // A leave carries no event args; PerformActivate only reads the args on mouse-down.
            Adapter.ProcessViewMouseEvent(this, MouseEventType.MouseLeave, null);
        }
        /// <summary>
        /// The drag source is cleared before acting. Only double-clicks on an element's header do
        /// anything: a floating view docks the item when CanDock allows it, and every other case
        /// tries to float the item.
        /// </summary>
        private void OnDoubleClickCore(MouseEventArgs ea) {
            Adapter.DragDispatcher.DragSource = null;
            BaseSizeableElementHitInfo<T> doubleClickHitInfo = Adapter.CalcHitInfo(this, ea.Point);
            ILayoutWrapper<T> clickItem = doubleClickHitInfo.Element;
            if(clickItem != null && doubleClickHitInfo.InHeader) {
                if(IsFloating && CanDock(clickItem))
                    PerformDock(doubleClickHitInfo);
                else
                    PerformFloat(doubleClickHitInfo);
            }
        }
        /// <summary>
        /// Docking is allowed when the item is the root itself, or when its parent is the root and
        /// holds only this item. A floating root with two children therefore does not dock either
        /// child.
        /// </summary>
        bool CanDock(ILayoutWrapper<T> item) {
            return LayoutHierarchyHelper.IsRoot(item) ||
                LayoutHierarchyHelper.IsRoot(item.ParentContainer) && item.ParentContainer.Items.Count == 1;
        }
        /// <summary>
        /// The floating view closes only when OnDoubleClickDock reports success. The base returns
        /// false, so nothing docks unless a derived class does it.
        /// </summary>
        void PerformDock(BaseSizeableElementHitInfo<T> doubleClickHitInfo) {
            if(OnDoubleClickDock(doubleClickHitInfo.Element))
                DoCloseFloating();
        }
        /// <summary>
        /// Builds the float rectangle in screen coordinates from the item's view location and size,
        /// applies MeasureFloatRect's minimum, and then asks the drag dispatcher to float the item.
        /// An item sized 120x80 gets a 200x200 rectangle at its screen location under the base
        /// MeasureFloatRect. Only a non-null client from FloatItem is raised, positioned and
        /// reported to OnDoubleClickFloat.
        /// </summary>
        void PerformFloat(BaseSizeableElementHitInfo<T> doubleClickHitInfo) {
            ILayoutWrapper<T> clickItem = doubleClickHitInfo.Element;
            bool canFloat = ((IDraggingClient<T>)this).CanFloatDragItem(clickItem);
            if(canFloat) {
                Point location = ((IDraggingClient<T>)this).ClientToScreen(clickItem.ViewLocation);
                Rect floatRect = new Rect(location, clickItem.ViewSize);
                floatRect = ((IDraggingClient<T>)this).MeasureFloatRect(clickItem, floatRect);
                IDraggingClient<T> client = Adapter.DragDispatcher.FloatItem(this, clickItem);
                if(client != null) {
                    client.BringToFront();
                    client.DoFloat(floatRect);
                    OnDoubleClickFloat(clickItem);
                }
            }
        }
        protected virtual bool OnDoubleClickDock(ILayoutWrapper<T> clickItem) {
            return false;
        }
        protected virtual void OnDoubleClickFloat(ILayoutWrapper<T> clickItem) { }
        public virtual void OnClick(ILayoutWrapper<T> clickItem, BaseSizeableElementHitInfo<T> clickInfo) { }
    }

    public static class DoubleClickChecker<T> where T : class {
        /// <summary>
        /// DateTime ticks are 100 ns, so dividing a tick difference by 10000 gives milliseconds.
        /// </summary>
        const long tickLength = 10000;
        static Point lastMouseDowntPoint;
        static long lastMouseDownTime;
        static IView<T> lastMouseDownView;
        /// <summary>
        /// True once a first left click has been recorded and a second is awaited.
        /// </summary>
        static bool fWaitSecondClickMode = false;
        /// <summary>
        /// Returns true only when this mouse-down completes a double-click and the handler has been
        /// invoked. Any press without the left button cancels waiting, and while the checker is
        /// locked nothing is recorded.
        /// </summary>
        public static bool CheckDoubleClick(IView<T> view, MouseEventArgs e, DoubleClickHandler<T> handler) {
            if(IsLocked) return false;
            if((e.Buttons & MouseButtons.Left) == 0) {
                fWaitSecondClickMode = false;
                return false;
            }
            bool doubleClick = false;
            Point curpt = view.ClientToScreen(e.Point);
            if(fWaitSecondClickMode) {
                // The non-short-circuit & makes all three checks run, because each one also stores
                // the current click as the new reference. A failed second click is saved as a new
                // first click, and waiting continues.
                if(CheckSameViewCondition(view) & CheckTimeCondition(DateTime.Now.Ticks) & CheckLocationCondition(curpt)) {
                    fWaitSecondClickMode = false;
                    if(handler != null)
                        handler(e);
                    doubleClick = true;
                } else SaveFirstClick(view, curpt, DateTime.Now.Ticks);
            } else {
                fWaitSecondClickMode = true;
                SaveFirstClick(view, curpt, DateTime.Now.Ticks);
            }
            return doubleClick;
        }
        static int lockCounter = 0;
        public static bool IsLocked { get { return lockCounter > 0; } }
        /// <summary>
        /// Locks nest, so each Lock needs an Unlock. The last Unlock clears the stored click, so a
        /// click before the lock can never pair with one after it.
        /// </summary>
        public static void Lock() {
            lockCounter++;
        }
        public static void Unlock() {
            if(--lockCounter == 0) Reset();
        }
        private static void Reset() {
            lastMouseDownView = null;
            lastMouseDowntPoint = new Point();
            lastMouseDownTime = 0;
            fWaitSecondClickMode = false;
        }

        private static void SaveFirstClick(IView<T> view, Point point, long time) {
            lastMouseDownView = view;
            lastMouseDowntPoint = point;
            lastMouseDownTime = time;
        }
        /// <summary>
        /// Also records the view for the next comparison.
        /// </summary>
        private static bool CheckSameViewCondition(IView<T> view) {
            bool result = lastMouseDownView == view;
            lastMouseDownView = view;
            return result;
        }
        private static bool CheckTimeCondition(long currentMouseDownTime) {
            // For example, a gap of 3,000,000 ticks is 300 ms, which passes if DoubleClickTime is
            // larger than 300. The absolute value makes the order of the two times irrelevant.
            bool result = (Math.Abs(lastMouseDownTime - currentMouseDownTime) / tickLength < SystemInformation.DoubleClickTime);
            lastMouseDownTime = currentMouseDownTime;
            return result;
        }
        private static bool CheckLocationCondition(Point currentMouseEventPoint) {
            // Distances are compared in screen coordinates and inclusively; both axes must fit.
            bool xFit = Math.Abs(currentMouseEventPoint.X - lastMouseDowntPoint.X) <= SystemInformation.DoubleClickWidth;
            bool yFit = Math.Abs(currentMouseEventPoint.Y - lastMouseDowntPoint.Y) <= SystemInformation.DoubleClickHeight;
            lastMouseDowntPoint = currentMouseEventPoint;
            return xFit && yFit;
        }
    }
}
