/*
 * Declares the floating modes and the docking controller contract, which only lists operations, so
 * every rule about activating, closing, floating, docking or dropping items lives in its
 * implementers.
 */
using System;
using System.Windows;
using DevExpress.Wpf.Docking.Base;
using DevExpress.Wpf.Layout.Core;
using DevExpress.Wpf.Layout.Core.Dragging;
namespace DevExpress.Wpf.Docking {
	#region FloatingMode
	public enum FloatingMode { Adorner, Window }
	#endregion
	#region IDockController
	public interface IDockController : IDisposable {
		DockPaneContainer Container { get; }
		BaseLayoutItem ActiveItem { get; }
		void Activate(BaseLayoutItem item);
		bool Close(BaseLayoutItem item);
		BaseLayoutItem Float(BaseLayoutItem item);
		bool Dock(BaseLayoutItem item, DockType type);
		/// <summary>
		/// Differs from the overload above by also taking a target item to dock against.
		/// </summary>
		bool Dock(BaseLayoutItem item, BaseLayoutItem target, DockType type);
		/// <summary>
		/// Describes placement with a BaseDropInfo instead of a DockType.
		/// </summary>
		bool Drop(BaseLayoutItem item, BaseLayoutItem target, BaseDropInfo dropInfo);
	}
	#endregion
}
