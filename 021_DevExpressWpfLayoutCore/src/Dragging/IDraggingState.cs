/*
 * Names the operations the dragging dispatcher can be in, and declares a state object that handles
 * mouse and key input for one OperationType and is notified when a client changes the state.
 */
namespace DevExpress.Wpf.Layout.Core.Dragging {
	using System;
	using System.Windows;
	using System.Windows.Input;
	public enum OperationType {
		Regular,
		Resizing,
		ClientDragging,
		FloatingMoving,
		FloatingResizing,
		NonClientDragging,
	}
	public interface IDraggingState<T> : IDisposable where T : class {
		IDraggingDispatcher<T> Dispatcher { get; }
		OperationType OperationType { get; }
		void OnStateChanged(IDraggingClient<T> client, OperationType newType);
		void ProcessMouseDown(IDraggingClient<T> client, Point clientPoint);
		void ProcessMouseMove(IDraggingClient<T> client, Point clientPoint);
		void ProcessMouseUp(IDraggingClient<T> client, Point clientPoint);
		void ProcessKey(IDraggingClient<T> client, Key key);
	}
}
