/*
 * Kinds of mouse event that the dispatchers route to handlers.
 */
namespace DevExpress.Wpf.Layout.Core.Dragging {
	public enum MouseEventType {
		MouseDown,
		MouseUp,
		MouseMove,
		MouseLeave
	}
}
