/*
 * Helpers for layout wrappers and hit-test results. LayoutHierarchyHelper walks Parent chains to
 * find roots and ancestry, and converts view points to element-local ones. GeometryHelper builds
 * and adjusts rectangles and sizes. BaseHitInfo keeps the last rectangle a point was found in, and
 * BaseSizeableElementHitInfo maps that result onto element regions such as header, border and
 * close button.
 */
using System;
using System.Windows;
using DevExpress.Wpf.Layout.Core.Base;

namespace DevExpress.Wpf.Layout.Core.Sizing {
	public static class LayoutHierarchyHelper {
		/// <summary>
		/// Subtracts the element's view location. For example, view point (100, 50) on an element
		/// at (30, 20) gives (70, 30).
		/// </summary>
		public static Point ToElementPoint<T>(this ILayoutWrapper<T> e, Point viewPoint) where T : class {
			return new Point(viewPoint.X - e.ViewLocation.X, viewPoint.Y - e.ViewLocation.Y);
		}
		/// <summary>
		/// Removes the element only when it lies somewhere below root. After a successful removal,
		/// the element is moved to the origin.
		/// </summary>
		public static bool RemoveChild<T>(ILayoutWrapper<T> root, ILayoutWrapper<T> element) where T : class {
			bool res = false;
			if (IsChild(element, root)) {
				res = element.ParentContainer.Items.Remove(element);
				if (res)
					element.Move(new Point(0.0, 0.0));
			}
			return res;
		}
		/// <summary>
		/// Follows Parent until it is null. An element with no parent is its own root.
		/// </summary>
		public static ILayoutWrapper<T> GetRoot<T>(ILayoutWrapper<T> element) where T : class {
			if (element == null) return null;
			if (element.Parent == null) return element;
			ILayoutWrapper<T> current = element;
			while (current.Parent != null) {
				current = current.Parent;
			}
			return current;
		}
		public static bool IsRoot<T>(ILayoutWrapper<T> element) where T : class {
			return element != null && element.Parent == null;
		}
		public static bool IsRoot<T>(ILayoutWrapper<T> root, ILayoutWrapper<T> element) where T : class {
			return IsChild(element, root);
		}
		/// <summary>
		/// Returns true when root is any ancestor of element, not only its direct parent. It is
		/// false for a null element or when element is root itself.
		/// </summary>
		public static bool IsChild<T>(ILayoutWrapper<T> element, ILayoutWrapper<T> root) where T : class {
			if (element == null || element == root) return false;
			ILayoutWrapper<T> current = element.Parent;
			bool flag = root == current;
			while (!flag && current != null) {
				if (root == current) {
					flag = true;
				}
				current = current.Parent;
			}
			return flag;
		}
	}
	public static class GeometryHelper {
		public static Rect GetLayoutRect<T>(this ILayoutWrapper<T> item) where T : class {
			if (item == null) return Rect.Empty;
			return new Rect(item.ViewLocation, item.ViewSize);
		}
		/// <summary>
		/// Shifts the rectangle so at least threshold of it stays within the constraints; its size
		/// never changes. With constraints 0..100 and threshold 10, a left of 95 becomes 90, and a
		/// left of -20 becomes -10. The left/top checks run after the right/bottom checks, so they
		/// win when both apply. Constraints of zero area leave bounds untouched.
		/// </summary>
		public static Rect CorrectBounds(Rect bounds, Rect constraints, double threshold) {
			Rect res = bounds;
			if (constraints.Width * constraints.Height != 0.0) {
				double left = bounds.Left;
				double top = bounds.Top;
				if (bounds.Left + threshold > constraints.Right)
					left -= bounds.Left + threshold - constraints.Right;
				if (bounds.Top + threshold > constraints.Bottom)
					top -= bounds.Top + threshold - constraints.Bottom;
				if (left + threshold < constraints.Left)
					left -= left + threshold - constraints.Left;
				if (top + threshold < constraints.Top)
					top -= top + threshold - constraints.Top;
				res = new Rect(left, top, bounds.Width, bounds.Height);
			}
			return res;
		}
		/// <summary>
		/// Grows each dimension to at least the desired one. A desired size with zero area leaves
		/// size unchanged.
		/// </summary>
		public static Size CorrectSize(Size size, Size desired) {
			Size res = size;
			if (desired.Width * desired.Height != 0.0) {
				res = new Size(Math.Max(desired.Width, size.Width), Math.Max(desired.Height, size.Height));
			}
			return res;
		}
	}
	public class BaseHitInfo<HitType> {
		Point hitPointCore;
		Rect hitRectCore = new Rect();
		protected HitType hitTestCore;
		public BaseHitInfo(Point pt) {
			this.hitPointCore = pt;
			this.hitTestCore = default(HitType);
		}
		public Point HitPoint { get { return this.hitPointCore; } }
		public HitType HitTest { get { return this.hitTestCore; } }
		public Rect HitRect { get { return this.hitRectCore; } }
		/// <summary>
		/// Only a hit inside a non-empty rectangle is recorded, so a miss keeps the earlier result
		/// and the last successful call wins.
		/// </summary>
		public bool CheckAndSetHitTest(Rect hitRect, Point pt, HitType hitTest) {
			bool res = ContainsPoint(hitRect, pt);
			if (res) {
				hitTestCore = hitTest;
				hitRectCore = hitRect;
			}
			return res;
		}
		private bool ContainsPoint(Rect r, Point p) { return r.IsEmpty ? false : r.Contains(p); }
		/// <summary>
		/// True when the recorded hit test equals any entry from GetValidPressedTests. The base
		/// lists are empty, so both IsPressed and IsHot stay false unless a subclass overrides
		/// them.
		/// </summary>
		public bool IsPressed {
			get {
				bool result = false;
				HitType[] types = GetValidPressedTests();
				for (int i = 0; i < types.Length; i++) {
					result |= types[i].Equals(hitTestCore);
				}
				return result;
			}
		}
		public bool IsHot {
			get {
				bool result = false;
				HitType[] types = GetValidHotTests();
				for (int i = 0; i < types.Length; i++) {
					result |= types[i].Equals(hitTestCore);
				}
				return result;
			}
		}
		protected virtual HitType[] GetValidHotTests() { return new HitType[] { }; }
		protected virtual HitType[] GetValidPressedTests() { return new HitType[] { }; }
	}
	public class BaseSizeableElementHitInfo<T> : BaseHitInfo<BaseSizeableElementHitTest> where T : class {
		/// <summary>
		/// One shared instance with a NaN point. IsEmpty recognises it by its type, not by its
		/// contents.
		/// </summary>
		public static BaseSizeableElementHitInfo<T> Empty = new EmptyHitInfo();
		protected BaseSizeableElement<T> elementCore;
		public BaseSizeableElementHitInfo(Point pt) : base(pt) { this.elementCore = null; }
		public BaseSizeableElement<T> Element { get { return this.elementCore; } }
		public bool CheckAndSetElement(BaseSizeableElement<T> element, Rect elementBounds, Point pt) {
			bool res = false;
			if (element != null) {
				res = CheckAndSetHitTest(elementBounds, pt, BaseSizeableElementHitTest.Bounds);
				if (res) this.elementCore = element;
			}
			return res;
		}
		/// <summary>
		/// Compares the element by reference, plus the hit test and the hit rectangle.
		/// </summary>
		public virtual bool IsEqual(BaseSizeableElementHitInfo<T> hi) {
			return this.elementCore == hi.elementCore && this.HitTest == hi.HitTest && this.HitRect == hi.HitRect;
		}
		/// <summary>
		/// Any region counts as in bounds, including the close button through InHeader.
		/// </summary>
		public bool InBounds { get { return this.HitTest == BaseSizeableElementHitTest.Bounds || InHeader || InContent || InBorder; } }
		public bool InHeader { get { return this.InCloseButton || this.HitTest == BaseSizeableElementHitTest.Header; } }
		public bool InContent { get { return this.HitTest == BaseSizeableElementHitTest.Content; } }
		public bool InBorder { get { return this.HitTest == BaseSizeableElementHitTest.Border; } }
		public bool InCloseButton { get { return this.HitTest == BaseSizeableElementHitTest.CloseButton; } }
		public virtual bool InDragBounds { get { return this.HitTest == BaseSizeableElementHitTest.Header; } }
		public virtual bool InResizeBounds { get { return this.HitTest == BaseSizeableElementHitTest.Border; } }
		/// <summary>
		/// Border and close button count as hot; only the close button counts as pressed.
		/// </summary>
		protected override BaseSizeableElementHitTest[] GetValidHotTests() {
			return new BaseSizeableElementHitTest[] { BaseSizeableElementHitTest.Border, BaseSizeableElementHitTest.CloseButton };
		}
		protected override BaseSizeableElementHitTest[] GetValidPressedTests() {
			return new BaseSizeableElementHitTest[] { BaseSizeableElementHitTest.CloseButton };
		}
		public bool IsEmpty { get { return this is EmptyHitInfo; } }
		protected class EmptyHitInfo : BaseSizeableElementHitInfo<T> {
			public EmptyHitInfo() : base(new Point(double.NaN, double.NaN)) { }
			public override bool IsEqual(BaseSizeableElementHitInfo<T> hi) {
				return hi != null && hi.IsEmpty;
			}
		}
	}
	static class AffinityHelper {
		/// <summary>
		/// The parent is written straight into the element's field, and only when
		/// AffinityHelperException.Assert returns true.
		/// </summary>
		public static void SetAffinity<T>(ILayoutContainer<T> parent, ILayoutWrapper<T> element) where T : class {
			if (!Base.AffinityHelperException.Assert<T>(element)) return;
			((BaseSizeableElement<T>)element).parentCore = parent;
		}
	}
}
