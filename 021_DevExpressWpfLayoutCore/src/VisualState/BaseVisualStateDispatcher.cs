/*
 * Tracks the hot and pressed visual state of layout elements from mouse events and raises clicks.
 * ProcessMouseEvent turns the event point into hit info through the adapter and routes it to the
 * down, move, up or leave handler. These handlers remember the last hot and pressed hit info,
 * clear the state of an element the pointer has left and write new state into the element's
 * ViewInfo. A click goes to the adapter's active view when all buttons are released over the same
 * hit-test region that was recorded as pressed. Dispose, a missing adapter or disabled
 * visual-state processing stops the handlers from acting.
 */
namespace DevExpress.Wpf.Layout.Core.VisualState {
	using System;
	using System.Windows;
	using DevExpress.Wpf.Layout.Core.Dragging;
	using DevExpress.Wpf.Layout.Core.Platform;
	using DevExpress.Wpf.Layout.Core.Sizing;

	public class BaseVisualStateDispatcher<T> : IVisualStateDispatcher<T> where T : class {
		bool isDisposingInProgressCore;
		private IPlatformAdapter<T> adapterCore;
		/// <summary>
		/// Last hit info seen by the move or leave handler; its element has its hot state cleared
		/// once the pointer reaches a different element.
		/// </summary>
		private BaseSizeableElementHitInfo<T> prevHotInfo;
		/// <summary>
		/// Same role as prevHotInfo, for pressed state with the down and up handlers.
		/// </summary>
		private BaseSizeableElementHitInfo<T> prevPressedInfo;
		public BaseVisualStateDispatcher(IPlatformAdapter<T> adapter) {
			this.adapterCore = adapter;
		}
		#region IDisposable
		/// <summary>
		/// The flag is set before OnDispose runs, so a second Dispose does nothing.
		/// </summary>
		public void Dispose() {
			if(!IsDisposingInProgress) {
				isDisposingInProgressCore = true;
				OnDispose();
			}
		}
		protected virtual void OnDispose() {
			prevHotInfo = null;
			prevPressedInfo = null;
			// With the adapter gone, Enabled is false and every handler returns early.
			adapterCore = null;
		}
		#endregion
		protected bool IsDisposingInProgress { get { return isDisposingInProgressCore; } }
		public IPlatformAdapter<T> Adapter { get { return adapterCore; } }
		protected bool IsEventProcessingLocked { get { return IsDisposingInProgress || !Enabled; } }
		protected bool Enabled { get { return Adapter != null && Adapter.VisualStateProcessingEnabled; } }
		/// <summary>
		/// Drops remembered hit info whose element is being disposed, so the reset helpers do not
		/// write state into that element.
		/// </summary>
		void CheckPrevHitInfoRef(ref BaseSizeableElementHitInfo<T> info) {
			if(info != null && info.Element != null && info.Element.IsDisposing) {
				info = null;
			}
		}
		public void ProcessMouseEvent(IView<T> view, MouseEventType eventType, MouseEventArgs ea) {
			CheckPrevHitInfoRef(ref prevHotInfo);
			CheckPrevHitInfoRef(ref prevPressedInfo);
			// Without event args no hit test runs and Empty is used.
			var info = ea != null ?
				Adapter.CalcHitInfo(view, ea.Point) :
				BaseSizeableElementHitInfo<T>.Empty;
			// Events whose hit element is being disposed are ignored entirely.
			if(CanProcessVisualState(info)) {
				switch(eventType) {
					case MouseEventType.MouseDown:
						ProcessMouseDown(info, ea);
						break;
					case MouseEventType.MouseMove:
						ProcessMouseMove(info, ea);
						break;
					case MouseEventType.MouseUp:
						ProcessMouseUp(info, ea);
						break;
					case MouseEventType.MouseLeave:
						ProcessMouseLeave();
						break;
				}
			}
		}
		protected bool CanProcessVisualState(BaseSizeableElementHitInfo<T> hitInfo) {
			return hitInfo.Element == null || !hitInfo.Element.IsDisposing;
		}
		protected void ProcessMouseDown(BaseSizeableElementHitInfo<T> downHitInfo, MouseEventArgs ea) {
			if(IsEventProcessingLocked) return;
			CheckResetPrevPressedElement(downHitInfo);
			// Equality, not a flag test: with Left and Right both held, Buttons is Left|Right and
			// no pressed info is set; a press outside the element's pressed region records Empty.
			if(ea.Buttons == MouseButtons.Left) {
				SetElementPressedInfo(downHitInfo.Element, downHitInfo.IsPressed ?
					downHitInfo : BaseSizeableElementHitInfo<T>.Empty);
			}
		}
		protected void ProcessMouseUp(BaseSizeableElementHitInfo<T> upHitInfo, MouseEventArgs ea) {
			if(IsEventProcessingLocked) return;
			CheckResetPrevPressedElement(upHitInfo);
			// Read after the click action, so an element that began disposing during it keeps its
			// state untouched.
			var disposing = false;
			// None means every button is released; otherwise only the pressed info is cleared.
			if(ea.Buttons == MouseButtons.None && upHitInfo.Element != null) {
				if(CheckClick(upHitInfo)) {
					DoClickAction(upHitInfo);
				}
				disposing = upHitInfo.Element.IsDisposing;
			}
			if(!disposing) {
				SetElementPressedInfo(upHitInfo.Element, BaseSizeableElementHitInfo<T>.Empty);
			}
		}
		protected void ProcessMouseMove(BaseSizeableElementHitInfo<T> moveInfo, MouseEventArgs ea) {
			if(IsEventProcessingLocked) return;
			CheckResetPrevHotElement(moveInfo);
			// A move outside the element's hot region records Empty, which clears its hot look.
			SetElementHotTrackedInfo(moveInfo.Element, moveInfo.IsHot ?
				moveInfo : BaseSizeableElementHitInfo<T>.Empty);
		}
		protected void ProcessMouseLeave() {
			if(IsEventProcessingLocked) return;
			// Passing Empty clears the previous hot element when it differs from Empty's element,
			// and leaves Empty as the remembered hot info.
			CheckResetPrevHotElement(BaseSizeableElementHitInfo<T>.Empty);
		}
		protected void DoClickAction(BaseSizeableElementHitInfo<T> clickInfo) {
			// Clicks go to the adapter's active view, not to the view the event came from.
			Adapter.ActiveView.OnClick(clickInfo.Element, clickInfo);
		}
		bool CheckClick(BaseSizeableElementHitInfo<T> info) {
			// The element must have states, and the release must hit the region recorded as
			// pressed; a press on one region and a release on another gives different HitTest
			// values and no click.
			return info.Element != null && 
				(info.Element.ViewInfo.HasStates && info.Element.ViewInfo.States.Pressed.HitTest == info.HitTest);
		}
		void CheckResetPrevHotElement(BaseSizeableElementHitInfo<T> info) {
			// Compared by reference; when the element is the same, its old state is left for the
			// caller to overwrite, and the remembered info is replaced either way.
			if(prevHotInfo != null && !object.ReferenceEquals(prevHotInfo.Element, info.Element)) {
				SetElementHotTrackedInfo(prevHotInfo.Element, BaseSizeableElementHitInfo<T>.Empty);
			}
			prevHotInfo = info;
		}
		void CheckResetPrevPressedElement(BaseSizeableElementHitInfo<T> info) {
			if(prevPressedInfo != null && !object.ReferenceEquals(prevPressedInfo.Element, info.Element)) {
				SetElementPressedInfo(prevPressedInfo.Element, BaseSizeableElementHitInfo<T>.Empty);
			}
			prevPressedInfo = info;
		}
		void SetElementHotTrackedInfo(BaseSizeableElement<T> element, BaseSizeableElementHitInfo<T> info) {
			if(element != null) element.ViewInfo.SetHotTrackedInfo(info);
		}
		void SetElementPressedInfo(BaseSizeableElement<T> element, BaseSizeableElementHitInfo<T> info) {
			if(element != null) element.ViewInfo.SetPressedInfo(info);
		}
	}
}
