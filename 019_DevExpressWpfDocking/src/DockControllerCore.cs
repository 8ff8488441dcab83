namespace DevExpress.Wpf.Docking {
	using System;
	using System.Linq;
	using System.Windows;
	using System.Windows.Controls;
	using DevExpress.Wpf.Layout.Core;
	/// <summary>
	/// Changes the layout of a container: activates, closes, floats and docks items. Floating an
	/// item moves it into a new float group and remembers where it was (its dock situation);
	/// docking moves an item (all items of a float group) next to a target or into it.
	/// </summary>
	public class DockController : IDockController {
		DockPaneContainer containerCore;
		BaseLayoutItem activeItemCore;
		public DockController(DockPaneContainer container) {
			containerCore = container;
		}
		public void Dispose() {
			containerCore = null;
			activeItemCore = null;
		}
		public DockPaneContainer Container { get { return containerCore; } }
		public BaseLayoutItem ActiveItem { get { return activeItemCore; } }
		public void Activate(BaseLayoutItem item) {
			if(item == activeItemCore) return;
			if(activeItemCore != null) activeItemCore.SetActive(false);
			activeItemCore = item;
			if(item != null) item.SetActive(true);
		}
		public bool Close(BaseLayoutItem item) {
			if(item == null) return false;
			if(item == activeItemCore) Activate(null);
			LayoutFloatGroup floatGroup = item as LayoutFloatGroup;
			if(floatGroup != null) return Container.FloatGroups.Remove(floatGroup);
			return RemoveFromParent(item, true);
		}
		public BaseLayoutItem Float(BaseLayoutItem item) {
			if(item == null || item is LayoutFloatGroup) return item;
			LayoutFloatGroup group = item.Parent as LayoutFloatGroup;
			if(group != null && group.Items.Count == 1) return group;
			Point location = GetLocationInContainer(item);
			Size size = MathHelper.IsEmpty(item.FloatSize) ? item.GetSize() : item.FloatSize;
			RememberDockSituation(item);
			RemoveFromParent(item, false);
			group = new LayoutFloatGroup();
			group.FloatLocation = location;
			group.FloatSize = size;
			group.Items.Add(item);
			Container.FloatGroups.Add(group);
			return group;
		}
		public bool Dock(BaseLayoutItem item, DockType type) {
			return Dock(item, Container.LayoutRoot, type);
		}
		public bool Dock(BaseLayoutItem item, BaseLayoutItem target, DockType type) {
			if(item == null || target == null || type == DockType.None || item == target) return false;
			if(target.GetRoot() == item || IsInside(target, item)) return false;
			item = TakeItem(item);
			if(item == null) return false;
			if(type == DockType.Fill) DockFill(item, target);
			else DockSide(item, target, type);
			return true;
		}
		public bool Drop(BaseLayoutItem item, BaseLayoutItem target, BaseDropInfo dropInfo) {
			if(dropInfo == null) return false;
			return Dock(item, target, dropInfo.DockType);
		}
		static bool IsInside(BaseLayoutItem target, BaseLayoutItem item) {
			for(BaseLayoutItem current = target; current != null; current = current.Parent)
				if(current == item) return true;
			return false;
		}
		/// <summary>
		/// Takes the item out of where it is; a float group gives up its items (one item itself,
		/// several in a group of the float group's orientation) and goes away.
		/// </summary>
		BaseLayoutItem TakeItem(BaseLayoutItem item) {
			LayoutFloatGroup floatGroup = item as LayoutFloatGroup;
			if(floatGroup == null) {
				RemoveFromParent(item, false);
				return item;
			}
			BaseLayoutItem[] items = floatGroup.GetItems();
			floatGroup.ClearItems();
			Container.FloatGroups.Remove(floatGroup);
			if(items.Length == 0) return null;
			if(items.Length == 1) return items[0];
			LayoutGroup group = new LayoutGroup() { Orientation = floatGroup.Orientation };
			group.AddRange(items);
			return group;
		}
		/// <summary>
		/// Into a tabbed group as a new tab; into a plain group as its last item; onto a panel as
		/// a tabbed group (a document group for documents) holding both.
		/// </summary>
		void DockFill(BaseLayoutItem item, BaseLayoutItem target) {
			TabbedGroup tabbed = target as TabbedGroup;
			if(tabbed != null) {
				tabbed.Items.Add(item);
				tabbed.SelectedTabIndex = tabbed.Items.Count - 1;
				return;
			}
			LayoutGroup group = target as LayoutGroup;
			if(group != null) {
				group.Items.Add(item);
				return;
			}
			tabbed = target is DocumentPanelItem ? new DocumentGroup() : new TabbedGroup();
			tabbed.Width = target.Width;
			tabbed.Height = target.Height;
			ReplaceInParent(target, tabbed);
			tabbed.Items.Add(target);
			tabbed.Items.Add(item);
			tabbed.SelectedTabIndex = 1;
		}
		/// <summary>
		/// Beside the target: at the start or end of a plain target group that runs the docking
		/// way (or has at most one item), else in the target's parent when that runs the docking
		/// way, else in a new group of the docking orientation put in the target's place.
		/// </summary>
		void DockSide(BaseLayoutItem item, BaseLayoutItem target, DockType type) {
			Orientation orientation = type == DockType.Left || type == DockType.Right ? Orientation.Horizontal : Orientation.Vertical;
			bool before = type == DockType.Left || type == DockType.Top;
			LayoutGroup group = target as LayoutGroup;
			if(group != null && !(group is TabbedGroup) && (group.Orientation == orientation || group.Items.Count <= 1)) {
				group.Orientation = orientation;
				group.Insert(before ? 0 : group.Items.Count, item);
				return;
			}
			LayoutGroup parent = target.Parent;
			if(parent != null && !(parent is TabbedGroup) && parent.Orientation == orientation) {
				int index = parent.Items.IndexOf(target);
				parent.Insert(before ? index : index + 1, item);
				return;
			}
			if(parent == null && group != null) {
				LayoutGroup inner = new LayoutGroup() { Orientation = group.Orientation };
				inner.AddRange(group.GetItems());
				group.ClearItems();
				group.Orientation = orientation;
				group.Add(inner);
				group.Insert(before ? 0 : 1, item);
				return;
			}
			LayoutGroup wrapper = new LayoutGroup() { Orientation = orientation, Width = target.Width, Height = target.Height };
			ReplaceInParent(target, wrapper);
			wrapper.Add(target);
			wrapper.Insert(before ? 0 : 1, item);
		}
		static void ReplaceInParent(BaseLayoutItem item, BaseLayoutItem replacement) {
			LayoutGroup parent = item.Parent;
			if(parent == null) return;
			int index = parent.Items.IndexOf(item);
			parent.Items.Remove(item);
			parent.Insert(index, replacement);
		}
		/// <summary>
		/// Removes the item from its group. A float group left empty goes away when an item is
		/// closed; when one is docked, the floating view closes it (DoCloseFloating).
		/// </summary>
		bool RemoveFromParent(BaseLayoutItem item, bool closeEmptyFloatGroup) {
			LayoutGroup parent = item.Parent;
			if(parent == null) return false;
			bool removed = parent.Remove(item);
			LayoutFloatGroup floatGroup = parent as LayoutFloatGroup;
			if(closeEmptyFloatGroup && floatGroup != null && floatGroup.Items.Count == 0)
				Container.FloatGroups.Remove(floatGroup);
			return removed;
		}
		/// <summary>
		/// Where the item was: in a tabbed group as one of its tabs, else beside its neighbour.
		/// </summary>
		static void RememberDockSituation(BaseLayoutItem item) {
			LayoutGroup parent = item.Parent;
			if(parent == null) return;
			int index = parent.Items.IndexOf(item);
			if(parent is TabbedGroup || parent.Items.Count == 1) {
				item.UpdateDockSituation(parent, DockType.Fill);
				return;
			}
			bool horz = parent.Orientation == Orientation.Horizontal;
			BaseLayoutItem neighbour = index > 0 ? parent.Items[index - 1] : parent.Items[1];
			DockType type = index > 0 ? (horz ? DockType.Right : DockType.Bottom) : (horz ? DockType.Left : DockType.Top);
			item.UpdateDockSituation(neighbour, type);
		}
		Point GetLocationInContainer(BaseLayoutItem item) {
			UIElement element = Container.GetUIElement(item);
			if(element == null || element.FindCommonVisualAncestor(Container) == null) return new Point();
			return element.TranslatePoint(new Point(), Container);
		}
	}
}
