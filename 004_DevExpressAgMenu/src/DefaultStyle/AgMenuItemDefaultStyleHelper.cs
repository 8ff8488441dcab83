/*
 * Helpers placed inside default item templates that shape an item's frame from its Position. The
 * base class calls UpdateTemplateProperties on Loaded, and again on each Position change once it
 * has a parent. The horizontal and vertical subclasses set the corner radii of the Border that
 * holds the parent Grid. They also show or hide the Grid's children at indices 1 and 3 as
 * dividers. The template must therefore be a Border holding a Grid, with Borders at those indices,
 * or the casts fail or yield null.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using DevExpress.AgMenu.UI;
using DevExpress.AgMenu.Internal;
using DevExpress.AgMenu.Utils;

namespace DevExpress.AgMenu.DefaultStyle {
	public abstract class AgMenuItemDefaultStyleHelper : Control {
		public static readonly DependencyProperty PositionProperty =
			DependencyProperty.Register("Position", typeof(AgMenuItemPosition), typeof(AgMenuItemDefaultStyleHelper),
				new PropertyMetadata((d, e) => { ((AgMenuItemDefaultStyleHelper)d).PositionChanged(); })
				);
		/// <summary>
		/// Radius, in device-independent units, of every rounded outer corner.
		/// </summary>
		protected const double CornerRadius = 4d;
		public AgMenuItemPosition Position {
			get { return (AgMenuItemPosition)GetValue(PositionProperty); }
			set { SetValue(PositionProperty, value); }
		}
		public AgMenuItemDefaultStyleHelper()
			: base() {
			this.Loaded += OnLoaded;
		}
		#region Event Handlers
		void OnLoaded(object sender, RoutedEventArgs e) {
			UpdateTemplateProperties();
		}
		/// <summary>
		/// Skipped while the helper has no parent, because every border lookup goes through the
		/// parent; OnLoaded applies the current Position later.
		/// </summary>
		void PositionChanged() {
			if(this.GetParent() != null) UpdateTemplateProperties();
		}
		#endregion
		protected abstract void UpdateTemplateProperties();
	}
	/// <summary>
	/// First rounds the left corners, Last the right, Single all four, and Middle none. The left
	/// divider shows for Middle and Last, the right for First and Middle, so a Single item shows
	/// neither. Any other Position value throws.
	/// </summary>
	public class AgHorizontalMenuItemDefaultStyleHelper : AgMenuItemDefaultStyleHelper {
		/// <summary>
		/// Throws InvalidCastException if the parent is not a Grid; yields null if the child at
		/// that index is not a Border.
		/// </summary>
		Border LeftBorder { get { return ((Grid)this.GetParent()).Children[1] as Border; } }
		Border RightBorder { get { return ((Grid)this.GetParent()).Children[3] as Border; } }
		Border SurroundBorder { get { return ((Grid)this.GetParent()).GetParent() as Border; } }
		protected override void UpdateTemplateProperties() {
			switch(Position) {
				case AgMenuItemPosition.First:
					SurroundBorder.CornerRadius = new CornerRadius(AgMenuItemDefaultStyleHelper.CornerRadius, 0, 0, AgMenuItemDefaultStyleHelper.CornerRadius);
					break;
				case AgMenuItemPosition.Middle:
					SurroundBorder.CornerRadius = new CornerRadius(0);
					break;
				case AgMenuItemPosition.Last:
					SurroundBorder.CornerRadius = new CornerRadius(0, AgMenuItemDefaultStyleHelper.CornerRadius, AgMenuItemDefaultStyleHelper.CornerRadius, 0);
					break;
				case AgMenuItemPosition.Single:
					SurroundBorder.CornerRadius = new CornerRadius(AgMenuItemDefaultStyleHelper.CornerRadius);
					break;
				default:
					throw new Exception();
			}
			LeftBorder.Opacity = Position == AgMenuItemPosition.Middle || Position == AgMenuItemPosition.Last ? 1 : 0;
			RightBorder.Opacity = Position == AgMenuItemPosition.First || Position == AgMenuItemPosition.Middle ? 1 : 0;
		}
	}
	/// <summary>
	/// Same scheme turned upright: First rounds the top corners and Last the bottom. The top
	/// divider shows for Middle and Last, the bottom for First and Middle.
	/// </summary>
	public class AgVerticalMenuItemDefaultStyleHelper : AgMenuItemDefaultStyleHelper {
		Border BottomBorder { get { return ((Grid)this.GetParent()).Children[3] as Border; } }
		Border SurroundBorder { get { return ((Grid)this.GetParent()).GetParent() as Border; } }
		Border TopBorder { get { return ((Grid)this.GetParent()).Children[1] as Border; } }
		protected override void UpdateTemplateProperties() {
			switch(Position) {
				case AgMenuItemPosition.First:
					SurroundBorder.CornerRadius = new CornerRadius(AgMenuItemDefaultStyleHelper.CornerRadius, AgMenuItemDefaultStyleHelper.CornerRadius, 0, 0);
					break;
				case AgMenuItemPosition.Middle:
					SurroundBorder.CornerRadius = new CornerRadius(0);
					break;
				case AgMenuItemPosition.Last:
					SurroundBorder.CornerRadius = new CornerRadius(0, 0, AgMenuItemDefaultStyleHelper.CornerRadius, AgMenuItemDefaultStyleHelper.CornerRadius);
					break;
				case AgMenuItemPosition.Single:
					SurroundBorder.CornerRadius = new CornerRadius(AgMenuItemDefaultStyleHelper.CornerRadius);
					break;
				default:
					throw new Exception();
			}
			TopBorder.Opacity = Position == AgMenuItemPosition.Middle || Position == AgMenuItemPosition.Last ? 1 : 0;
			BottomBorder.Opacity = Position == AgMenuItemPosition.First || Position == AgMenuItemPosition.Middle ? 1 : 0;
		}
	}
}
