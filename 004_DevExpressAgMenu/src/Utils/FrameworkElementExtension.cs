namespace DevExpress.AgMenu.Utils {
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using System.Windows;
	using System.Windows.Controls;
	using System.Windows.Controls.Primitives;
	using System.Windows.Media;

	/// <summary>
	/// Defines a collection of Silverlight-related extension methods.
	/// </summary>
	public static class FrameworkElementExtension {
		/// <summary>
		/// Returns the horizontal offset of an element from the left edge of the containing object.
		/// </summary>
		/// <param name="element">An existing element.</param>
		/// <returns>A double value specifying the horizontal offset.</returns>
		public static double GetLeft(this FrameworkElement element) {
			// The position comes from the rendered transform to the parent, so it includes margins
			// and layout offsets and can differ from the Canvas.Left value that SetLeft writes.
			return GetPosition(element).X;
		}
		/// <summary>
		/// Returns the vertical offset of an element from the top edge of the containing object.
		/// </summary>
		/// <param name="element">An existing element.</param>
		/// <returns>A double value specifying the vertical offset.</returns>
		public static double GetTop(this FrameworkElement element) {
			return GetPosition(element).Y;
		}
		/// <summary>
		/// Sets the horizontal offset of an element from the left edge of the containing object.
		/// </summary>
		/// <param name="element">An existing element.</param>
		/// <param name="value">A double value specifying the horizontal offset.</param>
		public static void SetLeft(this FrameworkElement element, double value) {
			// Canvas.Left takes effect only when the parent is a Canvas; under other panels this
			// call does not move the element.
			Canvas.SetLeft(element, value);
		}
		/// <summary>
		/// Sets the vertical offset of an element from the top edge of the containing object.
		/// </summary>
		/// <param name="element">An existing element.</param>
		/// <param name="value">A double value specifying the vertical offset.</param>
		public static void SetTop(this FrameworkElement element, double value) {
			Canvas.SetTop(element, value);
		}
		/// <summary>
		/// Returns the position of an element relative to its parent.
		/// </summary>
		/// <param name="element">An existing element.</param>
		/// <returns>A Point object specifying the element's position.</returns>
		public static Point GetPosition(this FrameworkElement element) {
			// With no parent, GetParent returns null and the position is measured against the
			// application's root visual.
			return GetPosition(element, GetParent(element));
		}
		/// <summary>
		/// Returns an element's position relative to the specified element.
		/// </summary>
		/// <param name="element">An existing element.</param>
		/// <param name="relativeTo">An existing element to which the position should be returned.</param>
		/// <returns>A Point object specifying the element's position.</returns>
		public static Point GetPosition(this FrameworkElement element, FrameworkElement relativeTo) {
			return MapPoint(element, new Point(0, 0), relativeTo);
		}
		/// <summary>
		/// Transforms a point relative to an element to the coordinate system of another element.
		/// </summary>
		/// <param name="element">An element within a visual tree, over which the mapping occurs.</param>
		/// <param name="p">A Point object that contains the coordinates to map.</param>
		/// <param name="destination">An element within the same visual tree as element (in the sense that both elements must have a common root element), representing the destination coordinate system. This element is the second element used during calculation of the transform.</param>
		/// <returns>A Point object containing the new coordinates after transformation.</returns>
		public static Point MapPoint(this FrameworkElement element, Point p, FrameworkElement destination) {
			// A null destination means coordinates in the application's root visual space.
			if(destination == null)
				destination = (FrameworkElement)Application.Current.RootVisual;
			// Both elements must share a common root, as the summary requires.
			return element.TransformToVisual(destination).Transform(p);
		}
		/// <summary>
		/// Returns the size of an element.
		/// </summary>
		/// <param name="element">An existing element.</param>
		/// <returns>A Size object specifying the element's size.</returns>
		public static Size GetSize(this FrameworkElement element) {
			// ActualWidth and ActualHeight stay zero until the element has been laid out, so this
			// is meaningful only after layout.
			return new Size(element.ActualWidth, element.ActualHeight);
		}
		/// <summary>
		/// Sets the size of an element.
		/// </summary>
		/// <param name="element">An existing element.</param>
		/// <param name="value">A Size object specifying the element's size.</param>
		public static void SetSize(this FrameworkElement element, Size value) {
			element.Width = value.Width;
			element.Height = value.Height;
		}
		/// <summary>
		/// Gets the boundaries of an element.
		/// </summary>
		/// <param name="element">An existing element.</param>
		/// <returns>A Rect object specifying the element's boundaries.</returns>
		public static Rect GetBounds(this FrameworkElement element) {
			return RectHelper.New(GetPosition(element), GetSize(element));
		}
		/// <summary>
		/// Gets the element's boundaries relative to the specified element.
		/// </summary>
		/// <param name="element">An existing element.</param>
		/// <param name="relativeTo">An existing element to which the position should be returned.</param>
		/// <returns>A Rect object specifying the element's boundaries.</returns>
		public static Rect GetBounds(this FrameworkElement element, FrameworkElement relativeTo) {
			return RectHelper.New(GetPosition(element, relativeTo), GetSize(element));
		}
		/// <summary>
		/// Sets the boundaries of an element.
		/// </summary>
		/// <param name="element">An existing element.</param>
		/// <param name="bounds">A Rect object specifying the element's boundaries.</param>
		public static void SetBounds(this FrameworkElement element, Rect bounds) {
			// The position is applied only for a non-empty rect; Width and Height are assigned
			// either way.
			if(!bounds.IsEmpty) {
				SetLeft(element, bounds.Left);
				SetTop(element, bounds.Top);
			}
			element.Width = bounds.Width;
			element.Height = bounds.Height;
		}
		/// <summary>
		/// Gets an element's parent.
		/// </summary>
		/// <param name="element">An existing element.</param>
		/// <returns>An element from the visual tree that acts as the parent for the current element.</returns>
		public static FrameworkElement GetParent(this FrameworkElement element) {
			// The visual parent is preferred; the logical Parent is used only when there is no
			// visual parent. The parent must be a FrameworkElement for the cast.
			return (FrameworkElement)(VisualTreeHelper.GetParent(element) ?? element.Parent);
		}
		/// <summary>
		/// Gets a value indicating whether an element is visible relative to the specified parent element.
		/// </summary>
		/// <param name="element">An existing element.</param>
		/// <param name="parent">An existing parent element.</param>
		/// <returns>true if an element is visible; otherwise, false.</returns>
		public static bool IsVisible(this FrameworkElement element, FrameworkElement parent) {
			// A null parent makes the walk run up to the application's root visual.
			if(parent == null)
				parent = (FrameworkElement)Application.Current.RootVisual;
			bool controlsVisibility;
			// Each element from the start up to, but not including, parent must be visible. The
			// first hidden one ends the walk with false. Reaching null before parent also yields
			// false.
			do {
				if(element == null)
					return false;
				controlsVisibility = element.GetVisible();
				element = element.GetParent();
			} while(controlsVisibility && element != parent);
			return controlsVisibility;
		}
		/// <summary>
		/// Gets a zero-based, integer order used to determine the z-order position of an element, relative to the other children of a Canvas. 
		/// </summary>
		/// <param name="element">An existing element.</param>
		/// <returns>An integer that corresponds to the element's z-position. Elements that have higher z-order values appear on top of elements that have lower z-order values. </returns>
		public static int GetZIndex(this FrameworkElement element) {
			return Canvas.GetZIndex(element);
		}
		/// <summary>
		/// Sets a zero-based, integer order used to determine the z-order position of an element, relative to the other children of a Canvas.
		/// </summary>
		/// <param name="element">An existing element.</param>
		/// <param name="value">An integer that corresponds to the element's z-position. Elements that have higher z-order values appear on top of elements that have lower z-order values. </param>
		public static void SetZIndex(this FrameworkElement element, int value) {
			Canvas.SetZIndex(element, value);
		}
		/// <summary>
		/// Sets an element's parent.
		/// </summary>
		/// <param name="element">An existing element.</param>
		/// <param name="value">An element from the visual tree that acts as the parent for the current element.</param>
		public static void SetParent(this FrameworkElement element, DependencyObject value) {
			// An element already under value is left in place instead of being removed and added
			// again.
			if(GetParent(element) == value)
				return;
			// Only Panel parents and Panel targets are handled; with any other kind, the element
			// is neither detached nor attached.
			if(GetParent(element) is Panel) {
				((Panel)GetParent(element)).Children.Remove(element);
			}
			if(value is Panel) {
				((Panel)value).Children.Add(element);
			}
		}
		/// <summary>
		/// Clips the content to the element's bounds.
		/// </summary>
		/// <param name="element">An existing element.</param>
		public static void ClipToBounds(this FrameworkElement element) {
			// The clip is a snapshot of the current actual size and is not updated on resize; call
			// again after the size changes.
			element.Clip = new RectangleGeometry() { Rect = RectHelper.New(element.GetSize()) };
		}
		/// <summary>
		/// Determines whether the current mouse position is within the element's bounds.
		/// </summary>
		/// <param name="element">An existing element.</param>
		/// <param name="absoluteMousePosition">A Point object containing the current mouse position coordinates.</param>
		/// <returns>true if the current mouse position is within the element's bounds</returns>
		public static bool HasMouse(this FrameworkElement element, Point absoluteMousePosition) {
			return false;
		}

		/// <summary>
		/// Returns element's Rect relative to the specified element. 
		/// </summary>
		/// <param name="element">An existing element</param>
		/// <param name="parent">An existing element to which the transformation should be performed</param>
		/// <returns>Rect specifying element's position and size <see cref="Size"/> relative to the parent element</returns>
		public static Rect GetBoundsNew(this FrameworkElement element, FrameworkElement parent) {
			return RectHelper.New(element.GetPositionNew(parent), element.GetSize());
		}

		/// <summary>
		/// Returns element's position relative to the specified element.
		/// </summary>
		/// <param name="element">An existing element</param>
		/// <param name="parent">An existing element to which the position should be returned</param>
		/// <returns>Point specifying element's position <see cref="Point"/> relative to the parent element</returns>
		public static Point GetPositionNew(this FrameworkElement element, FrameworkElement parent) {
			// A Popup reports the origin; its offsets are added to its child in GetPositionNew2
			// instead.
			if(element is Popup) return new Point();
			// Outside any Popup, the visual transform is used. Inside one, the position is summed
			// by hand from popup offsets, layout slots and margins.
			if(FindParent(element, typeof(Popup)) == null) {
				if(parent == null)
					parent = (FrameworkElement)Application.Current.RootVisual;
				return element.TransformToVisual(parent).Transform(new Point(0, 0));
			} else {
				return GetPositionNew2(element, parent);
			}
		}
		/// <summary>
		/// Adds this element's own offset to its parent's position, recursing upward. Example: a
		/// Popup at HorizontalOffset 100 and VerticalOffset 40, whose child has Margin.Left 5,
		/// gives (105, 40).
		/// </summary>
		private static Point GetPositionNew2(this FrameworkElement element, FrameworkElement parent) {
			Point offset;
			
			FrameworkElement parentElement = GetParent(element);
			
			// A direct child of a Popup takes the popup's offsets rather than a layout slot.
			if(parentElement is Popup) {
				offset = new Point((parentElement as Popup).HorizontalOffset, (parentElement as Popup).VerticalOffset);
			} else if(element is Canvas) {
				offset = new Point();
			} else {
				// The layout slot is the rectangle the parent gave the element during arrange, in
				// parent coordinates.
				Rect layout = LayoutInformation.GetLayoutSlot(element);
				offset = new Point(layout.Left, layout.Top);
			}
			
			offset = new Point(offset.X + element.Margin.Left, offset.Y + element.Margin.Top);
			
			// Recursion stops at parent or at the top of the tree. A Popup ancestor contributes
			// the origin, so results are in popup-offset space.
			if(parentElement != null && parentElement!=parent) {
				Point parentOffset = parentElement.GetPositionNew(parent);
				offset = new Point(offset.X + parentOffset.X, offset.Y + parentOffset.Y);
			}
			return offset;
		}

		/// <summary>
		/// The element itself is not tested. Subclasses of parentType match. The result is null
		/// when no ancestor matches.
		/// </summary>
		public static object FindParent(this FrameworkElement element, Type parentType) {
			FrameworkElement p = GetParent(element);
			while(p != null) {
				if(parentType.IsInstanceOfType(p))
					return p;
				p = GetParent(p);
			}
			return null;
		}

		/// <summary>
		/// Detaches only from a Panel, or from a ContentPresenter whose Content is this element;
		/// any other parent is left unchanged.
		/// </summary>
		public static void ClearParent(this FrameworkElement element) {
			if(GetParent(element) is Panel) {
				(GetParent(element) as Panel).Children.Remove(element);
			} else if(GetParent(element) is ContentPresenter && (GetParent(element) as ContentPresenter).Content == element) {
				(GetParent(element) as ContentPresenter).Content = null;
			}
		}
	}
}
