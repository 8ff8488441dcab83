namespace DevExpress.Wpf.Docking {
	using System;
	using System.Windows;
	using System.Windows.Input;
	using DevExpress.Wpf.Layout.Core;
	using DevExpress.Wpf.Layout.Core.Dragging;
	using DevExpress.Wpf.Layout.Core.Sizing;
	/// <summary>
	/// Where a dragged item would go: the side of the item rect nearest the point (DockType) and
	/// the half of the rect on that side (DropRect).
	/// </summary>
	public class BaseDropInfo {
		public BaseDropInfo(Rect itemRect, DockType type) {
			ItemRect = itemRect;
			DockType = type;
			DropRect = itemRect.IsEmpty ? Rect.Empty : DockHelper.GetDockRect(itemRect, new Size(itemRect.Width * 0.5, itemRect.Height * 0.5), type);
		}
		public Rect ItemRect { get; private set; }
		public Rect DropRect { get; private set; }
		public DockType DockType { get; private set; }
	}
	public static class DropTypeHelper {
		public static BaseDropInfo CalcDropInfo<T>(BaseSizeableElement<T> element, Point point) where T : class {
			return CalcDropInfo(element.GetLayoutRect(), point);
		}
		/// <summary>
		/// The rect's diagonals split it into four triangles; the one holding the point gives the
		/// side. For example, in a 200x100 rect the point (20, 50) is on the Left.
		/// </summary>
		public static BaseDropInfo CalcDropInfo(Rect rect, Point point) {
			if(rect.IsEmpty || MathHelper.IsZero(rect.Width) || MathHelper.IsZero(rect.Height))
				return new BaseDropInfo(rect, DockType.None);
			double dx = (point.X - (rect.Left + rect.Width * 0.5)) / rect.Width;
			double dy = (point.Y - (rect.Top + rect.Height * 0.5)) / rect.Height;
			DockType type = Math.Abs(dx) >= Math.Abs(dy) ?
				(dx < 0 ? DockType.Left : DockType.Right) :
				(dy < 0 ? DockType.Top : DockType.Bottom);
			return new BaseDropInfo(rect, type);
		}
	}
	public static class DockHelper {
		/// <summary>
		/// The part of the rect that an item of the given size takes when docked to that side;
		/// Fill takes the whole rect.
		/// </summary>
		public static Rect GetDockRect(Rect rect, Size size, DockType type) {
			if(rect.IsEmpty) return Rect.Empty;
			double w = Math.Min(size.Width, rect.Width), h = Math.Min(size.Height, rect.Height);
			switch(type) {
				case DockType.Left: return new Rect(rect.Left, rect.Top, w, rect.Height);
				case DockType.Right: return new Rect(rect.Right - w, rect.Top, w, rect.Height);
				case DockType.Top: return new Rect(rect.Left, rect.Top, rect.Width, h);
				case DockType.Bottom: return new Rect(rect.Left, rect.Bottom - h, rect.Width, h);
				case DockType.Fill: return rect;
			}
			return Rect.Empty;
		}
	}
	/// <summary>
	/// The size a docked item would take: its float size (or layout size), at most half the
	/// target along the docking direction and the whole target across it.
	/// </summary>
	public static class DockPreviewCalculator {
		public static Size DockPreviewGroup(Rect rootRect, BaseLayoutItem dockItem, LayoutGroup root, DockType type) {
			return DockPreviewCore(rootRect, dockItem, type);
		}
		public static Size DockPreviewItem(Rect itemRect, BaseLayoutItem dockItem, BaseLayoutItem targetItem, DockType type) {
			return DockPreviewCore(itemRect, dockItem, type);
		}
		static Size DockPreviewCore(Rect target, BaseLayoutItem dockItem, DockType type) {
			if(target.IsEmpty) return Size.Empty;
			Size size = MathHelper.IsEmpty(dockItem.FloatSize) ? dockItem.GetSize() : dockItem.FloatSize;
			switch(type) {
				case DockType.Left:
				case DockType.Right:
					return new Size(Math.Min(size.Width, target.Width * 0.5), target.Height);
				case DockType.Top:
				case DockType.Bottom:
					return new Size(target.Width, Math.Min(size.Height, target.Height * 0.5));
			}
			return target.Size;
		}
	}
	public static class ResizeHelper {
		/// <summary>
		/// The cursor for the edges that resizing from the point moves (the same edges the dragging
		/// dispatcher moves).
		/// </summary>
		public static Cursor GetResizeCursor(Rect rect, Point point) {
			ResizeType horz, vert;
			FloatingResizingState<object>.GetResizeEdges(rect, point, out horz, out vert);
			if(horz != ResizeType.None && vert != ResizeType.None)
				return (horz == ResizeType.Left) == (vert == ResizeType.Top) ? Cursors.SizeNWSE : Cursors.SizeNESW;
			if(horz != ResizeType.None) return Cursors.SizeWE;
			if(vert != ResizeType.None) return Cursors.SizeNS;
			return Cursors.Arrow;
		}
	}
}
