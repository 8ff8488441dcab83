/*
 * Routes mouse and key input from views through one shared pipeline. BasePlatformAdapter owns the
 * view collection, the dragging and visual-state dispatchers and a view element factory; all are
 * created in OnCreate and disposed in OnDispose. For each mouse event it records the active view
 * and clears a per-view hit-info cache. A mouse-down then activates the hit element, the event
 * goes to the drag dispatcher and then the visual-state dispatcher, and finally view info is reset
 * for every view that was hit-tested. ViewCollection links each added view back to the adapter and
 * registers it with the drag dispatcher, undoing both on removal or disposal.
 */
using System;
using System.Collections.Generic;
using System.Windows;

using DevExpress.Wpf.Layout.Core.Base;
using DevExpress.Wpf.Layout.Core.Sizing;
using System.Windows.Input;
using DevExpress.Wpf.Layout.Core.Dragging;
using DevExpress.Wpf.Layout.Core.VisualState;

namespace DevExpress.Wpf.Layout.Core.Platform {
    public abstract class BasePlatformAdapter<T> : BaseObject, IPlatformAdapter<T> where T : class {

        IView<T> activeViewCore;
        ViewCollection<T> viewsCore;
        IDraggingDispatcher<T> dragDispatcherCore;
        IVisualStateDispatcher<T> visualStateDispatcherCore;
        IViewElementFactory<T> viewElementFactoryCore;
        /// <summary>
        /// Holds one hit-test result per view for the span of a single event; OnBeforeEvent clears
        /// it.
        /// </summary>
        IDictionary<IView<T>, BaseSizeableElementHitInfo<T>> contextCore;
        /// <summary>
        /// Re-entrancy counter that is nonzero while ProcessViewMouseEvent runs, so mouse events
        /// raised during that processing are dropped.
        /// </summary>
        int lockEventProcessing;

        protected abstract IViewElementFactory<T> CreateViewElementFactory();
        protected abstract IView<T> CreateFloatingViewCore(ILayoutWrapper<T> layoutRoot);

        protected override void OnCreate() {
            base.OnCreate();
            // The view collection is created first but starts empty. It only reaches the drag
            // dispatcher when a view is added, and by then the dispatcher exists.
            this.viewsCore = CreateViewCollection();
            this.dragDispatcherCore = CreateDraggingDispatcher();
            this.visualStateDispatcherCore = CreateVisualStateDispatcher();
            this.viewElementFactoryCore = CreateViewElementFactory();
            this.contextCore = CreateContext();
        }
        protected override void OnDispose() {
            this.activeViewCore = null;
            // The cache is cleared before the views it is keyed on are disposed.
            Ref.Clear(ref this.contextCore);
            Ref.Dispose(ref this.viewsCore);
            Ref.Dispose(ref this.dragDispatcherCore);
            Ref.Dispose(ref this.visualStateDispatcherCore);
            Ref.Dispose(ref this.viewElementFactoryCore);
            base.OnDispose();
        }
        protected virtual IDictionary<IView<T>, BaseSizeableElementHitInfo<T>> CreateContext() {
            return new Dictionary<IView<T>, BaseSizeableElementHitInfo<T>>();
        }
        protected IDictionary<IView<T>, BaseSizeableElementHitInfo<T>> Context {
            get { return this.contextCore; }
        }
        public IView<T> ActiveView {
            get { return this.activeViewCore; }
        }
        public ViewCollection<T> Views {
            get { return this.viewsCore; }
        }
        public IDraggingDispatcher<T> DragDispatcher {
            get { return this.dragDispatcherCore; }
        }
        public IVisualStateDispatcher<T> VisualStateDispatcher {
            get { return this.visualStateDispatcherCore; }
        }
        public IViewElementFactory<T> ViewElementFactory {
            get { return this.viewElementFactoryCore; }
        }
        protected virtual IDraggingDispatcher<T> CreateDraggingDispatcher() {
            return new BaseDraggingDispatcher<T>(this);
        }
        protected virtual IVisualStateDispatcher<T> CreateVisualStateDispatcher() {
            return new BaseVisualStateDispatcher<T>(this);
        }
        protected virtual ViewCollection<T> CreateViewCollection() {
            return new ViewCollection<T>(this);
        }
        /// <summary>
        /// Returns the cached result when the same view was already hit-tested at the same point;
        /// otherwise it computes a new result and stores it. Within one mouse event, the
        /// dispatchers and the view's HitTest, drag-bounds and resize-bounds calls at one point
        /// share a single computation. A different point replaces that view's entry.
        /// </summary>
        public BaseSizeableElementHitInfo<T> CalcHitInfo(IView<T> view, Point hitPoint) {
            BaseSizeableElementHitInfo<T> portableHitInfo;
            bool hasHitInfo = Context.TryGetValue(view, out portableHitInfo);
            if(!hasHitInfo || portableHitInfo.HitPoint != hitPoint) {
                portableHitInfo = CalcHitInfoCore(view, hitPoint);
                if(hasHitInfo) {
                    Context[view] = portableHitInfo;
                } else {
                    Context.Add(view, portableHitInfo);
                }
            }
            return portableHitInfo;
        }
        protected virtual bool ShouldCheckViewInfoBeforeHit {
            get { return false; }
        }
        /// <summary>
        /// A null view, or a view without a layout root, yields BaseSizeableElementHitInfo.Empty.
        /// Otherwise the root must implement ISupportHitTesting, because the cast throws if it does
        /// not.
        /// </summary>
        protected virtual BaseSizeableElementHitInfo<T> CalcHitInfoCore(IView<T> view, Point pt) {
            ILayoutWrapper<T> hostRoot = view != null ? view.LayoutRoot : null;
            if(hostRoot == null)
                return BaseSizeableElementHitInfo<T>.Empty;
            // When a derived class opts in, elements whose view info is not ready are updated
            // first, so the hit test uses current rectangles.
            if(ShouldCheckViewInfoBeforeHit)
                CheckViewInfo(hostRoot);
            return ((ISupportHitTesting<T>)hostRoot).CalcHitInfo(pt);
        }
        /// <summary>
        /// Walks every element under the root and calls UpdateViewInfoCore for each one whose
        /// ViewInfo reports not ready; the base UpdateViewInfoCore does nothing.
        /// </summary>
        protected void CheckViewInfo(ILayoutWrapper<T> root) {
            ((ISupportVisitor<ILayoutWrapper<T>>)root).Accept(delegate(ILayoutWrapper<T> element) {
                ISupportViewInfo<T> supportViewInfo = element as ISupportViewInfo<T>;
                if(!supportViewInfo.ViewInfo.IsReady)
                    UpdateViewInfoCore(element);
            });
        }
        protected virtual void UpdateViewInfoCore(ILayoutWrapper<T> element) {
        }
        public bool VisualStateProcessingEnabled {
            // True only while the drag dispatcher's operation type is Regular.
            get { return DragDispatcher.OperationType == OperationType.Regular; }
        }
        /// <summary>
        /// Clearing the cache here means hit results never carry over from a previous event.
        /// CheckView then asks the active view to build its layout root if it has none.
        /// </summary>
        protected void OnBeforeEvent(IView<T> view) {
            this.activeViewCore = view;
            if(Context != null) Context.Clear();
            CheckView(ActiveView);
        }
        public virtual void Activate(ILayoutWrapper<T> element) { 
        }
        /// <summary>
        /// Only views hit-tested during this event are in the cache, so only their view info is
        /// marked dirty, with rectangles only. The cache itself stays filled until the next
        /// OnBeforeEvent.
        /// </summary>
        protected void OnEndEvent() {
            foreach(KeyValuePair<IView<T>, BaseSizeableElementHitInfo<T>> pair in Context) {
                ResetView(pair.Key, true);
            }
            this.activeViewCore = null;
        }
        /// <summary>
        /// Does nothing unless ShouldCheckViewInfoBeforeHit is true and the view has a layout root.
        /// </summary>
        protected void ResetView(IView<T> view, bool resetItemRectsOnly) {
            ILayoutWrapper<T> hostRoot = view != null ? view.LayoutRoot : null;
            if(ShouldCheckViewInfoBeforeHit && hostRoot != null)
                ResetViewInfo(hostRoot, resetItemRectsOnly);
        }
        /// <summary>
        /// Marks each element's view info dirty and skips elements without ISupportViewInfo;
        /// resetRectsOnly is passed straight to SetDirty.
        /// </summary>
        protected void ResetViewInfo(ILayoutWrapper<T> root, bool resetRectsOnly) {
            ((ISupportVisitor<ILayoutWrapper<T>>)root).Accept(delegate(ILayoutWrapper<T> element) {
                ISupportViewInfo<T> supportViewInfo = element as ISupportViewInfo<T>;
                if(supportViewInfo != null)
                    supportViewInfo.ViewInfo.SetDirty(resetRectsOnly);
            });
        }

        /// <summary>
        /// Activation runs first, then the drag dispatcher, then the visual-state dispatcher. All
        /// three share the hit-info cache for this event.
        /// </summary>
        public void ProcessViewMouseEvent(IView<T> view, MouseEventType eventType, MouseEventArgs ea) {
            if(lockEventProcessing > 0) return;
            lockEventProcessing++;
            OnBeforeEvent(view);
            PerformActivate(eventType, ea);
            DragDispatcher.ProcessMouseEvent(view, eventType, ea);
            VisualStateDispatcher.ProcessMouseEvent(view, eventType, ea);
            OnEndEvent();
            lockEventProcessing--;
        }
        protected void PerformActivate(MouseEventType eventType, MouseEventArgs ea) {
            // Only a mouse-down activates, passing whatever element the hit test found, which may
            // be null; the base Activate ignores it.
            if(eventType == MouseEventType.MouseDown)
                Activate(CalcHitInfo(ActiveView, ea.Point).Element);
        }
        /// <summary>
        /// Key events bypass the re-entrancy guard, the active-view bookkeeping and the hit-info
        /// cache.
        /// </summary>
        public void ProcessViewKeyEvent(IView<T> view, Key key) {
            DragDispatcher.ProcessKeyEvent(view, key);
        }

        /// <summary>
        /// A layout root is requested only when one is missing, so an existing root is never
        /// rebuilt here.
        /// </summary>
        public void CheckView(IView<T> view) {
            if(view == null || view.LayoutRoot != null) return;
            view.PerformLayoutRootRequest();
        }
        /// <summary>
        /// A null view is returned without being added. A non-floating view makes AssertIsFloating
        /// throw ViewException, so it is never added either.
        /// </summary>
        public IView<T> CreateFloatingView(ILayoutWrapper<T> layoutRoot) {
            IView<T> view = CreateFloatingViewCore(layoutRoot);
            if(view != null && ViewException.AssertIsFloating(view))
                Views.Add(view);
            return view;
        }
        /// <summary>
        /// Arrays of zero or one client are left as they are.
        /// </summary>
        public void SortClientsByZOrder(IDraggingClient<T>[] clients) {
            if(clients.Length > 1) {
                Array.Sort(clients, GetComparison());
            }
        }
        protected virtual Comparison<IDraggingClient<T>> GetComparison() {
            // Clients must be IView<T> because they are cast. Floating views sort ahead of docked
            // ones, and two docked views compare as equal.
            return delegate(IDraggingClient<T> client1, IDraggingClient<T> client2) {
                if(client1 == client2) return 0;
                IView<T> item1 = (IView<T>)client1;
                IView<T> item2 = (IView<T>)client2;
                
                if(item1.IsFloating) return -1; else if(item2.IsFloating)
                    return 1;
                return 0;
            };
        }
    }
    /// <summary>
    /// Immutable pair of a point and the pressed buttons; BaseView treats the point as view client
    /// coordinates for hit testing and screen conversion.
    /// </summary>
    public class MouseEventArgs : EventArgs {
        readonly Point pointCore;
        readonly MouseButtons buttonsCore;
        public MouseEventArgs(Point point, MouseButtons buttons) {
            this.pointCore = point;
            this.buttonsCore = buttons;
        }
        public MouseButtons Buttons {
            get { return this.buttonsCore; }
        }
        public Point Point {
            get { return this.pointCore; }
        }
    }
    public class ViewCollection<T> : BaseChangeableList<IView<T>>, IPlatformAdapterDependent<T> where T:class {
        IPlatformAdapter<T> adapterCore;
        public ViewCollection(IPlatformAdapter<T> adapter) {
            this.adapterCore = adapter;
        }
        public IPlatformAdapter<T> Adapter {
            get { return this.adapterCore; }
        }
        /// <summary>
        /// On add, the view gets its adapter back-reference, a Disposed handler and registration as
        /// a drag client; OnElementRemoved undoes these in reverse order.
        /// </summary>
        protected override void OnElementAdded(IView<T> element) {
            base.OnElementAdded(element);
            ViewAffinityHelper.SetAffinity<T>(Adapter, element);
            element.Disposed += OnViewDisposed;
            Adapter.DragDispatcher.RegisterClient(element);
        }
        protected override void OnElementRemoved(IView<T> element) {
            Adapter.DragDispatcher.UnRegisterClient(element);
            element.Disposed -= OnViewDisposed;
            ViewAffinityHelper.SetAffinity<T>(null, element);
            base.OnElementRemoved(element);
        }
        /// <summary>
        /// Subscribers first receive an ElementDisposed notification, and then the view is removed,
        /// which also unregisters it and clears its adapter.
        /// </summary>
        private void OnViewDisposed(object sender, EventArgs e) {
            RaiseCollectionChanged(new CollectionChangedEventArgs<IView<T>>(sender as IView<T>, CollectionChangedType.ElementDisposed));
            if(List != null) Remove(sender as IView<T>);
        }
    }
    static class ViewAffinityHelper {
        /// <summary>
        /// Only BaseView instances are accepted, because the adapter is written into their internal
        /// field; any other view type throws ViewAffinityHelperException. Passing null as the
        /// adapter detaches the view.
        /// </summary>
        public static void SetAffinity<T>(IPlatformAdapter<T> adapter, IView<T> view) where T:class {
            if(ViewAffinityHelperException.Assert(view))
                ((BaseView<T>)view).adapterCore = adapter;
        }
    }
    public class ViewException : BaseException {
        protected ViewException(string message) : base(message) { }
        public static readonly string BaseTypeIsWrong = "View Type Is Not Supported";
        public static readonly string IsNotFloatingView = "View Is Not Floating View";
        /// <summary>
        /// Returns true or throws, and never returns false, so callers' boolean checks only guard
        /// the success path.
        /// </summary>
        public static bool AssertIsFloating<T>(IView<T> view) where T : class {
            if(view.IsFloating) return true;
            throw new ViewException(IsNotFloatingView);
        }
    }
    public class ViewAffinityHelperException : ViewException {
        protected ViewAffinityHelperException(string message) : base(message) { }
        public static bool Assert<T>(IView<T> view) where T : class {
            if(view is BaseView<T>) return true;
            throw new ViewAffinityHelperException(ViewException.BaseTypeIsWrong);
        }
    }

}
