/*
 * Adapts an IView<T> to a WPF panel. It passes left-button presses and releases, every mouse move
 * and mouse leave into the view, with positions in panel coordinates. It draws the view's layout
 * root through a LayoutVisualizer, repaints whenever that root raises ViewUpdated, and resizes the
 * root with the panel. SetView swaps views and moves the ViewUpdated subscription with them;
 * MainViewPanel starts with no view.
 */
namespace DevExpress.Wpf.Docking.Platform {
	using System.Windows;
	using System.Windows.Controls;
	using DevExpress.Wpf.Layout.Core;
	using System;
	using System.Windows.Media;
	using System.Windows.Input;
	using DevExpress.Wpf.Layout.Core.Platform;
	using DevExpress.Wpf.Docking.VisualElements;
	public class ViewPanel<T> : Panel, IDisposable where T : class {
		/// <summary>
		/// The subscription depends on Root at this moment, so a null view subscribes nothing until
		/// SetView.
		/// </summary>
		public ViewPanel(IView<T> view) { viewCore = view; visualizer = new LayoutVisualizer<T>(); StartListenViewUpdated(); }
		void IDisposable.Dispose() {
			if(!IsDisposing) {
				isDisposingCore = true;
				OnDispose();
			}
		}
		protected virtual void OnDispose() {
			StopListenViewUpdated();
			Ref.Dispose(ref visualizer);
			viewCore = null;
		}
		protected bool IsDisposing { get { return isDisposingCore; } }
		protected ILayoutWrapper<T> Root { get { if(View == null) return null;return View.LayoutRoot; } }
		protected IView<T> View { get { return viewCore; } }
		internal void SetView(IView<T> view) { 
			// Unsubscribing must come before the swap because Root is read through View; after the
			// swap the old root could no longer be reached to detach the handler.
			StopListenViewUpdated();
			viewCore = view; 
			StartListenViewUpdated();
			InvalidateVisual();
		}
		void StopListenViewUpdated() {
			ISupportViewInfo<T> supportInfo = Root as ISupportViewInfo<T>;
			if(supportInfo != null) supportInfo.ViewUpdated -= new ViewUpdatedHandler(OnViewUpdated);
		}
		void StartListenViewUpdated() {
			ISupportViewInfo<T> supportInfo = Root as ISupportViewInfo<T>;
			if(supportInfo != null) supportInfo.ViewUpdated += new ViewUpdatedHandler(OnViewUpdated);
		}
		void OnViewUpdated(Rect rect) {
			InvalidateVisual();
		}
		/// <summary>
		/// The mouse handlers call View directly and assume a view has been set.
		/// </summary>
		protected override void OnMouseLeave(System.Windows.Input.MouseEventArgs e) {
			base.OnMouseLeave(e);
			View.ProcessMouseLeave();
		}
		protected override void OnMouseDown(MouseButtonEventArgs e) {
			base.OnMouseDown(e);
			if(e.ChangedButton == MouseButton.Left) View.ProcessMouseDown(FromMouseEventArgs(e));
		}
		protected override void OnMouseUp(MouseButtonEventArgs e) {
			base.OnMouseUp(e);
			if(e.ChangedButton == MouseButton.Left) View.ProcessMouseUp(FromMouseEventArgs(e));
		}
		protected override void OnMouseMove(System.Windows.Input.MouseEventArgs e) {
			base.OnMouseMove(e);
			View.ProcessMouseMove(FromMouseEventArgs(e));
		}
		protected override void OnRender(System.Windows.Media.DrawingContext dc) {
			base.OnRender(dc);
			visualizer.DrawObject(dc, Root);
		}
		/// <summary>
		/// Both conversions report the left button whatever was pressed; only the down and up
		/// handlers check ChangedButton first.
		/// </summary>
		protected DevExpress.Wpf.Layout.Core.Platform.MouseEventArgs FromMouseEventArgs(MouseButtonEventArgs e) {
			return new DevExpress.Wpf.Layout.Core.Platform.MouseEventArgs(e.GetPosition(this), DevExpress.Wpf.Layout.Core.Platform.MouseButtons.Left);
		}
		protected DevExpress.Wpf.Layout.Core.Platform.MouseEventArgs FromMouseEventArgs(System.Windows.Input.MouseEventArgs e) {
			return new DevExpress.Wpf.Layout.Core.Platform.MouseEventArgs(e.GetPosition(this), DevExpress.Wpf.Layout.Core.Platform.MouseButtons.Left);
		}
		protected override void OnRenderSizeChanged(SizeChangedInfo sizeInfo) {
			base.OnRenderSizeChanged(sizeInfo);
			// The root must implement IBaseSizeable or this cast throws.
			if(Root != null) ((IBaseSizeable)Root).Resize(sizeInfo.NewSize);
		}
		bool isDisposingCore;
		IView<T> viewCore;
		LayoutVisualizer<T> visualizer;
	}
	public class MainViewPanel : ViewPanel<DockPane> {
		public MainViewPanel() : base(null) { }
	}
}
