/*
 * Declares the platform adapter, which exposes the views and the dragging, visual-state and
 * view-element services, and takes view mouse and key events, hit-test requests, floating-view
 * creation and z-order sorting of clients; dependent services reach it through
 * IPlatformAdapterDependent.
 */
namespace DevExpress.Wpf.Layout.Core.Platform {
	using System;
	using System.Windows;
	using System.Windows.Input;
	using DevExpress.Wpf.Layout.Core;
	using DevExpress.Wpf.Layout.Core.Dragging;
	using DevExpress.Wpf.Layout.Core.Sizing;
	using DevExpress.Wpf.Layout.Core.VisualState;
	public interface IPlatformAdapterDependent<T> where T : class {
		IPlatformAdapter<T> Adapter { get; }
	}
	public delegate void DoubleClickHandler<T>(MouseEventArgs e) where T : class;
	/// <summary>
	/// Flags enum over long; each button is a distinct power of two, so buttons combine with
	/// bitwise OR and None means no button.
	/// </summary>
	[Flags]
	public enum MouseButtons : long {
		None = 0,
		Left = 1048576,
		Right = 2097152,
		Middle = 4194304
	}
	public interface IPlatformAdapter<T> : IDisposable where T : class {
		IView<T> ActiveView { get; }
		ViewCollection<T> Views { get; }
		IDraggingDispatcher<T> DragDispatcher { get; }
		IVisualStateDispatcher<T> VisualStateDispatcher { get; }
		IViewElementFactory<T> ViewElementFactory { get; }
		bool VisualStateProcessingEnabled { get; }
		void CheckView(IView<T> view);
		void ProcessViewMouseEvent(IView<T> view, MouseEventType eventType, MouseEventArgs ea);
		void ProcessViewKeyEvent(IView<T> view, Key key);
		BaseSizeableElementHitInfo<T> CalcHitInfo(IView<T> view, Point hitPoint);
		IView<T> CreateFloatingView(ILayoutWrapper<T> layoutRoot);
		void SortClientsByZOrder(IDraggingClient<T>[] clients);
		void Activate(ILayoutWrapper<T> element);
	}
}
