/*
 * Connects a WPF element to the layout engine's docking view. Mouse events on the element are
 * turned into platform-neutral arguments and passed to the IView processing methods, which drive
 * dragging, resizing and dropping. While a floating item is dragged over the view,
 * UpdateVisualizer works out drop and dock hints and shows them on a visualizer adorner that is
 * found or created on the adorner layer. OnFloatingDropOver reads that same adorner's hit test to
 * call the dock controller, then ResetVisualizer clears the hints. WPFFloatingView writes drag and
 * resize results back into its float group's FloatLocation and FloatSize.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Documents;
using DevExpress.Wpf.Layout.Core;
using DevExpress.Wpf.Layout.Core.Platform;
using DevExpress.Wpf.Layout.Core.Dragging;
using DevExpress.Wpf.Layout.Core.Sizing;
using DevExpress.Wpf.Docking.VisualElements;
using MouseEventArgs = System.Windows.Input.MouseEventArgs;

namespace DevExpress.Wpf.Docking.Platform {
	public class WPFView<T> : BaseView<T> where T : class {
		public WPFView(LayoutGroup group, UIElement viewUIElement)
			: this(false, group, viewUIElement) {
		}
		/// <summary>
		/// The container is read from an attached property on the element, so it is null when that
		/// property is unset or holds another type. Mouse handlers are attached here and stay
		/// attached until OnDispose.
		/// </summary>
		protected WPFView(bool popup, LayoutGroup group, UIElement viewUIElement)
			: base(popup, null, group) {
			this.viewUIElementCore = viewUIElement;
			this.containerCore = ViewUIElement.GetValue(DockPaneContainer.DockPaneContainerProperty) as DockPaneContainer;
			SubscribeMouseEvents(ViewUIElement);
		}
		/// <summary>
		/// Handlers are removed before the fields are nulled, because UnSubscribeMouseEvents needs
		/// ViewUIElement. The adorner is deactivated before it is disposed.
		/// </summary>
		protected override void OnDispose() {
			Ref.Clear(ref hashCore);
			UnsubscribeKeyboardEvent();
			UnSubscribeMouseEvents(ViewUIElement);
			if(VisualizerAdorner != null) {
				VisualizerAdorner.Deactivate();
			}
			Ref.Dispose(ref visualizerAdornerCore);
			containerCore = null;
			viewUIElementCore = null;
			base.OnDispose();
		}
		public DockPaneContainer Container {
			get { return containerCore; }
		}
		public UIElement ViewUIElement {
			get { return viewUIElementCore; }
		}
		public VisualizerAdorner VisualizerAdorner {
			get { return visualizerAdornerCore; }
		}
		/// <summary>
		/// Null when the base view's key is not a BaseLayoutItem.
		/// </summary>
		protected BaseLayoutItem RootItem {
			get { return Key as BaseLayoutItem; }
		}
		/// <summary>
		/// Created on first use and cleared on dispose. The same dictionary goes to the element
		/// factory on every layout root request.
		/// </summary>
		protected IDictionary<BaseLayoutItem, ILayoutWrapper<T>> HierarchyHash {
			get {
				if(hashCore == null) {
					hashCore = new Dictionary<BaseLayoutItem, ILayoutWrapper<T>>();
				}
				return hashCore;
			}
		}
		/// <summary>
		/// Builds the wrapper hierarchy from the root item, passing the shared HierarchyHash to the
		/// factory.
		/// </summary>
		protected override ILayoutWrapper<T> PerformLayoutRootRequestCore() {
			return Adapter.ViewElementFactory.CreateHierarchy<BaseLayoutItem>(RootItem, HierarchyHash);
		}
		protected virtual void SubscribeMouseEvents(UIElement element) {
			if(element == null) return;
			// Passing true makes mouse down reach the view even when a child control already
			// marked it handled. The move, up and leave subscriptions below do not receive handled
			// events.
			element.AddHandler(UIElement.MouseDownEvent, new MouseButtonEventHandler(OnViewUIElementMouseDown), true);
			element.MouseMove += OnViewUIElementMouseMove;
			element.MouseUp += OnViewUIElementMouseUp;
			element.MouseLeave += OnViewUIElementMouseLeave;
		}
		protected virtual void UnSubscribeMouseEvents(UIElement element) {
			if(element == null) return;
			// A new delegate removes the earlier one because delegates compare by target and
			// method.
			element.RemoveHandler(UIElement.MouseDownEvent, new MouseButtonEventHandler(OnViewUIElementMouseDown));			
			element.MouseMove -= OnViewUIElementMouseMove;
			element.MouseUp -= OnViewUIElementMouseUp;
			element.MouseLeave -= OnViewUIElementMouseLeave;
		}
		/// <summary>
		/// Positions are taken relative to ViewUIElement, so the engine gets client coordinates.
		/// </summary>
		protected DevExpress.Wpf.Layout.Core.Platform.MouseEventArgs FromMouseEventArgs(MouseButtonEventArgs e) {
			Point clientPoint = e.GetPosition(ViewUIElement);
			MouseButtons mouseButtons = GetMouseButtons(e);
			return new DevExpress.Wpf.Layout.Core.Platform.MouseEventArgs(clientPoint, mouseButtons);
		}
		protected DevExpress.Wpf.Layout.Core.Platform.MouseEventArgs FromMouseEventArgs(MouseEventArgs e) {
			Point clientPoint = e.GetPosition(ViewUIElement);
			MouseButtons mouseButtons = GetMouseButtons(e);
			return new DevExpress.Wpf.Layout.Core.Platform.MouseEventArgs(clientPoint, mouseButtons);
		}
		/// <summary>
		/// Builds a flag set from every pressed button; for example, left plus right pressed gives
		/// Left | Right.
		/// </summary>
		MouseButtons GetMouseButtons(MouseEventArgs e) {
			MouseButtons mouseButtons = MouseButtons.None;
			if(e.LeftButton == MouseButtonState.Pressed) {
				mouseButtons |= MouseButtons.Left;
			}
			if(e.RightButton == MouseButtonState.Pressed) {
				mouseButtons |= MouseButtons.Right;
			}
			if(e.MiddleButton == MouseButtonState.Pressed) {
				mouseButtons |= MouseButtons.Middle;
			}
			return mouseButtons;
		}
		/// <summary>
		/// Each mouse handler marks the event handled, so the routed event stops here and does not
		/// bubble further.
		/// </summary>
		void OnViewUIElementMouseLeave(object sender, MouseEventArgs e) {
			((IView<T>)this).ProcessMouseLeave();
			e.Handled = true;
		}
		void OnViewUIElementMouseUp(object sender, MouseButtonEventArgs e) {
			((IView<T>)this).ProcessMouseUp(FromMouseEventArgs(e));
			e.Handled = true;
		}
		void OnViewUIElementMouseMove(object sender, MouseEventArgs e) {
			((IView<T>)this).ProcessMouseMove(FromMouseEventArgs(e));
			e.Handled = true;
		}
		void OnViewUIElementMouseDown(object sender, MouseButtonEventArgs e) {
			((IView<T>)this).ProcessMouseDown(FromMouseEventArgs(e));
			e.Handled = true;
		}
		/// <summary>
		/// Attached only to the focused element while the mouse is captured, not at construction.
		/// </summary>
		void OnViewUIElementKeyDown(object sender, KeyEventArgs e) {
			((IView<T>)this).ProcessKey(e.Key);
		}
		/// <summary>
		/// Events are ignored once the element is gone or hit testing is off for it.
		/// </summary>
		protected override bool IsActiveAndCanProcessEventCore() {
			return ViewUIElement != null && ViewUIElement.IsHitTestVisible;
		}
		protected override bool CanProcessResizingCore { 
			get {
				return true;
			} 
		}
		protected override bool CanProcessDraggingCore { 
			get {
				return true;
			} 
		}
		/// <summary>
		/// Only floating views can be resized; a docked view reports false for every point.
		/// </summary>
		protected override bool CanResizeCore(System.Windows.Point clientPoint) {
			return IsFloating;
		}
		/// <summary>
		/// Dragging is refused inside the resize border and on tab headers.
		/// </summary>
		protected override bool CanDragCore(System.Windows.Point clientPoint) {
			return !Adapter.CalcHitInfo(this, clientPoint).InResizeBounds && !IsTabHeader(clientPoint);
		}
		protected override bool CanDropCore(Point clientPoint) {
			return !IsTabHeader(clientPoint);
		}
		/// <summary>
		/// A tab header is recognised as a hit element whose parent is a TabbedItem.
		/// </summary>
		bool IsTabHeader(System.Windows.Point clientPoint) {
			BaseSizeableElement<T> hit = Adapter.CalcHitInfo(this, clientPoint).Element;
			return hit != null && hit.Parent is TabbedItem;
		}
		/// <summary>
		/// Document items and document containers cannot be dragged out into a floating state.
		/// </summary>
		protected override bool CanFloatDragItemCore(ILayoutWrapper<T> dragItem) {
			return !(dragItem is DocumentItem) && !(dragItem is DocumentContainerItem);
		}
		/// <summary>
		/// None and DockZone refuse the drop. Any other element, including the side buttons and
		/// DropZone, falls through to true. Center refuses a None dock type, and it refuses Fill
		/// when a document group or document panel is dragged or the target is a document item or
		/// container.
		/// </summary>
		protected override bool CanDropFloatingItemCore(Point clientPoint, ILayoutWrapper<T> floatingItem) {
			BaseLayoutItem dragItem = ((IViewElement)floatingItem).GetItem();
			VisualizerAdorner adorner = GetVisualizerAdorner(AdornerRoot);
			if(adorner == null || dragItem == null) return false;
			BaseSizeableElement<T> target = Adapter.CalcHitInfo(this, clientPoint).Element;
			DockVisualizerElement element = adorner.HitTest(clientPoint);
			switch(element) {
				case DockVisualizerElement.None:
				case DockVisualizerElement.DockZone:
					return false;
				case DockVisualizerElement.Center:
					DockType type = adorner.GetCenterElementDockType(clientPoint);
					if(type == DockType.None) return false;
					if(type == DockType.Fill) {
						if(dragItem is DocumentGroup) return false;
						if(dragItem is DocumentPanelItem) return false;
						if(target is DocumentItem) return false;
						if(target is DocumentContainerItem) return false;
					}
					break;
			}
			return true;
		}
		/// <summary>
		/// The location comes from the base calculation. The size is the item's FloatSize, or its
		/// current layout size when FloatSize is empty.
		/// </summary>
		public override Rect MeasureFloatRect(ILayoutWrapper<T> floatingItem, Rect screenRect) {
			screenRect = base.MeasureFloatRect(floatingItem, screenRect);
			BaseLayoutItem dragItem = ((IViewElement)floatingItem).GetItem();
			Size size = MathHelper.IsEmpty(dragItem.FloatSize) ? LayoutItemsHelper.GetSize(dragItem) : dragItem.FloatSize;
			return new Rect(screenRect.Location, size);
		}
		protected override int CalculateVisualOrderCore() {
			return VisualOrderHelper.GetVisualOrder(ViewUIElement, Container);
		}
		protected override Point ViewToScreenCore(Point clientPoint) {
			return CoordinateHelper.PointToScreen(Container, ViewUIElement, clientPoint);
		}
		protected override Point ScreenToViewCore(Point screenPoint) {
			return CoordinateHelper.PointFromScreen(Container, ViewUIElement, screenPoint);
		}
		/// <summary>
		/// The cursor override is cleared only if capture is still held; the keyboard hook is
		/// always removed.
		/// </summary>
		protected override void ReleaseCaptureCore() {
			if(ViewUIElement.IsMouseCaptured) {
				ViewUIElement.ReleaseMouseCapture();
				ViewUIElement.ClearValue(FrameworkElement.CursorProperty);
			}
			UnsubscribeKeyboardEvent();
		}
		/// <summary>
		/// The cursor is resolved before capture from the element directly under the mouse and
		/// pinned on the view, so the look stays the same while capture lasts.
		/// </summary>
		protected override void SetCaptureCore() {
			Cursor cursor = GetEffectiveCursor(Mouse.DirectlyOver as System.Windows.DependencyObject);
			ViewUIElement.CaptureMouse();
			ViewUIElement.SetValue(FrameworkElement.CursorProperty, cursor);
			SubscribeKeyboardEvent();
		}
		/// <summary>
		/// Walks visual parents for Visual nodes and logical parents for other nodes, stopping at
		/// the first set cursor. Returns null if no ancestor has one.
		/// </summary>
		Cursor GetEffectiveCursor(System.Windows.DependencyObject root) {
			Cursor cursor = null;
			while (root != null) {
				cursor = (Cursor)root.GetValue(FrameworkElement.CursorProperty);
				if (cursor != null) break;
				if (root is Visual) {
					root = VisualTreeHelper.GetParent(root);
				}
				else {
					root = LogicalTreeHelper.GetParent(root);
				}
			}
			return cursor;
		}
		/// <summary>
		/// Unhooks the element stored at subscribe time, so the right element is unhooked even if
		/// focus has moved since.
		/// </summary>
		protected void UnsubscribeKeyboardEvent() {
			if(keyboardFocusHolder != null) {
				keyboardFocusHolder.PreviewKeyDown -= new KeyEventHandler(OnViewUIElementKeyDown);
				keyboardFocusHolder = null;
			}
		}
		/// <summary>
		/// PreviewKeyDown on the focused element lets keys such as Escape reach ProcessKey during a
		/// drag before that element handles them.
		/// </summary>
		protected void SubscribeKeyboardEvent() {
			keyboardFocusHolder = Keyboard.FocusedElement;
			if(keyboardFocusHolder != null) {
				keyboardFocusHolder.PreviewKeyDown += new KeyEventHandler(OnViewUIElementKeyDown);
			}
		}
		/// <summary>
		/// On a side button, a floating view with a hit item docks against that item's root;
		/// otherwise the item docks to the container's side. Center needs a hit item and a dock
		/// type other than None. DropZone computes drop info from the hit element. The layout is
		/// invalidated only when the controller reports success, but the visualizer is always
		/// reset.
		/// </summary>
		public override void OnFloatingDropOver(Point clientPoint, ILayoutWrapper<T> floatingItem) {
			BaseLayoutItem dragItem = ((IViewElement)floatingItem).GetItem();
			VisualizerAdorner visualizer = GetVisualizerAdorner(AdornerRoot);
			if(visualizer == null || dragItem == null) return;
			BaseSizeableElement<T> hit = Adapter.CalcHitInfo(this, clientPoint).Element;
			BaseLayoutItem hitItem = ((hit is IViewElement) ? ((IViewElement)hit).GetItem() : null);
			bool result = false;
			DockVisualizerElement element = visualizer.HitTest(clientPoint);
			switch(element) {
				case DockVisualizerElement.Left:
					result = (IsFloating && hitItem != null)
						? Container.DockController.Dock(dragItem, hitItem.GetRoot(), DockType.Left)
						: Container.DockController.Dock(dragItem, DockType.Left);
					break;
				case DockVisualizerElement.Top:
					result = (IsFloating && hitItem != null)
						? Container.DockController.Dock(dragItem, hitItem.GetRoot(), DockType.Top)
						: Container.DockController.Dock(dragItem, DockType.Top);
					break;
				case DockVisualizerElement.Right:
					result = (IsFloating && hitItem != null)
						? Container.DockController.Dock(dragItem, hitItem.GetRoot(), DockType.Right)
						: Container.DockController.Dock(dragItem, DockType.Right);
					break;
				case DockVisualizerElement.Bottom:
					result = (IsFloating && hitItem != null)
						? Container.DockController.Dock(dragItem, hitItem.GetRoot(), DockType.Bottom)
						: Container.DockController.Dock(dragItem, DockType.Bottom);
					break;
				case DockVisualizerElement.Center:
					DockType type = visualizer.GetCenterElementDockType(clientPoint);
					if(type != DockType.None && hitItem != null) {
						result = Container.DockController.Dock(dragItem, hitItem, type);
					}
					break;
				case DockVisualizerElement.DropZone:
					if(hitItem != null) {
						BaseDropInfo info = DropTypeHelper.CalcDropInfo<T>(hit, clientPoint);
						result = Container.DockController.Drop(dragItem, hitItem, info);
					}
					break;
			}
			if(result) {
				InvalidateLayout();
			}
			ResetVisualizer();
		}
		public override void OnFloatingDragOver(Point clientPoint, ILayoutWrapper<T> floatingItem) {
			UpdateVisualizer(clientPoint, floatingItem);
		}
		public override void OnFloatingDragLeave(ILayoutWrapper<T> floatingItem) {
			ResetVisualizer();
		}
		public override void DoEscapeOperation() {
			ResetVisualizer();
		}
		public override void DoHideDragVisualization() {
			ResetVisualizer();
		}
		/// <summary>
		/// Restores the idle state: dock mode, tab fill allowed and all hint rectangles empty, then
		/// Update(false).
		/// </summary>
		protected void ResetVisualizer() {
			VisualizerAdorner visualizer = GetVisualizerAdorner(AdornerRoot);
			if(visualizer != null) {
				visualizer.IsDropMode = false;
				visualizer.TabFillEnabled = true;
				visualizer.ItemRect = Rect.Empty;
				visualizer.DropHint = Rect.Empty;
				visualizer.DockHint = Rect.Empty;
				visualizer.Update(false);
			}
		}
		/// <summary>
		/// Holding Left Ctrl hides the visualizer, and holding Left Shift switches to drop mode. A
		/// tab header hit gets no drop hint. The dock hint is computed against LayoutRoot, not the
		/// hit element. When nothing is hit, both hints stay null.
		/// </summary>
		protected void UpdateVisualizer(Point clientPoint, ILayoutWrapper<T> floatingItem) {
			VisualizerAdorner visualizer = GetVisualizerAdorner(AdornerRoot);
			if(visualizer == null) return;
			visualizer.UpdateHotTrack(clientPoint);
			if(Keyboard.IsKeyDown(System.Windows.Input.Key.LeftCtrl)) {// disable customization
				visualizer.Update(false);
				return;
			}
			visualizer.IsDropMode = Keyboard.IsKeyDown(System.Windows.Input.Key.LeftShift);
			BaseDropInfo dropHint = null, dockHint = null;
			BaseSizeableElement<T> hit = Adapter.CalcHitInfo(this, clientPoint).Element;
			if(hit != null) {
				bool isHitTabHeader = hit.Parent is TabbedItem;
				dropHint = isHitTabHeader ? null : DropTypeHelper.CalcDropInfo<T>(hit, clientPoint);
				dockHint = DropTypeHelper.CalcDropInfo<T>((BaseSizeableElement<T>)(object)LayoutRoot, clientPoint);
			}
			// With no hit, this is false, so tab fill stays enabled.
			bool isHitPanelItem = hit is DocumentContainerItem || hit is DocumentItem;
			visualizer.TabFillEnabled = !isHitPanelItem;
			visualizer.DockHint = Rect.Empty;
			visualizer.DropHint = Rect.Empty;
			if(visualizer.IsDropMode) {
				visualizer.ItemRect = Rect.Empty;
				visualizer.DropHint = dropHint == null ? Rect.Empty : dropHint.DropRect;
			}
			else {
				visualizer.ItemRect = dropHint == null ? Rect.Empty : dropHint.ItemRect;
				bool isDockElement = visualizer.IsDockElementAtPoint(clientPoint);
				if(isDockElement && hit != null && dockHint != null) {
					// This path runs only when hit and dockHint are not null, because both are
					// dereferenced here.
					BaseLayoutItem targetItem = ((IViewElement)hit).GetItem();
					BaseLayoutItem dockItem = ((IViewElement)floatingItem).GetItem();
					DockType type = dockHint.DockType;
					// A root-level dock hint is shown first; it is replaced by an item-level hint
					// when the point is over the center element.
					visualizer.DockHint = CalcRootDockHint(dockItem, targetItem, type);
					if(visualizer.IsCenterElementAtPoint(clientPoint)) {
						type = visualizer.GetCenterElementDockType(clientPoint);
						visualizer.DockHint = CalcItemCenterDockHint(hit.GetLayoutRect(), dockItem, targetItem, type);
						// Fill over a document panel shows no hint, which matches
						// CanDropFloatingItemCore refusing that drop.
						if(isHitPanelItem && type == DockType.Fill) {
							visualizer.DockHint = Rect.Empty;
						}
					}
				}
			}
			visualizer.Update(true);
		}
		/// <summary>
		/// The preview size comes from the target's root group within the layout root rectangle,
		/// and is then placed on the requested side of that rectangle.
		/// </summary>
		Rect CalcRootDockHint(BaseLayoutItem dockItem, BaseLayoutItem targetItem, DockType type) {
			Rect rootRect = LayoutRoot.GetLayoutRect();
			Size size = DockPreviewCalculator.DockPreviewGroup(rootRect, dockItem, targetItem.GetRoot(), type);
			return DockHelper.GetDockRect(rootRect, size, type);
		}
		Rect CalcItemCenterDockHint(Rect itemRect, BaseLayoutItem dockItem, BaseLayoutItem targetItem, DockType type) {
			Size size = DockPreviewCalculator.DockPreviewItem(itemRect, dockItem, targetItem, type);
			return DockHelper.GetDockRect(itemRect, size, type);
		}
		/// <summary>
		/// Virtual so that a subclass can host the adorner on another element.
		/// </summary>
		protected virtual UIElement AdornerRoot {
			get { return ViewUIElement; }
		}
		/// <summary>
		/// Drops the cached adorner, so the next GetVisualizerAdorner looks it up or creates it
		/// again.
		/// </summary>
		internal void ResetVisualizerAdorner() {
			if(VisualizerAdorner != null) {
				VisualizerAdorner.Deactivate();
			}
			Ref.Dispose(ref visualizerAdornerCore);
		}
		/// <summary>
		/// The cached adorner is returned whenever one exists, whatever element is passed in.
		/// Otherwise an existing VisualizerAdorner on the layer is reused, or a new one is created
		/// and activated. Returns null when the element has no adorner layer.
		/// </summary>
		VisualizerAdorner GetVisualizerAdorner(UIElement container) {
			if(VisualizerAdorner == null) {
				AdornerLayer layer = AdornerLayer.GetAdornerLayer(container);
				if(layer == null) return null;
				Adorner[] adorners = layer.GetAdorners(container);
				if(adorners != null) {
					for(int i = 0; i < adorners.Length; i++) {
						if(adorners[i] is VisualizerAdorner) {
							visualizerAdornerCore = (VisualizerAdorner)adorners[i];
							break;
						}
					}
				}
				if(VisualizerAdorner == null) {
					visualizerAdornerCore = new VisualizerAdorner(container);
					VisualizerAdorner.Activate();
				}
			}
			return VisualizerAdorner;
		}
		/// <summary>
		/// A close-button click on a tabbed group closes its selected tab, not the whole group; a
		/// null selection closes nothing.
		/// </summary>
		public override void OnClick(ILayoutWrapper<T> clickItem, BaseSizeableElementHitInfo<T> clickInfo) {
			if(clickItem is IViewElement && clickInfo.InCloseButton) {
				BaseLayoutItem clickItemRoot = ((IViewElement)clickItem).GetItem();
				if(clickItemRoot is TabbedGroup) {
					clickItemRoot = ((TabbedGroup)clickItemRoot).SelectedItem;
				}
				if(clickItemRoot != null) {
					Container.DockController.Close(clickItemRoot);
				}
			}
		}
		UIElement viewUIElementCore;
		DockPaneContainer containerCore;
		VisualizerAdorner visualizerAdornerCore;
		IDictionary<BaseLayoutItem, ILayoutWrapper<T>> hashCore;
		/// <summary>
		/// The element whose PreviewKeyDown is hooked while capture is held; null when not hooked.
		/// </summary>
		System.Windows.IInputElement keyboardFocusHolder;

		/// <summary>
		/// A docked view has nothing to bring forward.
		/// </summary>
		protected override void BringToFrontCore() {
		}
	}
	/// <summary>
	/// A view for a float group. Moves and resizes are stored as FloatLocation and FloatSize on the
	/// group rather than applied to a window directly.
	/// </summary>
	public class WPFFloatingView<T> : WPFView<T>  where T : class  {
		public WPFFloatingView(LayoutFloatGroup group, UIElement viewUIElement)
			: base(true, group, viewUIElement) {
		}
		/// <summary>
		/// Null when the root item is not a LayoutFloatGroup; the members below assume it is one.
		/// </summary>
		protected LayoutFloatGroup FloatGroup {
			get { return RootItem as LayoutFloatGroup; }
		}
		public override void DoFloat(Rect screenRect) {
			SetFloatingBounds(screenRect);
		}
		public override void FloatingDoBeginDrag(Point screenLocation) {
			SetFloatingLocation(screenLocation);
		}
		public override void FloatingDoDragging(Point screenLocation) {
			SetFloatingLocation(screenLocation);
		}
		public override void FloatingDoEndDrag(Point screenLocation) {
			base.FloatingDoEndDrag(screenLocation);
		}
		/// <summary>
		/// The resize cursor is chosen from the dispatcher's starting rectangle and resize start,
		/// and it is cleared in FloatingDoEndResizing.
		/// </summary>
		public override void FloatingDoBeginResizing(Rect screenRect) {
			SetFloatingBounds(screenRect);
			Cursor cursor = ResizeHelper.GetResizeCursor(Adapter.DragDispatcher.FloatStartRect, Adapter.DragDispatcher.FloatResizingStart);
			ViewUIElement.SetValue(FrameworkElement.CursorProperty, cursor);
		}
		public override void FloatingDoResizing(Rect screenRect) {
			SetFloatingBounds(screenRect);
		}
		public override void FloatingDoEndResizing(Rect screenRect) {
			SetFloatingBounds(screenRect);
			ViewUIElement.ClearValue(FrameworkElement.CursorProperty);
		}
		protected void SetFloatingLocation(Point screenLocation) {
			FloatGroup.FloatLocation = screenLocation;
		}
		/// <summary>
		/// Measure runs first so that DesiredSize reflects the requested size before the two sizes
		/// are combined into FloatSize.
		/// </summary>
		protected void SetFloatingBounds(Rect screenRect) {
			FloatGroup.FloatLocation = screenRect.Location;
			ViewUIElement.Measure(screenRect.Size);
			FloatGroup.FloatSize = GeometryHelper.CorrectSize(screenRect.Size, ViewUIElement.DesiredSize);
		}
		/// <summary>
		/// The group is marked closed before the controller closes it.
		/// </summary>
		public override void DoCloseFloating() {
			if(FloatGroup.IsOpened) {
				FloatGroup.IsOpened = false;
			}
			Container.DockController.Close(FloatGroup);
		}
		protected override void BringToFrontCore() {
			FloatPanePresenter presenter = Container.GetViewUIElement(FloatGroup) as FloatPanePresenter;
			if(presenter != null) {
				presenter.Activate(Container);
			}
		}
		/// <summary>
		/// Returns -1 when the float group has no presenter in the container.
		/// </summary>
		protected override int CalculateVisualOrderCore() {
			FloatPanePresenter presenter = Container.GetViewUIElement(FloatGroup) as FloatPanePresenter;
			if(presenter == null) return -1;
			return VisualOrderHelper.GetVisualOrder(presenter, Container);
		}

		protected override bool OnDoubleClickDock(ILayoutWrapper<T> clickItem) {
			BaseLayoutItem i = ((IViewElement)clickItem).GetItem();
			return i != null && TryDock(i);
		}
		/// <summary>
		/// By default the item docks to the container root, on the side chosen from the float
		/// window's center. The last dock situation is used only when its target's root differs
		/// from the item's current root, that root is the recorded one and its view exists. For
		/// example, a panel floated out of a live docked group goes back to its recorded target
		/// with its recorded type.
		/// </summary>
		protected bool TryDock(BaseLayoutItem item) {
			DockSituation situation = item.GetLastDockSituation();
			DockType type = GetDockTypeInContainer(item);
			BaseLayoutItem target = Container.LayoutRoot;
			if(situation != null) {
				LayoutGroup root = situation.DockTarget.GetRoot();
				bool isRootViewCreated = situation.Root == root && Container.IsViewCreated(root);
				if(root != item.GetRoot()) {
					if(isRootViewCreated) {
						type = situation.Type;
						target = situation.DockTarget;
					}
				}
			}
			return Container.DockController.Dock(item, target, type);
		}
		/// <summary>
		/// The center of the float rectangle is classified against the container rectangle; the
		/// drop info's dock type gives the side.
		/// </summary>
		DockType GetDockTypeInContainer(BaseLayoutItem item) {
			Rect containerRect = CoordinateHelper.GetContainerRect(Container);
			Point center = CoordinateHelper.GetCenter(new Rect(FloatGroup.FloatLocation, FloatGroup.FloatSize));
			return DropTypeHelper.CalcDropInfo(containerRect, center).DockType;
		}

	}
}
