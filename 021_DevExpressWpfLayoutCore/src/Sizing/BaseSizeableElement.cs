/*
 * Base for every node in the sizing tree. It stores the requested size, min and max constraints,
 * percent and view position, and owns a view info that it can recreate. Accept walks the element
 * and its descendants in pre-order. Property changes funnel into LayoutChanged, which marks this
 * subtree's view infos dirty and raises a change unless updates are locked. An update pass then
 * arranges each dirty view info, and hit tests and view-update notifications travel through the
 * same tree.
 */
namespace DevExpress.Wpf.Layout.Core.Sizing {
    using System;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using DevExpress.Wpf.Layout.Core.Base;

	public abstract class BaseSizeableElement<T> : BaseObject, ILayoutWrapper<T>, IBaseSizeable, ISupportHitTesting<T>, ISupportViewInfo<T> where T : class {
        /// <summary>
        /// A single zero-length array that leaf elements return instead of allocating a new one on
        /// each call.
        /// </summary>
        protected static ILayoutWrapper<T>[] EmptyNodes = new ILayoutWrapper<T>[0];
        private Size sizeCore;
        private Size minSizeCore;
        private Size maxSizeCore;
        private Size viewSizeCore;
        private double percentCore;
        private Point viewLocationCore;
        private bool hitTestEnabledCore = true;
        /// <summary>
        /// The field is internal so other types in the assembly can set the parent; both Parent and
        /// ParentContainer read it.
        /// </summary>
        internal ILayoutContainer<T> parentCore;
        private ILayoutWrapper<T>[] nodesCore;
        private BaseElementInfo<T> viewInfoCore;
        private bool layoutingEnabledCore;

        public abstract LayoutItemType ItemType { get; }
        protected abstract ILayoutWrapper<T>[] GetNodesCore();

        protected override void OnCreate() {
            base.OnCreate();
            this.layoutingEnabledCore = true;
            this.sizeCore = new Size(0d, 0d);
            this.minSizeCore = new Size(0d, 0d);
            this.maxSizeCore = new Size(double.NaN, double.NaN);
            this.percentCore = 0d;
            this.viewLocationCore = new Point(0d, 0d);
            this.viewSizeCore = new Size(0d, 0d);
            this.viewInfoCore = CreateViewInfo();
        }
        protected override void OnDispose() {
            this.parentCore = null;
            this.nodesCore = null;
            Ref.Dispose(ref this.viewInfoCore);
            base.OnDispose();
        }

        /// <summary>
        /// Disposes the current view info before creating its replacement; it is used when a
        /// property that picks the view info type changes.
        /// </summary>
        protected void ResetViewInfo() {
            Ref.Dispose(ref this.viewInfoCore);
            this.viewInfoCore = CreateViewInfo();
        }
        protected virtual BaseElementInfo<T> CreateViewInfo() {
            return new BaseElementInfo<T>(this);
        }

        /// <summary>
        /// Writes all four fields directly, so there is no measuring, no size or percent reset and
        /// no layout change notification.
        /// </summary>
        protected void SetConstraints(Size min, Size max, Size size, double percent) {
            this.minSizeCore = min;
            this.maxSizeCore = max;
            this.sizeCore = size;
            this.percentCore = percent;
        }
        protected void SetLayoutingEnabled(bool value) {
            this.layoutingEnabledCore = value;
        }

        public bool LayoutingEnabled {
            get { return this.layoutingEnabledCore; }
            set { SetLayoutingEnabled(value); }
        }
        public BaseElementInfo<T> ViewInfo { get { return this.viewInfoCore; } }


        //constraints & size support
        public Size Size {
            get { return this.sizeCore; }
            set {
                // The value is measured first, so the early return compares against the adjusted
                // size; a real change also zeroes Percent in OnElementSizeChanged.
                value = CheckSize(value);
                if (this.Size == value) return;
                this.sizeCore = value;
                OnElementSizeChanged();
            }
        }
        public Size ViewSize { get { return this.viewSizeCore; } }
        public Point ViewLocation { get { return this.viewLocationCore; } }
        /// <summary>
        /// Changes only the arranged size, not the requested Size, and goes through the same
        /// measuring as the Size setter.
        /// </summary>
        public void Resize(Size value) {
            value = CheckSize(value);
            if (this.ViewSize == value) return;
            this.viewSizeCore = value;
            OnElementViewSizeChanged();
        }
        public void Move(Point value) {
            if (this.ViewLocation == value) return;
            this.viewLocationCore = value;
            OnElementViewLocationChanged();
        }
        public Size MinSize {
            get { return this.minSizeCore; }
            set {
                // CheckConstraint fits the value against the content min and max that the view
                // info computes.
                value = CheckConstraint(value);
                if (this.MinSize == value) return;
                this.minSizeCore = value;
                OnElementConstraintsChanged();
            }
        }
        public Size MaxSize {
            get { return this.maxSizeCore; }
            set {
                value = CheckConstraint(value);
                if (this.MaxSize == value) return;
                this.maxSizeCore = value;
                OnElementConstraintsChanged();
            }
        }
        public double Percent {
            get { return this.percentCore; }
            set {
                // The value is clamped to the range 0 to 1, so 1.5 becomes 1 and -0.2 becomes 0.
                value = CheckPercent(value);
                if (this.Percent == value) return;
                this.percentCore = value;
                OnPercentChanged();
            }
        }
        protected Size CheckSize(Size value) {
            // When layouting is disabled the value passes through unmeasured.
            if (!this.LayoutingEnabled) return value;
            return ElementSizingHelper.Measure(this, value);
        }
        protected Size CheckConstraint(Size value) {
            Size min = this.ViewInfo.CalcContentMinSize();
            Size max = this.ViewInfo.CalcContentMaxSize();
            return MathHelper.MeasureSize(min, max, value);
        }
        protected double CheckPercent(double value) {
            return Math.Max(0d, Math.Min(1d, value));
        }

        //ILayoutWrapper<T>
        public ILayoutContainer<T> ParentContainer { get { return this.parentCore; } }
        public ILayoutWrapper<T> Parent { get { return this.parentCore; } }
        public ILayoutWrapper<T>[] Nodes {
            get {
                if (this.nodesCore == null) this.nodesCore = GetNodesCore();                    
                return GetNodesCore();
            }
        }
        
        //properties & events
        protected void BeginListenNodeChangedEvents(ILayoutWrapper<T> node) {
            if (node != null) {
                node.Changed += OnNodeChanged;
            }
        }
        protected void EndListenNodeChangedEvents(ILayoutWrapper<T> node) {
            if (node != null) {
                node.Changed -= OnNodeChanged;
            }
        }
        /// <summary>
        /// A child's Changed event becomes a layout change that keeps the node cache; a sender that
        /// is not a wrapper arrives as null.
        /// </summary>
        void OnNodeChanged(object sender, EventArgs e) {
            OnChildNodeChanged(sender as ILayoutWrapper<T>);
        }
        protected virtual void OnChildNodeChanged(ILayoutWrapper<T> node) {
            LayoutChanged(false);
        }
        /// <summary>
        /// Percent and Size exclude each other: a new percent zeroes the stored size and a new size
        /// zeroes the percent. Each handler writes the field directly, so the other setter's
        /// handler does not run.
        /// </summary>
        protected virtual void OnPercentChanged() {
            this.sizeCore = new Size(0d, 0d);
            LayoutChanged(false);
        }
        protected virtual void OnElementSizeChanged() {
            this.percentCore = 0d;
            LayoutChanged(false);
        }
        /// <summary>
        /// The current size is re-measured against the new constraints and stored without the Size
        /// setter, so Percent keeps its value.
        /// </summary>
        protected virtual void OnElementConstraintsChanged() {
            this.sizeCore = CheckSize(this.Size);
            LayoutChanged(false);
        }
        protected virtual void OnElementViewLocationChanged() {
            LayoutChanged(false);
        }
        protected virtual void OnElementViewSizeChanged() {
            LayoutChanged(false);
        }
        
        //layout
        protected void LayoutChanged(bool resetNodes) {
            InvalidateViewInfo();
            ResetNodesCore(resetNodes);
            if(!IsUpdateLocked) OnObjectChanged();
        }
        protected void InvalidateViewInfo() {
            // Visits this element and every descendant and marks each view info dirty, which also
            // empties their cached content constraints.
            Accept(e => {
                ((ISupportViewInfo<T>)e).ViewInfo.SetDirty();
            });
        }
        protected void ResetNodesCore(bool reset) {
            if (reset) this.nodesCore = null;
        }
        protected override void OnUpdateObjectCore() {
            base.OnUpdateObjectCore();
            UpdateLayout();
            RaiseViewUpdated();
        }
        /// <summary>
        /// Accept visits a parent before its children, so a group arranges and moves its children
        /// before they are arranged. Moving a child marks it dirty again, and its later visit
        /// arranges it at the new origin.
        /// </summary>
        public void UpdateLayout() {
            Accept(e => {
                var sizeableObject = e as BaseSizeableElement<T>;
                if (!sizeableObject.ViewInfo.IsReady) sizeableObject.ViewInfo.Arrange(sizeableObject.ViewSize);
            });
        }

        public bool HitTestEnabled { get { return this.hitTestEnabledCore; } set { this.hitTestEnabledCore = value; } }

        /// <summary>
        /// Each hit-enabled element whose bounds contain the point builds a fresh hit info that
        /// replaces the previous one, so the last match in pre-order wins. For a point inside both
        /// a group and one of its children, the child's hit info is returned. Empty is returned
        /// when nothing matches.
        /// </summary>
        public BaseSizeableElementHitInfo<T> CalcHitInfo(Point pt) {
            BaseSizeableElementHitInfo<T> hitInfo = null;
            Accept(radar => {
                var target = radar as BaseSizeableElement<T>;
                if(target.HitTestEnabled && target.ViewInfo.HitTest(pt)) {
                    hitInfo = target.CreateHitInfo(pt);
                    target.ViewInfo.CalcHitInfo(hitInfo);
                }
            });
            if(hitInfo != null) return hitInfo; 
            return BaseSizeableElementHitInfo<T>.Empty;
        }
        protected virtual BaseSizeableElementHitInfo<T> CreateHitInfo(Point pt) {
            return new BaseSizeableElementHitInfo<T>(pt);
        }

        //visiting
        public void Accept(IVisitor<ILayoutWrapper<T>> visitor) { AcceptCore(visitor); }
        public void Accept(VisitDelegate<ILayoutWrapper<T>> visit) { AcceptCore(visit); }
        void AcceptCore(IVisitor<ILayoutWrapper<T>> visitor) {
            if (visitor != null)
                AcceptCore(new VisitDelegate<ILayoutWrapper<T>>(visitor.Visit));
        }
        /// <summary>
        /// Pre-order: this element is visited before its nodes, and a null delegate visits nothing.
        /// </summary>
        void AcceptCore(VisitDelegate<ILayoutWrapper<T>> visit) {
            if (visit != null) {
                visit(this);
                AcceptNodes(visit);
            }
        }
        void AcceptNodes(VisitDelegate<ILayoutWrapper<T>> visit) {
            for (int i = 0; i < Nodes.Length; i++) {
                Nodes[i].Accept(visit);
            }
        }

        //updated
        public event ViewUpdatedHandler ViewUpdated;
        /// <summary>
        /// Passes the rect up to the root, which raises the event; each parent must be a
        /// BaseSizeableElement for the cast to succeed.
        /// </summary>
        public void RaiseViewUpdated(Rect rect) {
            if (Parent == null) {
                RaiseViewUpdatedCore(rect);
                return;
            }
            ((BaseSizeableElement<T>)Parent).RaiseViewUpdated(rect);
        }
        protected void RaiseViewUpdatedCore(Rect rect) {
            if (ViewUpdated != null) {
                ViewUpdated(rect);
            }
        }
        /// <summary>
        /// Raises the event on this element itself with its whole view bounds, without passing it
        /// to the parent.
        /// </summary>
        public void RaiseViewUpdated() {
            RaiseViewUpdatedCore(ViewInfo.ViewBounds);
        }
    }
}
