namespace DevExpress.Wpf.Docking.Platform {
	using System;
	using System.Windows;
	using System.Windows.Controls;
	using System.Windows.Documents;
	using System.Windows.Media;
	/// <summary>
	/// An adorner that hosts one panel (its surface) over the adorned element. Activate puts it on
	/// the element's adorner layer, Deactivate takes it off; Update re-lays the surface out and
	/// Update(bool) also shows or hides it.
	/// </summary>
	public abstract class BaseSurfacedAdorner : Adorner, IDisposable {
		BaseAdornerSurface surfaceCore;
		bool isDisposingCore;
		AdornerLayer layerCore;
		protected BaseSurfacedAdorner(UIElement adornedElement)
			: base(adornedElement) {
			surfaceCore = CreateAdornerSurface();
			AddVisualChild(surfaceCore);
		}
		protected abstract BaseAdornerSurface CreateAdornerSurface();
		public BaseAdornerSurface Surface { get { return surfaceCore; } }
		void IDisposable.Dispose() {
			if(isDisposingCore) return;
			isDisposingCore = true;
			OnDispose();
			GC.SuppressFinalize(this);
		}
		protected virtual void OnDispose() {
			Deactivate();
		}
		public void Activate() {
			if(layerCore != null) return;
			layerCore = AdornerLayer.GetAdornerLayer(AdornedElement);
			if(layerCore != null) layerCore.Add(this);
		}
		public void Deactivate() {
			if(layerCore == null) return;
			layerCore.Remove(this);
			layerCore = null;
		}
		public void Update() {
			Surface.InvalidateMeasure();
			Surface.InvalidateArrange();
			Surface.InvalidateVisual();
			InvalidateMeasure();
		}
		public void Update(bool visible) {
			Surface.Visibility = visible ? Visibility.Visible : Visibility.Collapsed;
			Update();
		}
		protected override int VisualChildrenCount { get { return surfaceCore != null ? 1 : 0; } }
		protected override Visual GetVisualChild(int index) {
			return surfaceCore;
		}
		protected override Size MeasureOverride(Size constraint) {
			Size size = AdornedElement.RenderSize;
			surfaceCore.Measure(size);
			return size;
		}
		protected override Size ArrangeOverride(Size finalSize) {
			surfaceCore.Arrange(new Rect(finalSize));
			return finalSize;
		}
	}
	/// <summary>
	/// The panel inside a surfaced adorner; the adorner subclasses arrange its children.
	/// </summary>
	public abstract class BaseAdornerSurface : Panel {
		BaseSurfacedAdorner adornerCore;
		protected BaseAdornerSurface(BaseSurfacedAdorner adorner) {
			adornerCore = adorner;
		}
		protected BaseSurfacedAdorner BaseAdorner { get { return adornerCore; } }
		protected override Size MeasureOverride(Size availableSize) {
			foreach(UIElement child in InternalChildren)
				child.Measure(availableSize);
			return new Size(double.IsInfinity(availableSize.Width) ? 0 : availableSize.Width,
				double.IsInfinity(availableSize.Height) ? 0 : availableSize.Height);
		}
	}
}
