/*
 * Fills the FloatPanePresenter hooks for adorner mode. Each hook forwards to the container's
 * DragAdorner, acting on the one element made in CreateViewContainerOwner.
 */
namespace DevExpress.Wpf.Docking.VisualElements {
	using System.Windows;
	using DevExpress.Wpf.Layout.Core;
	using DevExpress.Wpf.Docking.Platform;
	/// <summary>
	/// Floating in FloatingMode.Adorner: the float group is shown in a FloatingPaneAdornerElement
	/// on the container's drag adorner, placed in container coordinates by FloatLocation and
	/// FloatSize.
	/// </summary>
	public class FloatingAdornerPresenter : FloatPanePresenter {
		FloatingPaneAdornerElement elementCore;
		protected override IViewContainerOwner CreateViewContainerOwner(DockPaneContainer container) {
			// A repeat call replaces the element and unregisters the old one first, so the adorner
			// holds one element per presenter.
			if(elementCore != null) container.DragAdorner.Unregister(elementCore);
			elementCore = new FloatingPaneAdornerElement();
			container.DragAdorner.Register(elementCore);
			return elementCore;
		}
		protected FloatingPaneAdornerElement AdornerElement { get { return elementCore; } }
		protected override bool IsAlive {
			get { return elementCore != null; }
		}
		protected override void UpdateFloatingBounds(Rect bounds) {
			// An empty size is skipped, so a group with no size yet is not placed.
			if(MathHelper.IsEmpty(bounds.Size)) return;
			Container.DragAdorner.SetBoundsInContainer(AdornerElement, bounds);
		}
		protected override void UpdateOpenedState(bool isOpened) {
			Container.DragAdorner.SetVisible(AdornerElement, isOpened);
		}
		protected override void AddDecoratorToViewContainerOwner(NonLogicalDecorator decorator) {
			AdornerElement.Child = decorator;
		}
		protected override void OnUpdateContentCore(object content, DockPaneContainer container) {
			AdornerElement.CreateViewContainer(container, content as BaseLayoutItem);
		}
		public override void Activate(DockPaneContainer container) {
			base.Activate(container);
			// The base runs first, then the element is raised above the other floating panes on
			// the adorner.
			container.DragAdorner.BringToFront(AdornerElement);
		}
	}
}
