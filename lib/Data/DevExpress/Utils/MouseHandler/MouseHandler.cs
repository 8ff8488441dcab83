using System;
using System.Collections.Generic;
using System.Drawing;
using DevExpress.Data;

namespace DevExpress.Utils {
	/// <summary>
	/// Hands a control's mouse input to its current state. Press, move and release go to the
	/// state; the wheel goes to HandleMouseWheel. A state may scroll the view while the mouse is
	/// near an edge (the auto scroller).
	/// </summary>
	public abstract class MouseHandler {
		MouseHandlerState state;
		AutoScroller autoScroller;
		OfficeScroller officeScroller;
		public MouseHandlerState State { get { return state; } }
		public AutoScroller AutoScroller { get { return autoScroller; } }
		public OfficeScroller OfficeScroller { get { return officeScroller; } }
		protected virtual bool SupportsTripleClick { get { return true; } }
		public virtual void Initialize() {
			autoScroller = CreateAutoScroller();
			officeScroller = CreateOfficeScroller();
			SwitchToDefaultState();
		}
		public abstract void SwitchToDefaultState();
		protected abstract void CalculateAndSaveHitInfo(Point point);
		protected abstract AutoScroller CreateAutoScroller();
		protected abstract OfficeScroller CreateOfficeScroller();
		protected abstract void HandleClickTimerTick();
		protected abstract void HandleMouseWheel(MouseEventArgs e);
		protected abstract void StartOfficeScroller(Point clientPoint);
		public virtual void SwitchStateCore(MouseHandlerState newState, Point mousePosition) {
			if(state != null) state.Finish();
			state = newState;
			if(state != null) state.Start();
		}
		public virtual void OnMouseDown(MouseEventArgs e) {
			CalculateAndSaveHitInfo(e.Location);
			if(e.Button == MouseButtons.Middle && officeScroller != null) {
				StartOfficeScroller(e.Location);
				return;
			}
			if(state != null) state.OnMouseDown(e);
		}
		public virtual void OnMouseMove(MouseEventArgs e) {
			CalculateAndSaveHitInfo(e.Location);
			if(state == null) return;
			if(state.AutoScrollEnabled && autoScroller != null)
				autoScroller.Handle(e.Location);
			state.OnMouseMove(e);
		}
		public virtual void OnMouseUp(MouseEventArgs e) {
			if(state != null) state.OnMouseUp(e);
		}
		public virtual void OnMouseWheel(MouseEventArgs e) {
			HandleMouseWheel(e);
		}
	}
	public abstract class MouseHandlerState {
		readonly MouseHandler mouseHandler;
		protected MouseHandlerState(MouseHandler mouseHandler) {
			Guard.ArgumentNotNull(mouseHandler, "mouseHandler");
			this.mouseHandler = mouseHandler;
		}
		public MouseHandler MouseHandler { get { return mouseHandler; } }
		public virtual bool AutoScrollEnabled { get { return true; } }
		public virtual bool CanShowToolTip { get { return false; } }
		public virtual bool StopClickTimerOnStart { get { return true; } }
		public virtual void Start() {
		}
		public virtual void Finish() {
		}
		public virtual void OnMouseDown(MouseEventArgs e) {
		}
		public virtual void OnMouseMove(MouseEventArgs e) {
		}
		public virtual void OnMouseUp(MouseEventArgs e) {
		}
	}
	/// <summary>
	/// An area of the control where the mouse scrolls the view, and the scroll it does.
	/// </summary>
	public class AutoScrollerHotZone {
		public AutoScrollerHotZone(Rectangle bounds, Action scroll) {
			Bounds = bounds;
			Scroll = scroll;
		}
		public Rectangle Bounds { get; private set; }
		public Action Scroll { get; private set; }
	}
	/// <summary>
	/// Scrolls while the mouse is in one of the hot zones a control populates.
	/// </summary>
	public abstract class AutoScroller {
		readonly MouseHandler mouseHandler;
		readonly List<AutoScrollerHotZone> hotZones = new List<AutoScrollerHotZone>();
		protected AutoScroller(MouseHandler mouseHandler) {
			this.mouseHandler = mouseHandler;
		}
		public MouseHandler MouseHandler { get { return mouseHandler; } }
		public List<AutoScrollerHotZone> HotZones { get { return hotZones; } }
		protected abstract void PopulateHotZones();
		public virtual void Handle(Point mousePosition) {
			hotZones.Clear();
			PopulateHotZones();
			foreach(AutoScrollerHotZone zone in hotZones)
				if(zone.Bounds.Contains(mousePosition)) {
					zone.Scroll();
					return;
				}
		}
	}
	/// <summary>
	/// Scrolling by dragging from a point after a middle-button press.
	/// </summary>
	public abstract class OfficeScroller {
		public abstract void Start(Point startPoint);
	}
}
