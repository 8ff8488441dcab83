/*
 * A view is at once a dragging client and a click target for visual state, bound to an adapter,
 * with a key, a layout root, raw mouse and key entry points, and a visual order that can be
 * invalidated.
 */
namespace DevExpress.Wpf.Layout.Core.Platform {
	using System.Windows.Input;
	using DevExpress.Wpf.Layout.Core.Dragging;
	using DevExpress.Wpf.Layout.Core.VisualState;
	public interface IView<T> : IPlatformAdapterDependent<T>, IDraggingClient<T>, IVisualStateDispatcherClient<T>, IBaseObject where T : class {
		object Key { get; }
		ILayoutWrapper<T> LayoutRoot { get; }
		void ProcessKey(Key key);
		void ProcessMouseDown(MouseEventArgs ea);
		void ProcessMouseUp(MouseEventArgs ea);
		void ProcessMouseMove(MouseEventArgs ea);
		void ProcessMouseLeave();
		int VisualOrder { get; }
		void InvalidateVisualOrder();
		void PerformLayoutRootRequest();
		void InvalidateLayout();
	}
}
