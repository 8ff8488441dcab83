/*
 * Declares what a view must offer a dragging dispatcher: hit testing, conversion between client
 * and screen points, mouse capture, escape handling, and three groups of members for resizing an
 * item, dragging and dropping an item, and moving or resizing a floating view. Each group pairs
 * Can checks and item requests, which map a client point to an ILayoutWrapper<T>, with Do calls
 * for begin, progress, end and cancel that take a wrapper of that same type back. IsFloating,
 * BringToFront, DoFloat and DoCloseFloating cover turning an item into a floating view and closing
 * it.
 */
using System.Windows;
namespace DevExpress.Wpf.Layout.Core.Dragging {
	public interface IDraggingClient<T> where T : class {
		bool IsActiveAndCanProcessEvent { get; }
		bool HitTest(Point screenPoint);
		Point ClientToScreen(Point clientPoint);
		Point ScreenToClient(Point screenPoint);
		void DoEscapeOperation();
		void DoHideDragVisualization();
		DevExpress.Wpf.Layout.Core.ILayoutWrapper<T> ProcessResizeItemRequest(Point clientPoint);
		bool IsPointInItemResizeBounds(Point clientPoint);
		bool CanProcessResizing { get; }
		bool CanResize(Point clientPoint);
		void DoBeginResizing(DevExpress.Wpf.Layout.Core.ILayoutWrapper<T> resizeItem, Point clientPoint);
		void DoResizing(DevExpress.Wpf.Layout.Core.ILayoutWrapper<T> resizeItem, Point clientPoint);
		void DoEndResizing(DevExpress.Wpf.Layout.Core.ILayoutWrapper<T> resizeItem, Point clientPoint);
		void DoResizingCancel();
		/// <summary>
		/// Returns the same wrapper type that DoBeginDrag, DoDragging and DoDrop take as dragItem,
		/// just as ProcessResizeItemRequest pairs with the resizing calls.
		/// </summary>
		DevExpress.Wpf.Layout.Core.ILayoutWrapper<T> ProcessDragItemRequest(Point clientPoint);
		bool IsPointInItemDragBounds(Point clientPoint);
		bool CanProcessDragging { get; }
		bool CanDrag(Point clientPoint);
		bool CanDrop(Point clientPoint);
		void OnDragEnter();
		void OnDragLeave();
		void DoBeginDrag(Point clientPoint, DevExpress.Wpf.Layout.Core.ILayoutWrapper<T> dragItem);
		void DoDragging(Point clientPoint, DevExpress.Wpf.Layout.Core.ILayoutWrapper<T> dragItem);
		void DoDrop(Point clientPoint, DevExpress.Wpf.Layout.Core.ILayoutWrapper<T> dragItem);
		void DoDragCancel();
		bool IsFloating { get; }
		void BringToFront();
		bool CanFloatDragItem(DevExpress.Wpf.Layout.Core.ILayoutWrapper<T> dragItem);
		Rect MeasureFloatRect(DevExpress.Wpf.Layout.Core.ILayoutWrapper<T> floatingItem, Rect screenRect);
		void DoFloat(Rect screenRect);
		bool CanDropFloatingItem(Point clientPoint, DevExpress.Wpf.Layout.Core.ILayoutWrapper<T> floatingItem);
		void DoCloseFloating();
		/// <summary>
		/// The floating members take screen points and rectangles, unlike the item members above
		/// that take client points; ClientToScreen and ScreenToClient convert between the two.
		/// </summary>
		void FloatingDoBeginDrag(Point screenLocation);
		void FloatingDoDragging(Point screenLocation);
		void FloatingDoEndDrag(Point screenLocation);
		void FloatingDoBeginResizing(Rect screenRect);
		void FloatingDoResizing(Rect screenRect);
		void FloatingDoEndResizing(Rect screenRect);
		void OnFloatingDragLeave(DevExpress.Wpf.Layout.Core.ILayoutWrapper<T> floatingItem);
		void OnFloatingDragOver(Point clientPoint, DevExpress.Wpf.Layout.Core.ILayoutWrapper<T> floatingItem);
		void OnFloatingDropOver(Point clientPoint, DevExpress.Wpf.Layout.Core.ILayoutWrapper<T> floatingItem);
		void ReleaseCapture();
		void SetCapture();
	}
}
