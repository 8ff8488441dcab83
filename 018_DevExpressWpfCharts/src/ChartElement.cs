/*
 * Chart elements form an ownership tree. Setting an element's Owner moves it from the old owner's
 * logical children to the new owner's. Changed and Invalidate calls climb from an element through
 * its owners. ChartElementHelper supplies dependency-property and collection callbacks that
 * re-parent the old and new values first and then send one notification from the owner.
 */
using System;
using System.Collections.Specialized;
using System.Windows;

namespace DevExpress.Wpf.Charts {
	public interface IChartElement {
		IChartElement Owner { get; set; }
		void AddChild(object child);
		void RemoveChild(object child);
		void Changed(ChartElementChange change);
		void Invalidate();
	}
	/// <summary>
	/// The values combine as bit flags, so ClearDiagramCache | AffectsAppearance is 3.
	/// </summary>
	[Flags]
	public enum ChartElementChange {
		None = 0,
		ClearDiagramCache = 1,
		AffectsAppearance = 2,
		SeriesDataProvider = 4
	}
	public abstract class ChartElement : FrameworkContentElement, IChartElement {
		IChartElement owner;
		IChartElement IChartElement.Owner {
			get { return owner; }
			set {
				// Detaching from the previous owner comes first, so an element is a logical child
				// of at most one owner. Assigning the same owner again removes it and adds it
				// back.
				if (owner != null)
					owner.RemoveChild(this);
				owner = value;
				if (owner != null)
					owner.AddChild(this);
			}
		}
		void IChartElement.AddChild(object child) {
			AddLogicalChild(child);
		}
		void IChartElement.RemoveChild(object child) {
			RemoveLogicalChild(child);
		}
		void IChartElement.Invalidate() {
			// Invalidate, like Changed below, stops at an element that has no owner.
			if (owner != null)
				owner.Invalidate();
		}
		public virtual void Changed(ChartElementChange change) {
			if (owner != null)
				owner.Changed(change);
		}
		/// <summary>
		/// Derived classes override this to react to re-parenting; ChartAnimationRecord uses it to
		/// move its Loaded subscription to the new chart.
		/// </summary>
		protected internal virtual void ChangeOwner(IChartElement oldOwner, IChartElement newOwner) {
			((IChartElement)this).Owner = newOwner;
		}
	}
	public static class ChartElementHelper {
		static void Changed(DependencyObject d, ChartElementChange change) {
			IChartElement element = d as IChartElement;
			if (element != null) {
				element.Changed(change);
				element.Invalidate();
			}
		}
		static void ChangeOwner(object element, IChartElement oldOwner, IChartElement newOwner) {
			// ChartElement instances go through ChangeOwner so their overrides run. Other
			// IChartElement values get Owner set directly, and any other object is ignored.
			ChartElement chartElement = element as ChartElement;
			if (chartElement != null)
				chartElement.ChangeOwner(oldOwner, newOwner);
			else {
				IChartElement child = element as IChartElement;
				if (child != null)
					child.Owner = newOwner;
			}
		}
		static void ChangeOwner(DependencyObject d, DependencyPropertyChangedEventArgs e) {
			IChartElement owner = d as IChartElement;
			// The old value is detached before the new one is attached.
			if (e.OldValue != null)
				ChangeOwner(e.OldValue, owner, null);
			if (e.NewValue != null)
				ChangeOwner(e.NewValue, null, owner);
		}
		public static void Update(DependencyObject d, DependencyPropertyChangedEventArgs e) {
			Changed(d, ChartElementChange.None);
		}
		public static void UpdateWithClearDiagramCache(DependencyObject d, DependencyPropertyChangedEventArgs e) {
			Changed(d, ChartElementChange.ClearDiagramCache);
		}
		public static void ChangeOwnerAndUpdate(DependencyObject d, DependencyPropertyChangedEventArgs e) {
			ChangeOwner(d, e);
			Update(d, e);
		}
		public static void ChangeOwnerAndUpdateWithClearDiagramCache(DependencyObject d, DependencyPropertyChangedEventArgs e) {
			ChangeOwner(d, e);
			UpdateWithClearDiagramCache(d, e);
		}
		public static void CollectionModified(IChartElement collection, NotifyCollectionChangedEventArgs e, ChartElementChange change) {
			// Removed items are detached, then added items attached, then a single Changed and
			// Invalidate is sent for the whole change. A replace fills both lists.
			if (e.OldItems != null)
				foreach (object item in e.OldItems)
					ChangeOwner(item, collection, null);
			if (e.NewItems != null)
				foreach (object item in e.NewItems)
					ChangeOwner(item, null, collection);
			collection.Changed(change);
			collection.Invalidate();
		}
		public static T CreateInstance<T>(IChartElement owner) where T : IChartElement, new() {
			T element = new T();
			// Setting Owner makes the owner add the new element as a logical child.
			element.Owner = owner;
			return element;
		}
		public static T GetOwner<T>(IChartElement element) where T : class {
			return element.Owner as T;
		}
	}
}
