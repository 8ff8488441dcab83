/*
 * Connects the generic layout core to a dock pane container. The adapter supplies a factory that
 * wraps layout items with their dock and view UI elements, a dragging dispatcher, and an ordering
 * for drag clients. Requests to float or activate an element are passed on to the container's dock
 * controller. The container is held until disposal, after which DockContainer returns null.
 */
using System;
using DevExpress.Wpf.Layout.Core;
using DevExpress.Wpf.Layout.Core.Dragging;
using DevExpress.Wpf.Layout.Core.Platform;
using DevExpress.Wpf.Layout.Core.Containers;
using DevExpress.Wpf.Docking.VisualElements;
using System.Windows;
using DevExpress.Wpf.Docking.Platform.WindowsUI;

namespace DevExpress.Wpf.Docking.Platform {
	public class WPFPlatformAdapter : BasePlatformAdapter<DockPane> {
		private DockPaneContainer dockContainerCore;
		public WPFPlatformAdapter(DockPaneContainer container) {
			dockContainerCore = container;
		}
		protected override void OnDispose() {
			dockContainerCore = null;
			base.OnDispose();
		}
		public DockPaneContainer DockContainer {
			get { return dockContainerCore; }
		}
		protected override IViewElementFactory<DockPane> CreateViewElementFactory() {
			return new WPFViewElementFactory(this);
		}
		protected override IDraggingDispatcher<DockPane> CreateDraggingDispatcher() {
			return new WPFDragDispatcher(this);
		}
		/// <summary>
		/// Makes the base adapter bring view info up to date through UpdateViewInfoCore before it
		/// hit tests.
		/// </summary>
		protected override bool ShouldCheckViewInfoBeforeHit {
			get { return true; }
		}
		protected override void UpdateViewInfoCore(ILayoutWrapper<DockPane> element) {
			ViewElementHelper.UpdateElementViewInfo<DockPane>(element as IViewElement);
		}
		/// <summary>
		/// Sorts drag clients by descending VisualOrder, so that visual orders 1 and 3 put the
		/// order-3 view first. A client compared with itself returns 0 without being cast.
		/// </summary>
		protected override Comparison<IDraggingClient<DockPane>> GetComparison() {
			return (client1, client2) => {
				if(client1 != client2) {
					IView<DockPane> first = client1 as IView<DockPane>;
					IView<DockPane> second = client2 as IView<DockPane>;
					return second.VisualOrder.CompareTo(first.VisualOrder);
				}
				return 0;
			};
		}
		/// <summary>
		/// Unwraps the layout item, floats it through the dock controller, and returns the view the
		/// container holds for the resulting float group.
		/// </summary>
		protected override IView<DockPane> CreateFloatingViewCore(ILayoutWrapper<DockPane> layoutRoot) {
			BaseLayoutItem item = ((IViewElement)layoutRoot).GetItem();
			LayoutFloatGroup floatGroup = DockContainer.DockController.Float(item) as LayoutFloatGroup;
			return DockContainer.GetView(floatGroup);
		}
		/// <summary>
		/// Base activation runs first, then the underlying layout item is activated in the dock
		/// controller.
		/// </summary>
		public override void Activate(ILayoutWrapper<DockPane> element) {
			base.Activate(element);
			BaseLayoutItem item = ((IViewElement)element).GetItem();
			DockContainer.DockController.Activate(item);
		}
	}
	public class WPFViewElementFactory : BaseViewElementFactory<DockPane> {
		public WPFViewElementFactory(WPFPlatformAdapter adapter) : base(adapter) { }
		/// <summary>
		/// Builds the wrapper from two UI elements of the same layout item, its dock element and
		/// its view element, both looked up in the adapter's container.
		/// </summary>
		protected override ILayoutWrapper<DockPane> CreateElementCore<Key>(Key itemKey) {
			BaseLayoutItem container = itemKey as BaseLayoutItem;
			DockPaneContainer dockContainer = ((WPFPlatformAdapter)Adapter).DockContainer;
			UIElement dockElement = dockContainer.GetUIElement(container);
			UIElement viewElement = dockContainer.GetViewUIElement(container);
			return ViewElementHelper.CreateElement(container, dockElement, viewElement, dockContainer);
		}
	}
	public class WPFDragDispatcher : BaseDraggingDispatcher<DockPane> {
		public WPFDragDispatcher(WPFPlatformAdapter adapter) : base(adapter) { }
	}
}
