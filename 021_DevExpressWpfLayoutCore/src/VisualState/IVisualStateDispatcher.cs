/*
 * Declares the visual-state dispatcher that takes view mouse events, and the click callback a view
 * implements to receive the clicks it detects.
 */
namespace DevExpress.Wpf.Layout.Core.VisualState {
	using System;
	using System.Windows;
	using DevExpress.Wpf.Layout.Core.Dragging;
	using DevExpress.Wpf.Layout.Core.Platform;
	using DevExpress.Wpf.Layout.Core.Sizing;
	public interface IVisualStateDispatcherClient<T> where T : class {
		void OnClick(ILayoutWrapper<T> clickItem, BaseSizeableElementHitInfo<T> clickInfo);
	}
	public interface IVisualStateDispatcher<T> : IPlatformAdapterDependent<T>, IDisposable where T : class {
		void ProcessMouseEvent(IView<T> view, MouseEventType eventType, MouseEventArgs ea);
	}
}
