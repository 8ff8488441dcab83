/*
 * Two visitors collect each element they visit into an observable list in visit order, one for
 * layout items and one for UI elements. Visit only appends, so a caller clears the visitor before
 * reusing it, then runs the visit and reads Items, which returns the same list instance every
 * time.
 */
using DevExpress.Wpf.Layout.Core;
using DevExpress.Wpf.Core;
using System.Windows;
using System.Collections.ObjectModel;

namespace DevExpress.Wpf.Docking {
	public class FlatterVisitor : IVisitor<BaseLayoutItem> {
		protected ObservableCollection<object> accamulator;
		public FlatterVisitor() {
			accamulator = new ObservableCollection<object>();
		}
		public void Clear() {
			accamulator.Clear();
		}
		/// <summary>
		/// Adds without checking for null or duplicates, so an element visited twice appears twice;
		/// subclasses may override this to filter.
		/// </summary>
		public virtual void Visit(BaseLayoutItem element) {
			accamulator.Add(element);
		}
		public ObservableCollection<object> Items {
			get { return accamulator; }
		}
	}
	public class VisualItemsFlatterVisitor : IVisitor<UIElement> {
		protected ObservableCollection<object> accamulator;
		public VisualItemsFlatterVisitor() {
			accamulator = new ObservableCollection<object>();
		}
		public void Clear() {
			accamulator.Clear();
		}
		public virtual void Visit(UIElement element) {
			accamulator.Add(element);
		}
		public ObservableCollection<object> Items {
			get { return accamulator; }
		}
	}
}
