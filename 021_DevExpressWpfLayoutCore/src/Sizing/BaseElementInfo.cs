/*
 * Computes and caches one element's layout: its header, content and border rectangles, its part
 * visual states and its content size constraints. Arrange in the base class drives CalcRectsCore
 * and CalcStatesCore, and derived infos override the Calc hooks to place children. Pointer input
 * arrives through SetPressedInfo and SetHotTrackedInfo. These store the hit info, recompute part
 * states and ask the owner to raise ViewUpdated for the old and new hit areas. HitTest and
 * CalcHitInfo answer queries against the bounds of the last Arrange.
 */
namespace DevExpress.Wpf.Layout.Core.Sizing {
    using System;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using DevExpress.Wpf.Layout.Core.Base;

    public class BaseElementInfo<T> : BaseViewInfo where T : class {
        BaseSizeableElement<T> ownerElementCore;

        public BaseElementInfo(BaseSizeableElement<T> owner)
            : base() {
            this.ownerElementCore = owner;
        }

        /// <summary>
        /// This runs from the base constructor, before this class's constructor body assigns the
        /// owner, so OwnerCore is still null here; an empty size marks each constraint cache as not
        /// yet computed.
        /// </summary>
        protected override void OnCreate() {
            base.OnCreate();
            this.cachedContentMaxSize = Size.Empty;
            this.cachedContentMinSize = Size.Empty;
        }
        protected override void OnDispose() {
            this.ownerElementCore = null;
            base.OnDispose();
        }
        public ElementRects Rects { get { return this.RectsCore as ElementRects; } }
        public ElementStates States { get { return StatesCore as ElementStates; } }
        protected BaseSizeableElement<T> OwnerCore { get { return this.ownerElementCore; } }
        /// <summary>
        /// Every invalidation also empties the cached content constraints, so the next
        /// CalcContentMinSize or CalcContentMaxSize call recomputes them.
        /// </summary>
        public override void SetDirty() {
            base.SetDirty();
            ResetCachedConstraints();
        }

        Size cachedContentMinSize, cachedContentMaxSize;
        /// <summary>
        /// One CalcContentConstraintsCore call fills both caches, so asking for either size
        /// computes both; a cache is refilled only after SetDirty or ResetCachedConstraints has
        /// emptied it.
        /// </summary>
        public Size CalcContentMinSize() {
            if (this.cachedContentMinSize.IsEmpty) {
                CalcContentConstraintsCore(ref this.cachedContentMinSize, ref this.cachedContentMaxSize);
            }
            return this.cachedContentMinSize;
        }
        public Size CalcContentMaxSize() {
            if (this.cachedContentMaxSize.IsEmpty) {
                CalcContentConstraintsCore(ref this.cachedContentMinSize, ref this.cachedContentMaxSize);
            }
            return this.cachedContentMaxSize;
        }
        protected void ResetCachedConstraints() {
            this.cachedContentMaxSize = Size.Empty;
            this.cachedContentMinSize = Size.Empty;
        }
        /// <summary>
        /// The defaults are a zero minimum and a NaN maximum in both dimensions; overrides may
        /// replace both values outright.
        /// </summary>
        protected virtual void CalcContentConstraintsCore(ref Size min, ref Size max) {
            min = new Size(0d, 0d);
            max = new Size(double.NaN, double.NaN);
        }

        /// <summary>
        /// With saveStates true, the states from before the last SetDirty are kept as they are.
        /// Pressed is applied before HotTracked, so when both point at the same part, that part
        /// ends up Hot.
        /// </summary>
        protected override void CalcStatesCore(bool saveStates) {
            if (!HasStates || saveStates) return;
            ClearStatesBeforeCalculation();

            CheckAndSetState(States.Pressed, VisualState.Pressed);
            CheckAndSetState(States.HotTracked, VisualState.Hot);
        }
        protected void ClearStatesBeforeCalculation() {
            States.Bounds = States.Content = States.Header = States.CloseButton = VisualState.Normal;
            // The border state array is rebuilt with one Normal entry per border, so its length
            // matches the array that CalcBordersCore returns.
            States.Borders = new VisualState[GetBordersCount()];
            for (int i = 0; i < States.Borders.Length; i++) {
                States.Borders[i] = VisualState.Normal;
            }
        }
        /// <summary>
        /// The content rect is computed before the children are laid out, because the children are
        /// placed inside it.
        /// </summary>
        protected override void CalcRectsCore(Rect bounds) {
            Rects.Header = CalcHeaderRectCore(bounds);
            Rects.Content = CalcContentRectCore(bounds);
            Rects.Borders = CalcBordersCore(bounds);

            CalcChildrenRectsCore(Rects.Content);
        }
        protected virtual Rect CalcContentRectCore(Rect bounds) {
            return bounds;
        }
        protected virtual Rect CalcHeaderRectCore(Rect bounds) {
            return Rect.Empty;
        }
        /// <summary>
        /// The base returns GetBordersCount default-valued rects, which is zero rects unless a
        /// derived class reports borders.
        /// </summary>
        protected virtual Rect[] CalcBordersCore(Rect bounds) {
            return new Rect[GetBordersCount()];
        }
        protected virtual int GetBordersCount() {
            return 0;
        }
        protected virtual void CalcChildrenRectsCore(Rect content) {
        }
        protected override Point GetArrangeOrigin() {
            return OwnerCore.ViewLocation;
        }

        protected override BaseRects CreateRects() {
            return new ElementRects();
        }
        protected override BaseStates CreateStates() {
            return new ElementStates();
        }

        /// <summary>
        /// Tests against the bounds of the last Arrange; while the view info is dirty the element
        /// never reports a hit.
        /// </summary>
        public bool HitTest(Point p) {
            if (IsReady)
                return ViewBounds.Contains(p);
            return false;
        }
        public void CalcHitInfo(BaseSizeableElementHitInfo<T> hi) {
            if (IsElementHit(hi))
                CalcHitInfoCore(hi, hi.HitPoint);
        }
        protected virtual void CalcHitInfoCore(BaseSizeableElementHitInfo<T> hi, Point pt) {
            hi.CheckAndSetHitTest(Rects.Content, pt, BaseSizeableElementHitTest.Content);
            hi.CheckAndSetHitTest(Rects.Header, pt, BaseSizeableElementHitTest.Header);
            for (int i = 0; i < Rects.Borders.Length; i++)
                hi.CheckAndSetHitTest(Rects.Borders[i], pt, BaseSizeableElementHitTest.Border);
        }
        /// <summary>
        /// The hit is narrowed to a part only when the hit info accepts the owner element for this
        /// point.
        /// </summary>
        protected virtual bool IsElementHit(BaseSizeableElementHitInfo<T> hi) {
            return hi.CheckAndSetElement(OwnerCore, ViewBounds, hi.HitPoint);
        }

        /// <summary>
        /// Maps the hit part to its state field, and an empty hit changes nothing. For borders, the
        /// hit rect is compared with every border rect and each equal one gets the state; without
        /// rects nothing happens.
        /// </summary>
        protected void CheckAndSetState(BaseSizeableElementHitInfo<T> hitInfo, VisualState state) {
            if (hitInfo.IsEmpty) return;
            switch (hitInfo.HitTest) {
                case BaseSizeableElementHitTest.Bounds:
                    States.Bounds = state;
                    return;
                case BaseSizeableElementHitTest.Content:
                    States.Content = state;
                    return;
                case BaseSizeableElementHitTest.Header:
                    States.Header = state;
                    return;
                case BaseSizeableElementHitTest.CloseButton:
                    States.CloseButton = state;
                    return;
                case BaseSizeableElementHitTest.Border:
                    if (!HasRects) return;
                    for (int i = 0; i < Rects.Borders.Length; i++) {
                        if (Rects.Borders[i] == hitInfo.HitRect)
                            States.Borders[i] = state;
                    }
                    return;
            }
        }
        /// <summary>
        /// The redraw request carries only the hit rect and goes through the owner, which passes it
        /// up to the root element.
        /// </summary>
        protected void InvalidateHitObject(BaseSizeableElementHitInfo<T> hitInfo) {
            if (hitInfo.IsEmpty) return;
            OwnerCore.RaiseViewUpdated(hitInfo.HitRect);
        }

        //hi
        public void SetPressedInfo(BaseSizeableElementHitInfo<T> hitInfo) {
            if (!HasStates) return;
            BaseSizeableElementHitInfo<T> prev = States.Pressed;
            if (hitInfo.IsEqual(prev)) return;
            SetHotTrackedInfoCore(BaseSizeableElementHitInfo<T>.Empty);
            SetPressedInfoCore(hitInfo);
            CalcStatesCore(false);
            
            InvalidateHitObject(prev);
            InvalidateHitObject(States.Pressed);
        }
        /// <summary>
        /// Follows the same flow as SetPressedInfo but leaves the pressed info untouched.
        /// </summary>
        public void SetHotTrackedInfo(BaseSizeableElementHitInfo<T> hitInfo) {
            if (!HasStates) return;
            BaseSizeableElementHitInfo<T> prev = States.HotTracked;
            if (hitInfo.IsEqual(prev)) return;
            
            SetHotTrackedInfoCore(hitInfo);
            CalcStatesCore(false);

            InvalidateHitObject(prev);
            InvalidateHitObject(States.HotTracked);
        }
        protected virtual void SetHotTrackedInfoCore(BaseSizeableElementHitInfo<T> hitInfo) {
            States.HotTracked = hitInfo;
        }
        protected virtual void SetPressedInfoCore(BaseSizeableElementHitInfo<T> hitInfo) {
            States.Pressed = hitInfo;
        }
        
        #region States & Rects
        /// <summary>
        /// Clear resets Borders to an empty array rather than null, so its Length can still be read
        /// afterwards.
        /// </summary>
        public class ElementRects : BaseRects {
            public Rect Content, Header;
            public Rect[] Borders;
            public override void Clear() {
                base.Clear();
                Content = Header = Rect.Empty;
                Borders = new Rect[0];
            }
        }
        public class ElementStates : BaseStates {
            public VisualState Content, Header, CloseButton;
            public VisualState[] Borders;
            /// <summary>
            /// The setters are internal, so only this assembly replaces the stored hit infos; Clear
            /// resets both to Empty rather than null.
            /// </summary>
            public BaseSizeableElementHitInfo<T> Pressed { get; internal set; }
            public BaseSizeableElementHitInfo<T> HotTracked { get; internal set; }
            public override void Clear() {
                base.Clear();
                Content = Header = CloseButton = VisualState.Normal;
                Borders = new VisualState[0];
                Pressed = BaseSizeableElementHitInfo<T>.Empty;
                HotTracked = BaseSizeableElementHitInfo<T>.Empty;
            }
        }
        #endregion
    }
}
