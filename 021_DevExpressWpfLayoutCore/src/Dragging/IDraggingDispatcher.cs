/*
 * Contract for the object that receives mouse and key events from registered dragging clients and
 * holds the state of the current operation. OperationType and SetState report and change which
 * operation runs, while the settable properties hold the item, the source client and the start
 * rectangles and points of a drag, float or resize. It is disposable and tied to a platform
 * adapter.
 */
using System;
using System.Windows;
using DevExpress.Wpf.Layout.Core.Platform;
namespace DevExpress.Wpf.Layout.Core.Dragging {
	public interface IDraggingDispatcher<T> : IPlatformAdapterDependent<T>, IDisposable where T : class {
		bool RegisterClient(DevExpress.Wpf.Layout.Core.Dragging.IDraggingClient<T> client);
		bool UnRegisterClient(DevExpress.Wpf.Layout.Core.Dragging.IDraggingClient<T> client);
		void ProcessMouseEvent(DevExpress.Wpf.Layout.Core.Dragging.IDraggingClient<T> sender, MouseEventType eventType, MouseEventArgs ea);
		void ProcessKeyEvent(DevExpress.Wpf.Layout.Core.Dragging.IDraggingClient<T> sender, System.Windows.Input.Key key);
		OperationType OperationType { get; }
		void SetState(IDraggingClient<T> client, OperationType type);
		bool IsBeginDragOperation { get; set; }
		bool IsBeginResizeOperation { get; set; }
		DevExpress.Wpf.Layout.Core.ILayoutWrapper<T> ResizeItem { get; set; }
		DevExpress.Wpf.Layout.Core.ILayoutWrapper<T> DragItem { get; set; }
		IDraggingClient<T> DragSource { get; set; }
		Rect FloatStartRect { get; set; }
		Point FloatMovingStart { get; set; }
		Point FloatResizingStart { get; set; }
		Rect ItemStartRect { get; set; }
		Point ItemResizingStart { get; set; }
		Point ItemDraggingStart { get; set; }
		IDraggingClient<T> FloatItem(IDraggingClient<T> client, DevExpress.Wpf.Layout.Core.ILayoutWrapper<T> item);
		IDraggingClient<T> GetFloatingBehind(IDraggingClient<T> floating, Point screenPoint);
		void PerformEscapeOperation();
		void PerformHideDragVisualizer();
	}
}
