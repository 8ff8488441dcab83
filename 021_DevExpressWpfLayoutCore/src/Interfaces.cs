/*
 * Core contracts and enums of the layout model: visitor support, disposable and sizeable objects,
 * parent and child hierarchies, and read-only and changeable collections with change notification.
 * Layout wrappers combine these, so a wrapper can be sized and moved, knows its parent and
 * children, and can be visited; containers add an item collection. Further interfaces expose view
 * info, hit testing, and group, tab and panel properties, and the enums list insert positions,
 * resize edges, dock and drop targets, alignments, layout directions and tab header settings.
 */
namespace DevExpress.Wpf.Layout.Core {
	using System;
	using System.Collections.Generic;
	using System.Windows;
	using DevExpress.Wpf.Layout.Core.Sizing;
	using System.Collections;
	public enum InsertType {
		Before,
		After
	}
	/// <summary>
	/// Lets Accept take a plain method in place of an IVisitor&lt;T&gt; implementation.
	/// </summary>
	public delegate void VisitDelegate<T>(T element) where T : class;
	#region interfaces
	public interface IVisitor<T> where T : class {
		void Visit(T element);
	}
	public interface ISupportVisitor<T> where T : class {
		void Accept(IVisitor<T> visitor);
		void Accept(VisitDelegate<T> visit);
	}
	public interface IBaseObject : IDisposable {
		bool IsDisposing { get; }
		event EventHandler Disposed;
	}
	public interface IBaseSizeable : IBaseObject {
		Size Size { get; set; }
		Size MinSize { get; set; }
		Size MaxSize { get; set; }
		double Percent { get; set; }
		void Resize(Size size);
		void Move(Point location);
	}
	public interface ISupportHierarchy<T> : ISupportVisitor<T> where T : class {
		T Parent { get; }
		T[] Nodes { get; }
	}
	public interface IReadOnlyCollection<T> : IEnumerable<T>, ISupportVisitor<T> where T : class {
		int Count { get; }
		bool Contains(T element);
	}
	/// <summary>
	/// The wrapper is its own hierarchy node type, so Parent and Nodes return wrappers, while
	/// ParentContainer gives the parent typed as a container.
	/// </summary>
	public interface ILayoutWrapper<T> : IBaseSizeable, ISupportHierarchy<ILayoutWrapper<T>>, ISupportVisitor<ILayoutWrapper<T>> where T : class {
		event EventHandler Changed;
		ILayoutContainer<T> ParentContainer { get; }
		/// <summary>
		/// Read-only view geometry, kept apart from the settable Size inherited from IBaseSizeable.
		/// </summary>
		Size ViewSize { get; }
		Point ViewLocation { get; }
	}
	public interface ILayoutContainer<T> : ILayoutWrapper<T> where T : class {
		LayoutItemCollection<T> Items { get; }
	}
	public interface ISupportViewInfo<T> where T : class {
		BaseElementInfo<T> ViewInfo { get; }
		event ViewUpdatedHandler ViewUpdated;
	}
	public enum ResizeType {
		None,
		Top,
		Bottom,
		Left,
		Right
	}
	public enum DockType {
		None,
		Left,
		Right,
		Top,
		Bottom,
		Fill,
	}
	public enum DropType {
		None,
		Center,
		Top,
		Bottom,
		Left,
		Right
	}
	public interface ISupportHitTesting<T> where T : class {
		bool HitTestEnabled { get; set; }
		BaseSizeableElementHitInfo<T> CalcHitInfo(Point pt);
	}
	public delegate void ViewUpdatedHandler(Rect rect);
	#endregion
	#region notifications
	public enum CollectionChangedType {
		ElementAdded, ElementRemoved, ElementUpdated, ElementDisposed
	}
	public delegate void CollectionChangedHandler<T>(CollectionChangedEventArgs<T> ea) where T : class;
	public interface ISupportNotification<T> where T : class {
		event CollectionChangedHandler<T> CollectionChanged;
	}
	public interface IChangeableCollection<T> : IReadOnlyCollection<T>, ISupportNotification<T> where T : class {
		void Add(T element);
		void AddRange(T[] elements);
		bool Remove(T element);
		void CopyTo(T[] array, int index);
		void Clear();
	}
	#endregion notifications
	#region LayoutProperties
	public enum Alignment {
		/// <summary>
		/// None is zero, so an Alignment field that was never set reads as None.
		/// </summary>
		None = 0,
		Fill,
		TopCenter,
		TopLeft,
		TopRight,
		MiddleCenter,
		MiddleLeft,
		MiddleRight,
		BottomCenter,
		BottomLeft,
		BottomRight,
		/// <summary>
		/// Stretch is an alias of Fill and compares equal to it.
		/// </summary>
		Stretch = Fill,
	}
	public enum LayoutType {
		Row,
		Column,
		/// <summary>
		/// Horizontal and Vertical share the values of Row and Column.
		/// </summary>
		Horizontal = Row,
		Vertical = Column
	}
	public interface ISupportGroupProperties<T> where T : class {
		LayoutType LayoutType { get; set; }
	}
	public enum TabHeaderLocation {
		Default,
		Top,
		Bottom,
		Right,
		Left,
	}
	public enum TabHeaderOrientation {
		Default,
		Horisontal,
		Vertical,
	}
	public interface ISupportTabProperties<T> where T : class {
		T ActivePage { get; }
		T[] Pages { get; }
		bool ShowTabHeader { get; set; }
		TabHeaderLocation TabHeaderLocation { get; set; }
		TabHeaderOrientation TabHeaderOrientation { get; set; }
	}
	/// <summary>
	/// Unlike the other generic interfaces here, T has no class constraint.
	/// </summary>
	public interface ISupportPanelProperties<T> {
		T Panel { get; }
	}
	#endregion
}
