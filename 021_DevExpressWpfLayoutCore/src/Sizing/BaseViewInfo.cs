/*
 * Tracks whether a layout is current and holds its computed bounds, part rectangles and visual
 * states. SetDirty marks the layout stale and clears the bounds. Arrange recomputes in a fixed
 * order: clear the rects, compute the bounds and then the part rects, clear the states and compute
 * them, and finally store the bounds and mark the layout ready. Derived classes supply the
 * calculations and can opt out of rects or states.
 */
namespace DevExpress.Wpf.Layout.Core.Sizing {
    using System;
    using System.Windows;

	public abstract class BaseViewInfo : IDisposable {
        bool isReadyCore;
        bool preventStatesClearCore;
        bool isDisposingInProgressCore;
        Rect viewBoundsCore;
        BaseRects rectsCore;
        BaseStates statesCore;

        /// <summary>
        /// Rects, states and OnCreate are set up in this constructor, before any derived
        /// constructor body runs, so their overrides cannot rely on fields assigned there.
        /// </summary>
        protected BaseViewInfo() { 
            if(HasRects) this.rectsCore = CreateRects();
            if(HasStates) this.statesCore = CreateStates();
            OnCreate();
        }

        public void Dispose() {
            // Disposal runs once, and the flag also makes any later Arrange return early.
            if(!IsDisposingInProgress) {
                this.isDisposingInProgressCore = true;
                OnDispose();
                this.rectsCore = null;
                this.statesCore = null;
            }
        }

        public bool HasRects {
            get { return HasRectsCore; }
        }
        public bool HasStates {
            get { return HasStatesCore; }
        }

        protected virtual bool HasRectsCore { get { return true; } }
        protected virtual bool HasStatesCore { get { return true; } }

        protected virtual BaseRects CreateRects() {
            return new BaseRects();
        }
        protected virtual BaseStates CreateStates() {
            return new BaseStates();
        }

        protected bool IsDisposingInProgress { get { return this.isDisposingInProgressCore; } }
        
        protected virtual void OnCreate() {
        }
        protected virtual void OnDispose() {
        }

        public bool IsReady { get { return this.isReadyCore; } }
        public virtual void SetDirty() {
            SetDirty(false);
        }
        /// <summary>
        /// With saveStates true, the next Arrange keeps the current states instead of clearing and
        /// recomputing them.
        /// </summary>
        public virtual void SetDirty(bool saveStates) {
            this.isReadyCore = false;
            this.viewBoundsCore = Rect.Empty;
            this.preventStatesClearCore = saveStates;
        }
        protected bool PreventStatesClear { get { return this.preventStatesClearCore; } }
        protected BaseRects RectsCore { get { return this.rectsCore; } }
        protected BaseStates StatesCore { get { return this.statesCore; } }
        protected internal Rect ViewBounds { get { return this.viewBoundsCore; } }
        public void Arrange(Size size) {
            // Does nothing while the layout is ready, so repeated calls without SetDirty cost
            // nothing; it also does nothing once disposal has started.
            if(IsReady || IsDisposingInProgress) return;
            var bounds = new Rect(GetArrangeOrigin(), size);
            if (HasRects) {
                RectsCore.Clear();
                RectsCore.Bounds = CalcBoundsCore(bounds);
                CalcRectsCore(RectsCore.Bounds);
            }
            if (HasStates) {
                ClearStates(PreventStatesClear);
                CalcStatesCore(PreventStatesClear);
            }
            // The ready flag is set last, after the rects and states are in place.
            this.viewBoundsCore = bounds;
            this.isReadyCore = true;
        }
        protected abstract void CalcRectsCore(Rect bounds);
        protected abstract void CalcStatesCore(bool saveStates);
        protected virtual void ClearStates(bool saveStates) {
            if (saveStates) return;
            StatesCore.Clear();
        }
        /// <summary>
        /// A hook for adjusting the outer rect before the part rects are computed; ViewBounds still
        /// stores the unadjusted rect.
        /// </summary>
        protected virtual Rect CalcBoundsCore(Rect bounds) {
            return bounds;
        }
        protected abstract Point GetArrangeOrigin();
        #region States & Rects
        public class BaseStates {
            public VisualState Bounds;
            public virtual void Clear() {
                Bounds = VisualState.Normal;
            }
        }
        public class BaseRects {
            public Rect Bounds;
            public virtual void Clear() {
                Bounds = Rect.Empty;
            }
        }
        #endregion
    }
}
