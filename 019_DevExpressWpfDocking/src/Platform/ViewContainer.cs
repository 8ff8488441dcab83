/*
 * Hosts floating dock panes. A ViewContainer ties a DockPaneContainer and a layout item to a child
 * element. On activation it builds a floating view over the child's first visual child and adds
 * that view to the container's drag adapter. FloatingPanePopup and FloatingPaneWindow each wrap
 * their own content in a ViewContainer, passing any previous one to Ref.Dispose, and
 * UpdateViewContainer activates it, so CreateViewContainer must run first. The window host also
 * takes a visible owner window when it can, and from then on converts floating bounds from
 * container to screen coordinates.
 */
namespace DevExpress.Wpf.Docking.Platform {
	using System;
	using System.Windows;
	using System.Windows.Controls;
	using System.Windows.Controls.Primitives;
	using System.Windows.Media;
	using DevExpress.Wpf.Layout.Core.Platform;
	using DevExpress.Wpf.Layout.Core;
	using DevExpress.Wpf.Layout.Core.Sizing;
	using DevExpress.Wpf.Docking.VisualElements;
	public class ViewContainer : IDisposable {
		public ViewContainer(DockPaneContainer container, BaseLayoutItem item, UIElement child) { containerCore = container;layoutItemCore = item;childCore = child; }
		void IDisposable.Dispose() {
			// The flag makes OnDispose run at most once, however often Dispose is called.
			if(!isDisposingCore) { isDisposingCore = true; OnDispose(); }
			GC.SuppressFinalize(this);
		}
		protected void OnDispose() {
			Ref.Dispose(ref viewCore);
			containerCore = null; paneCore = null;
		}
		public BaseLayoutItem LayoutItem { get { return layoutItemCore; } }
		public UIElement Child { get { return childCore; } }
		public DockPaneContainer Container { get { return containerCore; } }
		/// <summary>
		/// Resolved on first read and cached. VisualTreeHelper.GetChild throws when Child has no
		/// visual child, and a result that is not a UIElement stays null, so the lookup repeats on
		/// later reads.
		/// </summary>
		public UIElement Pane { get { if(paneCore == null) paneCore = VisualTreeHelper.GetChild(Child, 0) as UIElement;return paneCore; } }
		/// <summary>
		/// Null when the layout item is not a LayoutFloatGroup, and CreateView then passes that
		/// null on.
		/// </summary>
		public LayoutFloatGroup Group { get { return LayoutItem as LayoutFloatGroup; } }
		public IView<DockPane> View { get { return viewCore; } }
		public void ActivateView() {
			// A second call returns here, so the view is built and added to the drag adapter only
			// once.
			if(View != null) return;
			// The pane is tagged with its container before the view exists; VisualizerAdorner
			// reads the same attached property from its adorned element.
			Pane.SetValue(DockPaneContainer.DockPaneContainerProperty, Container);
			viewCore = CreateView();
			Container.DragAdapter.Views.Add(View);
		}
		protected virtual IView<DockPane> CreateView() {
			return new WPFFloatingView<DockPane>(Group, Pane);
		}
		bool isDisposingCore;
		DockPaneContainer containerCore;
		BaseLayoutItem layoutItemCore;
		UIElement paneCore;
		IView<DockPane> viewCore;
		UIElement childCore;
	}
	public class FloatingPanePopup : Popup, IViewContainerOwner, IDisposable {
		public FloatingPanePopup() { 
			AllowsTransparency = true;
		}
		void IDisposable.Dispose() {
			if(!isDisposingCore) {
				isDisposingCore = true;
				Ref.Dispose(ref viewContainerCore);
			}
			GC.SuppressFinalize(this);
		}
		public ViewContainer ViewContainer { get { return viewContainerCore; } }
		/// <summary>
		/// Child is captured now, so a Child assigned later is not seen by this ViewContainer.
		/// </summary>
		public void CreateViewContainer(DockPaneContainer container, BaseLayoutItem item) {
			this.PlacementTarget = container;
			this.Placement = System.Windows.Controls.Primitives.PlacementMode.Absolute;
			Ref.Dispose(ref viewContainerCore);
			viewContainerCore = new ViewContainer(container, item, this.Child);
		}
		public void UpdateViewContainer() {
			ViewContainer.ActivateView();
		}
		bool isDisposingCore;
		ViewContainer viewContainerCore;
	}
	public class FloatingPaneWindow : Window, IViewContainerOwner, IDisposable {
		/// <summary>
		/// Starts as a borderless, transparent, topmost 1x1 window at the screen origin;
		/// SetFloatingBounds gives it its real place and size.
		/// </summary>
		public FloatingPaneWindow() {
			AllowsTransparency = true;
			ShowInTaskbar = false;
			this.Background = System.Windows.Media.Brushes.Transparent;
			ResizeMode = ResizeMode.NoResize;
			WindowStyle = System.Windows.WindowStyle.None;
			WindowStartupLocation = System.Windows.WindowStartupLocation.Manual;
			this.Left = 0.0;
			this.Top = 0.0;
			this.Width = 1.0;
			this.Height = 1.0;
			Topmost = true;
			this.Loaded += OnWindowLoaded;
			this.Unloaded += OnWindowUnloaded;
		}
		void IDisposable.Dispose() {
			if(!isDisposingCore) {
				isDisposingCore = true;
				this.Loaded -= OnWindowLoaded;
				this.Unloaded -= OnWindowUnloaded;
				Ref.Dispose(ref viewContainerCore);
			}
			GC.SuppressFinalize(this);
		}
		void OnWindowLoaded(object sender, RoutedEventArgs e) {
			WindowActivationInterceptor.Register(this);
		}
		void OnWindowUnloaded(object sender, RoutedEventArgs e) {
			WindowActivationInterceptor.UnRegister(this);
		}
		public ViewContainer ViewContainer { get { return viewContainerCore; } }
		public void CreateViewContainer(DockPaneContainer container, BaseLayoutItem item) {
			TrySetOwner(container);
			Ref.Dispose(ref viewContainerCore);
			viewContainerCore = new ViewContainer(container, item, this.Content as UIElement);
		}
		public void UpdateViewContainer() {
			ViewContainer.ActivateView();
		}
		public void SetFloatingBounds(DockPaneContainer container, Rect bounds) {
			TrySetOwner(container);
			// An empty size leaves the window where it was, though an owner may already have been
			// taken above.
			if(MathHelper.IsEmpty(bounds.Size)) return;
			bounds = CorrectBounds(container, bounds);
			this.Left = bounds.Left;
			this.Top = bounds.Top;
			this.Width = bounds.Width;
			this.Height = bounds.Height;
		}
		/// <summary>
		/// Once an owner is set, bounds.Location is read as relative to the container and turned
		/// into screen coordinates. At 96 DPI, a container at screen (100, 50) turns (10, 20,
		/// 200x150) into (110, 70, 200x150). Without an owner the bounds pass through unchanged.
		/// </summary>
		Rect CorrectBounds(DockPaneContainer container, Rect bounds) {
			if(this.Owner != null) {
				Point p = container.PointToScreen(bounds.Location);
				bounds = new Rect(p, bounds.Size);
			}
			return bounds;
		}
		/// <summary>
		/// The owner is set once. WPF throws when a window that has never been shown is made Owner,
		/// and the IsVisible check avoids that case.
		/// </summary>
		void TrySetOwner(DockPaneContainer container) {
			if(this.Owner != null || container == null) return;
			Window ownerWindow = Window.GetWindow(container);
			if(ownerWindow != null && ownerWindow.IsVisible)
				Owner = ownerWindow;
		}
		bool isDisposingCore;
		ViewContainer viewContainerCore;
	}
}
