/*
 * A ContentPresenter that shows a theme DataTemplate for one dock guide. It defines two
 * inheritable attached properties: IsHot for hot tracking and DockType for the center cross's hit
 * test. Empty is the red-filled shape used when no template is found.
 */
namespace DevExpress.Wpf.Docking.Platform {
	using System.Windows;
	using System.Windows.Controls;
	using System.Windows.Media;
	using DevExpress.Wpf.Layout.Core;
	using System.Windows.Controls.Primitives;
	using System.Windows.Shapes;
	public class VisualizerElement : ContentPresenter {
		/// <summary>
		/// Inherits, so a value set on the element reaches every visual in its template, where
		/// triggers can react to it.
		/// </summary>
		public static readonly DependencyProperty IsHot =
				DependencyProperty.RegisterAttached("IsHot", typeof(bool), typeof(VisualizerElement), new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.Inherits));
		public static bool GetIsHot(DependencyObject obj) {
			return (bool)obj.GetValue(IsHot);
		}
		public static void SetIsHot(DependencyObject obj, bool value) {
			obj.SetValue(IsHot, value);
		}
		public static readonly DependencyProperty DockTypeProperty =
			DependencyProperty.RegisterAttached("DockType", typeof(DockType), typeof(VisualizerElement), new FrameworkPropertyMetadata(DockType.None, FrameworkPropertyMetadataOptions.Inherits));
		public static DockType GetDockType(DependencyObject obj) {
			return (DockType)obj.GetValue(DockTypeProperty);
		}
		public static void SetDockType(DependencyObject obj, DockType value) {
			obj.SetValue(DockTypeProperty, value);
		}
		public VisualizerElement(DataTemplate template) {
			// Content is a bare object; everything shown comes from the template.
			Content = new object();
			ContentTemplate = template;
		}		
		internal class Empty : Shape {
			System.Windows.Media.RectangleGeometry geometryCore;
			public Empty() {
				geometryCore = new System.Windows.Media.RectangleGeometry();
				Fill = System.Windows.Media.Brushes.Red;
				// The geometry is frozen after creation and never replaced.
				geometryCore.Freeze();
			}
			protected override System.Windows.Media.Geometry DefiningGeometry {
				get { return this.geometryCore; }
			}
		}
	}
}
