/*
 * Declares two view contracts: a disposable owner that creates and refreshes a ViewContainer, and
 * an element exposing its UI element, view, container and computed view location and size.
 */
using System;
using System.ComponentModel;
namespace DevExpress.Wpf.Docking.Platform {
	#region IViewContainerOwner
	public interface IViewContainerOwner : IDisposable {
		ViewContainer ViewContainer { get; }
		/// <summary>
		/// Needs both the pane container and the layout item the view container is built for.
		/// </summary>
		void CreateViewContainer(DockPaneContainer container, BaseLayoutItem item);
		void UpdateViewContainer();
	}
	#endregion
	#region IViewElement
	public interface IViewElement {
		System.Windows.UIElement Element { get; }
		DockPaneContainer Container { get; }
		System.Windows.UIElement View { get; }
		System.Windows.Point CalcViewLocation();
		System.Windows.Size CalcViewSize();
	}
	#endregion
}
