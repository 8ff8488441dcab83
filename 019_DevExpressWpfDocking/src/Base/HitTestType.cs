/*
 * Declares the kinds of region a hit test result can name.
 */
using System.Windows;
using DevExpress.Wpf.Layout.Core;
namespace DevExpress.Wpf.Docking.Base {
	#region HitTestType
	public enum HitTestType { Undefined, Bounds, Header, Content, Border, CloseButton }
	#endregion
}
