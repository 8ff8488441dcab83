/*
 * Routes mouse and key events from registered clients to the current dragging state, and switches
 * states as an operation is armed, started, finished or cancelled. The dispatcher holds the data
 * the states share: drag source, drag or resize item, and start points and rectangles. The states
 * keep only their own per-operation fields. RegularState arms an operation on mouse down and
 * captures the mouse. On a move past the threshold it calls SetState, which runs OnLeave on the
 * old state and OnEnter on the new one, and then replays the move so the new state handles it at
 * once. A mouse up or Escape ends in Finish, which returns to Regular, releases capture and clears
 * the shared data.
 */
namespace DevExpress.Wpf.Layout.Core.Dragging {
	using System;
	using System.Collections.Generic;
	using System.Windows;
	using System.Windows.Input;
	using DevExpress.Wpf.Layout.Core.Platform;
	using DevExpress.Wpf.Layout.Core.Sizing;
	/// <summary>
	/// Drag, resize and float state machine. A press on a header or a border only arms an
	/// operation; it begins once the mouse moves past the drag threshold. Each OperationType has
	/// one state; Escape cancels the running operation.
	/// </summary>
	public class BaseDraggingDispatcher<T> : IDraggingDispatcher<T> where T : class {
		/// <summary>
		/// A move must exceed this strictly in either axis. With a press at (10,10), a move to
		/// (14,10) keeps the operation armed, while (14.5,10) starts it.
		/// </summary>
		public const double DragThreshold = 4d;
		IPlatformAdapter<T> adapterCore;
		List<IDraggingClient<T>> clientsCore = new List<IDraggingClient<T>>();
		/// <summary>
		/// One state instance is built per OperationType in the constructor and reused for every
		/// operation, so a state's own fields carry over between operations unless OnEnter or
		/// OnLeave resets them.
		/// </summary>
		Dictionary<OperationType, IDraggingState<T>> statesCore = new Dictionary<OperationType, IDraggingState<T>>();
		IDraggingState<T> stateCore;
		bool isDisposingCore;

		public BaseDraggingDispatcher(IPlatformAdapter<T> adapter) {
			this.adapterCore = adapter;
			// Every OperationType value gets a state, and any value that CreateState does not list
			// falls back to a RegularState.
			foreach(OperationType type in Enum.GetValues(typeof(OperationType)))
				statesCore.Add(type, CreateState(type));
			this.stateCore = statesCore[OperationType.Regular];
		}
		public void Dispose() {
			if(isDisposingCore) return;
			isDisposingCore = true;
			// After this, ProcessMouseEvent and ProcessKeyEvent return early, and SetState does
			// nothing because stateCore is null.
			foreach(IDraggingState<T> state in statesCore.Values) state.Dispose();
			statesCore.Clear();
			clientsCore.Clear();
			stateCore = null;
			DragSource = null;
			DragItem = ResizeItem = null;
			adapterCore = null;
		}
		protected virtual IDraggingState<T> CreateState(OperationType type) {
			switch(type) {
				case OperationType.Resizing: return new ResizingState<T>(this);
				case OperationType.ClientDragging: return new ClientDraggingState<T>(this);
				case OperationType.FloatingMoving: return new FloatingMovingState<T>(this, OperationType.FloatingMoving);
				case OperationType.FloatingResizing: return new FloatingResizingState<T>(this);
				case OperationType.NonClientDragging: return new FloatingMovingState<T>(this, OperationType.NonClientDragging);
			}
			return new RegularState<T>(this);
		}
		public IPlatformAdapter<T> Adapter { get { return adapterCore; } }
		public IDraggingClient<T>[] Clients { get { return clientsCore.ToArray(); } }
		public bool RegisterClient(IDraggingClient<T> client) {
			// The return value tells whether the client list changed; null and already registered
			// clients are rejected.
			if(client == null || clientsCore.Contains(client)) return false;
			clientsCore.Add(client);
			return true;
		}
		public bool UnRegisterClient(IDraggingClient<T> client) {
			if(!clientsCore.Remove(client)) return false;
			// Removing the client that owns the current operation switches back to Regular, so the
			// running state's OnLeave still runs.
			if(DragSource == client) {
				SetState(client, OperationType.Regular);
				DragSource = null;
			}
			return true;
		}
		public void ProcessMouseEvent(IDraggingClient<T> sender, MouseEventType eventType, DevExpress.Wpf.Layout.Core.Platform.MouseEventArgs ea) {
			// Events from a client that isn't registered are dropped.
			if(isDisposingCore || sender == null || ea == null || !clientsCore.Contains(sender)) return;
			switch(eventType) {
				case MouseEventType.MouseDown:
					// Only a left press reaches the state, but moves and releases are passed on
					// whatever the button.
					if(ea.Buttons == MouseButtons.Left) stateCore.ProcessMouseDown(sender, ea.Point);
					break;
				case MouseEventType.MouseMove:
					stateCore.ProcessMouseMove(sender, ea.Point);
					break;
				case MouseEventType.MouseUp:
					stateCore.ProcessMouseUp(sender, ea.Point);
					break;
			}
		}
		public void ProcessKeyEvent(IDraggingClient<T> sender, Key key) {
			// Unlike mouse events, key events are not checked against the registered clients.
			if(isDisposingCore || sender == null) return;
			stateCore.ProcessKey(sender, key);
		}
		public OperationType OperationType { get { return stateCore != null ? stateCore.OperationType : OperationType.Regular; } }
		/// <summary>
		/// The state left and the state entered are both told of the change, the first to end its
		/// operation and the second to begin it.
		/// </summary>
		public void SetState(IDraggingClient<T> client, OperationType type) {
			// A request for the type already running does nothing, so neither OnLeave nor OnEnter
			// runs and the operation is not restarted.
			if(stateCore == null || stateCore.OperationType == type) return;
			IDraggingState<T> prev = stateCore;
			// stateCore changes before the notifications are sent. If OnEnter itself calls Finish
			// (as FloatingMovingState does when floating fails), the nested SetState moves on to
			// Regular from inside this call.
			stateCore = statesCore[type];
			prev.OnStateChanged(client, type);
			stateCore.OnStateChanged(client, type);
		}
		public bool IsBeginDragOperation { get; set; }
		public bool IsBeginResizeOperation { get; set; }
		public ILayoutWrapper<T> ResizeItem { get; set; }
		public ILayoutWrapper<T> DragItem { get; set; }
		public IDraggingClient<T> DragSource { get; set; }
		public Rect FloatStartRect { get; set; }
		public Point FloatMovingStart { get; set; }
		public Point FloatResizingStart { get; set; }
		public Rect ItemStartRect { get; set; }
		public Point ItemResizingStart { get; set; }
		public Point ItemDraggingStart { get; set; }
		/// <summary>
		/// The adapter creates the floating view (the platform moves the item there); the view is
		/// registered as a client through the adapter's view collection.
		/// </summary>
		public IDraggingClient<T> FloatItem(IDraggingClient<T> client, ILayoutWrapper<T> item) {
			if(Adapter == null || item == null) return null;
			// With no adapter or no item this returns null, and FloatingMovingState then ends the
			// operation.
			return Adapter.CreateFloatingView(item);
		}
		public IDraggingClient<T> GetFloatingBehind(IDraggingClient<T> floating, Point screenPoint) {
			IDraggingClient<T>[] clients = Clients;
			// The snapshot is sorted in place, and the first client that passes the hit test in
			// that order wins. Without an adapter, registration order is used.
			if(Adapter != null) Adapter.SortClientsByZOrder(clients);
			foreach(IDraggingClient<T> client in clients) {
				// Skipping the moving window itself stops it from always being found under the
				// mouse.
				if(client == floating || !client.IsActiveAndCanProcessEvent) continue;
				IView<T> view = client as IView<T>;
				if(view != null && Adapter != null) Adapter.CheckView(view);
				if(client.HitTest(screenPoint)) return client;
			}
			return null;
		}
		public void PerformEscapeOperation() {
			// Escape goes to every registered client, not only the drag source.
			foreach(IDraggingClient<T> client in Clients) client.DoEscapeOperation();
		}
		public void PerformHideDragVisualizer() {
			foreach(IDraggingClient<T> client in Clients) client.DoHideDragVisualization();
		}
		internal void ResetOperation() {
			// Start points and rectangles are left as they are; the next armed operation
			// overwrites them.
			IsBeginDragOperation = IsBeginResizeOperation = false;
			DragItem = ResizeItem = null;
		}
	}
	public abstract class BaseDraggingState<T> : IDraggingState<T> where T : class {
		BaseDraggingDispatcher<T> dispatcherCore;
		protected BaseDraggingState(BaseDraggingDispatcher<T> dispatcher) {
			this.dispatcherCore = dispatcher;
		}
		public void Dispose() {
			dispatcherCore = null;
		}
		IDraggingDispatcher<T> IDraggingState<T>.Dispatcher { get { return dispatcherCore; } }
		protected BaseDraggingDispatcher<T> Dispatcher { get { return dispatcherCore; } }
		public abstract OperationType OperationType { get; }
		public void OnStateChanged(IDraggingClient<T> client, OperationType newType) {
			// SetState sends the new type to both states. The state left sees a type other than
			// its own and gets OnLeave, and the state entered gets OnEnter.
			if(newType == OperationType) OnEnter(client);
			else OnLeave(client);
		}
		protected virtual void OnEnter(IDraggingClient<T> client) { }
		protected virtual void OnLeave(IDraggingClient<T> client) { }
		public virtual void ProcessMouseDown(IDraggingClient<T> client, Point clientPoint) { }
		public virtual void ProcessMouseMove(IDraggingClient<T> client, Point clientPoint) { }
		public virtual void ProcessMouseUp(IDraggingClient<T> client, Point clientPoint) { }
		public virtual void ProcessKey(IDraggingClient<T> client, Key key) {
			// Escape is the only key handled; all other keys are ignored.
			if(key == Key.Escape) Cancel(client);
		}
		protected virtual void Cancel(IDraggingClient<T> client) {
			// Subclasses undo their own work first and then call this, which notifies all clients
			// and finishes.
			Dispatcher.PerformEscapeOperation();
			Finish(client);
		}
		protected void Finish(IDraggingClient<T> client) {
			// The drag source is preferred because a key event may come from a client other than
			// the one holding the capture.
			IDraggingClient<T> source = Dispatcher.DragSource ?? client;
			// The state changes before the shared data is cleared, so OnLeave still sees DragItem
			// and ResizeItem. Capture is not released on a source that is already being disposed.
			Dispatcher.SetState(source, OperationType.Regular);
			IBaseObject sourceObject = source as IBaseObject;
			if(sourceObject == null || !sourceObject.IsDisposing) source.ReleaseCapture();
			Dispatcher.ResetOperation();
			Dispatcher.DragSource = null;
		}
		protected static bool IsOutOfThreshold(Point start, Point current) {
			return Math.Abs(current.X - start.X) > BaseDraggingDispatcher<T>.DragThreshold ||
				Math.Abs(current.Y - start.Y) > BaseDraggingDispatcher<T>.DragThreshold;
		}
		protected static Rect GetScreenRect(IDraggingClient<T> client, ILayoutWrapper<T> item) {
			// Turns the item's client-space location into screen coordinates and keeps its size.
			return new Rect(client.ClientToScreen(item.ViewLocation), item.ViewSize);
		}
	}
	/// <summary>
	/// No operation: a left press on a resize border or a drag header arms the operation, and the
	/// first move past the threshold picks the state that runs it.
	/// </summary>
	public class RegularState<T> : BaseDraggingState<T> where T : class {
		public RegularState(BaseDraggingDispatcher<T> dispatcher) : base(dispatcher) { }
		public override OperationType OperationType { get { return OperationType.Regular; } }
		public override void ProcessMouseDown(IDraggingClient<T> client, Point clientPoint) {
			// Each press starts from a clean slate, dropping any operation that was armed but
			// never started.
			Dispatcher.ResetOperation();
			// Resizing is tested first, so a point inside both resize and drag bounds arms a
			// resize.
			if(client.CanProcessResizing && client.IsPointInItemResizeBounds(clientPoint) && client.CanResize(clientPoint)) {
				ILayoutWrapper<T> item = client.ProcessResizeItemRequest(clientPoint);
				if(item != null) {
					Dispatcher.ResizeItem = item;
					Dispatcher.IsBeginResizeOperation = true;
					Dispatcher.ItemResizingStart = clientPoint;
					Dispatcher.ItemStartRect = item.GetLayoutRect();
				}
			}
			else if(client.CanProcessDragging && client.IsPointInItemDragBounds(clientPoint) && client.CanDrag(clientPoint)) {
				ILayoutWrapper<T> item = client.ProcessDragItemRequest(clientPoint);
				if(item != null) {
					Dispatcher.DragItem = item;
					Dispatcher.IsBeginDragOperation = true;
					Dispatcher.ItemDraggingStart = clientPoint;
					Dispatcher.ItemStartRect = item.GetLayoutRect();
				}
			}
			// Capture is taken and a drag source is recorded only when the client returned an
			// item; otherwise the press changes nothing.
			if(Dispatcher.IsBeginDragOperation || Dispatcher.IsBeginResizeOperation) {
				Dispatcher.DragSource = client;
				client.SetCapture();
			}
		}
		public override void ProcessMouseMove(IDraggingClient<T> client, Point clientPoint) {
			// Moves from any other client are ignored, as are moves when nothing is armed.
			if(client != Dispatcher.DragSource) return;
			if(Dispatcher.IsBeginResizeOperation && IsOutOfThreshold(Dispatcher.ItemResizingStart, clientPoint)) {
				Dispatcher.IsBeginResizeOperation = false;
				Dispatcher.SetState(client, client.IsFloating ? OperationType.FloatingResizing : OperationType.Resizing);
				// The dispatcher now holds the new state, so replaying this same point lets it
				// apply the first step at once instead of waiting for the next move.
				Dispatcher.ProcessMouseEvent(client, MouseEventType.MouseMove, new DevExpress.Wpf.Layout.Core.Platform.MouseEventArgs(clientPoint, MouseButtons.Left));
			}
			// ResetOperation on press leaves at most one of the two flags set, so at most one of
			// these blocks runs.
			if(Dispatcher.IsBeginDragOperation && IsOutOfThreshold(Dispatcher.ItemDraggingStart, clientPoint)) {
				Dispatcher.IsBeginDragOperation = false;
				ILayoutWrapper<T> item = Dispatcher.DragItem;
				OperationType type = OperationType.ClientDragging;
				// A root of a floating view moves its window. Otherwise, an item the client can
				// float is dragged out into a new floating view (NonClientDragging). Anything else
				// stays a client drag.
				if(client.IsFloating && IsFloatingRoot(item))
					type = OperationType.FloatingMoving;
				else if(client.CanFloatDragItem(item))
					type = OperationType.NonClientDragging;
				Dispatcher.SetState(client, type);
				Dispatcher.ProcessMouseEvent(client, MouseEventType.MouseMove, new DevExpress.Wpf.Layout.Core.Platform.MouseEventArgs(clientPoint, MouseButtons.Left));
			}
		}
		public override void ProcessMouseUp(IDraggingClient<T> client, Point clientPoint) {
			// A release before the threshold ends an armed operation. SetState to Regular does
			// nothing here, and Finish releases the capture and clears the shared data.
			if(Dispatcher.DragSource != null) Finish(client);
		}
		protected override void Cancel(IDraggingClient<T> client) {
			// Escape with an armed but unstarted operation only finishes it; unlike the base
			// Cancel, it does not notify the clients.
			if(Dispatcher.DragSource != null) Finish(client);
		}
		/// <summary>
		/// The root of a floating view, or the only child of that root, moves the whole window.
		/// </summary>
		static bool IsFloatingRoot(ILayoutWrapper<T> item) {
			// A root item gives true, as does a child of a root that has one item. A child of a
			// root with two items gives false. For a root item the first test short-circuits, so
			// its parent is never read.
			return LayoutHierarchyHelper.IsRoot(item) ||
				LayoutHierarchyHelper.IsRoot(item.ParentContainer) && item.ParentContainer.Items.Count == 1;
		}
	}
	/// <summary>
	/// Resizing a docked item: the client does the work from the item and the current point.
	/// </summary>
	public class ResizingState<T> : BaseDraggingState<T> where T : class {
		public ResizingState(BaseDraggingDispatcher<T> dispatcher) : base(dispatcher) { }
		public override OperationType OperationType { get { return OperationType.Resizing; } }
		protected override void OnEnter(IDraggingClient<T> client) {
			// Begins from the press point rather than the point where the threshold was crossed;
			// the replayed move then applies the first step.
			client.DoBeginResizing(Dispatcher.ResizeItem, Dispatcher.ItemResizingStart);
		}
		public override void ProcessMouseMove(IDraggingClient<T> client, Point clientPoint) {
			if(client == Dispatcher.DragSource) client.DoResizing(Dispatcher.ResizeItem, clientPoint);
		}
		public override void ProcessMouseUp(IDraggingClient<T> client, Point clientPoint) {
			if(client != Dispatcher.DragSource) return;
			client.DoEndResizing(Dispatcher.ResizeItem, clientPoint);
			Finish(client);
		}
		protected override void Cancel(IDraggingClient<T> client) {
			// The drag source is told, because the Escape may come from another client.
			if(Dispatcher.DragSource != null) Dispatcher.DragSource.DoResizingCancel();
			base.Cancel(client);
		}
	}
	/// <summary>
	/// Dragging an item that cannot float: the client shows and performs the move itself.
	/// </summary>
	public class ClientDraggingState<T> : BaseDraggingState<T> where T : class {
		public ClientDraggingState(BaseDraggingDispatcher<T> dispatcher) : base(dispatcher) { }
		public override OperationType OperationType { get { return OperationType.ClientDragging; } }
		protected override void OnEnter(IDraggingClient<T> client) {
			// The source gets OnDragEnter before DoBeginDrag, and gets OnDragLeave when Finish
			// switches back to Regular.
			client.OnDragEnter();
			client.DoBeginDrag(Dispatcher.ItemDraggingStart, Dispatcher.DragItem);
		}
		protected override void OnLeave(IDraggingClient<T> client) {
			client.OnDragLeave();
		}
		public override void ProcessMouseMove(IDraggingClient<T> client, Point clientPoint) {
			if(client == Dispatcher.DragSource) client.DoDragging(clientPoint, Dispatcher.DragItem);
		}
		public override void ProcessMouseUp(IDraggingClient<T> client, Point clientPoint) {
			if(client != Dispatcher.DragSource) return;
			// The drop or the cancel happens before Finish, so OnDragLeave follows it.
			if(client.CanDrop(clientPoint)) client.DoDrop(clientPoint, Dispatcher.DragItem);
			else client.DoDragCancel();
			Finish(client);
		}
		protected override void Cancel(IDraggingClient<T> client) {
			if(Dispatcher.DragSource != null) Dispatcher.DragSource.DoDragCancel();
			base.Cancel(client);
		}
	}
	/// <summary>
	/// Moving a floating window. FloatingMoving moves the view that was pressed; NonClientDragging
	/// first floats the pressed item into a new floating view, which then follows the mouse while
	/// the events still come from the source view. The client under the mouse (by z-order) gets
	/// drag-over, drag-leave and drop notifications.
	/// </summary>
	public class FloatingMovingState<T> : BaseDraggingState<T> where T : class {
		readonly OperationType typeCore;
		/// <summary>
		/// floatingCore is the view that moves. targetCore is the client last sent a drag-over, and
		/// it is kept so that it can be sent a drag-leave when the mouse moves off it.
		/// </summary>
		IDraggingClient<T> floatingCore;
		IDraggingClient<T> targetCore;
		public FloatingMovingState(BaseDraggingDispatcher<T> dispatcher, OperationType type) : base(dispatcher) {
			this.typeCore = type;
		}
		public override OperationType OperationType { get { return typeCore; } }
		protected IDraggingClient<T> Floating { get { return floatingCore; } }
		protected override void OnEnter(IDraggingClient<T> client) {
			ILayoutWrapper<T> item = Dispatcher.DragItem;
			// The press point converted to screen coordinates is the anchor, so the window keeps
			// the same offset from the mouse while it moves.
			Point screenStart = client.ClientToScreen(Dispatcher.ItemDraggingStart);
			Rect itemRect = GetScreenRect(client, item);
			targetCore = null;
			if(OperationType == OperationType.NonClientDragging) {
				// The float rectangle is measured from the item's screen rectangle before
				// FloatItem runs.
				Rect floatRect = client.MeasureFloatRect(item, itemRect);
				floatingCore = Dispatcher.FloatItem(client, item);
				if(floatingCore == null) {
					// If floating fails, the operation ends right away from inside OnEnter.
					Finish(client);
					return;
				}
				floatingCore.BringToFront();
				floatingCore.DoFloat(floatRect);
				Dispatcher.FloatStartRect = floatRect;
			}
			else {
				floatingCore = client;
				IView<T> view = client as IView<T>;
				// When the pressed client is a view, the whole layout root's rectangle is where
				// the move starts; otherwise the item's rectangle is used.
				ILayoutWrapper<T> root = view != null && view.LayoutRoot != null ? view.LayoutRoot : item;
				Dispatcher.FloatStartRect = GetScreenRect(client, root);
			}
			Dispatcher.FloatMovingStart = screenStart;
			floatingCore.FloatingDoBeginDrag(Dispatcher.FloatStartRect.Location);
		}
		protected override void OnLeave(IDraggingClient<T> client) {
			floatingCore = null;
			targetCore = null;
		}
		Point CalcLocation(Point screenPoint) {
			Vector offset = screenPoint - Dispatcher.FloatMovingStart;
			// Example: start rectangle at (100,50), press at (120,60) on screen, mouse now at
			// (150,90). The offset is (30,30), so the window goes to (130,80).
			return Dispatcher.FloatStartRect.Location + offset;
		}
		ILayoutWrapper<T> FloatingItem {
			get {
				IView<T> view = floatingCore as IView<T>;
				if(view == null) return Dispatcher.DragItem;
				if(Dispatcher.Adapter != null) Dispatcher.Adapter.CheckView(view);
				// Falls back to DragItem when the view has no layout root.
				return view.LayoutRoot ?? Dispatcher.DragItem;
			}
		}
		public override void ProcessMouseMove(IDraggingClient<T> client, Point clientPoint) {
			if(floatingCore == null || client != Dispatcher.DragSource) return;
			Point screenPoint = client.ClientToScreen(clientPoint);
			floatingCore.FloatingDoDragging(CalcLocation(screenPoint));
			IDraggingClient<T> target = Dispatcher.GetFloatingBehind(floatingCore, screenPoint);
			// A drag-leave goes only to a previous target that differs from the new one, while the
			// current target gets a drag-over on every move.
			if(target != targetCore && targetCore != null)
				targetCore.OnFloatingDragLeave(FloatingItem);
			targetCore = target;
			if(target != null)
				target.OnFloatingDragOver(target.ScreenToClient(screenPoint), FloatingItem);
		}
		public override void ProcessMouseUp(IDraggingClient<T> client, Point clientPoint) {
			if(floatingCore == null || client != Dispatcher.DragSource) return;
			Point screenPoint = client.ClientToScreen(clientPoint);
			floatingCore.FloatingDoEndDrag(CalcLocation(screenPoint));
			IDraggingClient<T> target = Dispatcher.GetFloatingBehind(floatingCore, screenPoint);
			// The old target is released first. The client under the mouse then either takes the
			// drop or, if it can't accept the item there, gets a drag-leave.
			if(targetCore != null && targetCore != target)
				targetCore.OnFloatingDragLeave(FloatingItem);
			if(target != null) {
				Point targetPoint = target.ScreenToClient(screenPoint);
				ILayoutWrapper<T> item = FloatingItem;
				if(target.CanDrop(targetPoint) && target.CanDropFloatingItem(targetPoint, item))
					target.OnFloatingDropOver(targetPoint, item);
				else
					target.OnFloatingDragLeave(item);
			}
			Finish(client);
		}
		/// <summary>
		/// Escape puts the window back where the move began.
		/// </summary>
		protected override void Cancel(IDraggingClient<T> client) {
			// Ending the drag at the start location puts the window back before the clients are
			// told of the escape.
			if(floatingCore != null) floatingCore.FloatingDoEndDrag(Dispatcher.FloatStartRect.Location);
			Dispatcher.PerformHideDragVisualizer();
			base.Cancel(client);
		}
	}
	/// <summary>
	/// Resizing a floating window by its border: the edges nearest the pressed point follow the
	/// mouse.
	/// </summary>
	public class FloatingResizingState<T> : BaseDraggingState<T> where T : class {
		ResizeType horzCore, vertCore;
		public FloatingResizingState(BaseDraggingDispatcher<T> dispatcher) : base(dispatcher) { }
		public override OperationType OperationType { get { return OperationType.FloatingResizing; } }
		protected override void OnEnter(IDraggingClient<T> client) {
			// The start rectangle is the resize item's root, not the item itself.
			ILayoutWrapper<T> root = LayoutHierarchyHelper.GetRoot(Dispatcher.ResizeItem);
			Dispatcher.FloatStartRect = GetScreenRect(client, root);
			Dispatcher.FloatResizingStart = client.ClientToScreen(Dispatcher.ItemResizingStart);
			GetResizeEdges(Dispatcher.FloatStartRect, Dispatcher.FloatResizingStart, out horzCore, out vertCore);
			client.FloatingDoBeginResizing(Dispatcher.FloatStartRect);
		}
		/// <summary>
		/// The nearest edge is always taken; the nearest edge of the other direction too when the
		/// point lies within CornerSize of it (a corner).
		/// </summary>
		public static void GetResizeEdges(Rect rect, Point pt, out ResizeType horz, out ResizeType vert) {
			const double CornerSize = 8d;
			// Example with rect (0,0,200,100). Point (2,50): dx=2, dy=50, so the sides are Left
			// and Top; dy is at least dx and over 8, so vert becomes None and only Left moves.
			// Point (3,95): dx=3, dy=5, neither over 8, so Left and Bottom both move (a corner).
			// When dx equals dy and both are over 8, the horizontal edge wins.
			double dx = Math.Min(Math.Abs(pt.X - rect.Left), Math.Abs(rect.Right - pt.X));
			double dy = Math.Min(Math.Abs(pt.Y - rect.Top), Math.Abs(rect.Bottom - pt.Y));
			horz = Math.Abs(pt.X - rect.Left) <= Math.Abs(rect.Right - pt.X) ? ResizeType.Left : ResizeType.Right;
			vert = Math.Abs(pt.Y - rect.Top) <= Math.Abs(rect.Bottom - pt.Y) ? ResizeType.Top : ResizeType.Bottom;
			if(dx > dy && dx > CornerSize) horz = ResizeType.None;
			if(dy >= dx && dy > CornerSize) vert = ResizeType.None;
		}
		Rect CalcRect(Point screenPoint) {
			Rect r = Dispatcher.FloatStartRect;
			double dx = screenPoint.X - Dispatcher.FloatResizingStart.X;
			double dy = screenPoint.Y - Dispatcher.FloatResizingStart.Y;
			double left = r.Left, top = r.Top, right = r.Right, bottom = r.Bottom;
			// Each edge is clamped at its opposite edge, so the size never goes negative. A Left
			// edge at 0 with right at 200 and dx=250 gives left=200 and width 0.
			if(horzCore == ResizeType.Left) left = Math.Min(left + dx, right);
			if(horzCore == ResizeType.Right) right = Math.Max(right + dx, left);
			if(vertCore == ResizeType.Top) top = Math.Min(top + dy, bottom);
			if(vertCore == ResizeType.Bottom) bottom = Math.Max(bottom + dy, top);
			return new Rect(left, top, right - left, bottom - top);
		}
		public override void ProcessMouseMove(IDraggingClient<T> client, Point clientPoint) {
			if(client == Dispatcher.DragSource) client.FloatingDoResizing(CalcRect(client.ClientToScreen(clientPoint)));
		}
		public override void ProcessMouseUp(IDraggingClient<T> client, Point clientPoint) {
			if(client != Dispatcher.DragSource) return;
			client.FloatingDoEndResizing(CalcRect(client.ClientToScreen(clientPoint)));
			Finish(client);
		}
		protected override void Cancel(IDraggingClient<T> client) {
			// Ends the resize at the start rectangle, restoring the window's original bounds.
			if(Dispatcher.DragSource != null) Dispatcher.DragSource.FloatingDoEndResizing(Dispatcher.FloatStartRect);
			base.Cancel(client);
		}
	}
}
