/*
 * Groups layout items. It keeps two collections: Items holds the child items, and ItemsInternal
 * holds the same items with Splitter elements between neighbours. Every change to Items runs
 * OnItemsCollectionChanged. That handler sets each child's Parent, mirrors removals and additions
 * into ItemsInternal, recomputes HasSingleItem, and passes a structure-change notice up to the
 * root group, which raises StructureChanged. Subclasses can switch off ItemsInternal through
 * CanCreateItemsInternal, and then no splitters are kept.
 */
using System;
using DevExpress.Wpf.Layout.Core;
using System.Collections.ObjectModel;
using DevExpress.Wpf.Layout.Core.Sizing;
using System.Windows.Controls;
using DevExpress.Wpf.Docking.VisualElements;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Markup;
using System.Windows;
using System.ComponentModel;
namespace DevExpress.Wpf.Docking
{
	[ContentProperty("Items")]
	public class LayoutGroup : BaseLayoutItem
	{
		public static readonly DependencyProperty OrientationProperty = DependencyProperty.Register("Orientation", typeof(System.Windows.Controls.Orientation), typeof(LayoutGroup), new UIPropertyMetadata(System.Windows.Controls.Orientation.Horizontal));

		/// <summary>
		/// Defaults to true. An empty group therefore reports true until its Items first changes;
		/// after that, an empty group reports false.
		/// </summary>
		private static readonly DependencyPropertyKey HasSingleItemPropertyKey = DependencyProperty.RegisterReadOnly("HasSingleItem", typeof(bool), typeof(LayoutGroup), new UIPropertyMetadata(true));

		public static DependencyProperty HasSingleItemProperty = LayoutGroup.HasSingleItemPropertyKey.DependencyProperty;

		/// <summary>
		/// When true, children's Parent is never set or cleared, and ItemsInternal is not created.
		/// </summary>
		private bool useItemsOnly;

		private EventHandler structureChangedEvent;

		public System.Windows.Controls.Orientation Orientation
		{
			get
			{
				return (System.Windows.Controls.Orientation)base.GetValue(LayoutGroup.OrientationProperty);
			}
			set
			{
				base.SetValue(LayoutGroup.OrientationProperty, value);
			}
		}

		public bool HasSingleItem
		{
			get
			{
				return (bool)base.GetValue(LayoutGroup.HasSingleItemProperty);
			}
			private set
			{
				base.SetValue(LayoutGroup.HasSingleItemPropertyKey, value);
			}
		}

		/// <summary>
		/// Items is created and subscribed before ItemsInternal exists. ItemsInternal stays null
		/// for useItemsOnly groups and for subclasses whose CanCreateItemsInternal returns false.
		/// </summary>
		internal LayoutGroup(bool useItemsOnly)
		{
			this.useItemsOnly = useItemsOnly;
			Items = CreateItems();
			Items.CollectionChanged += OnItemsCollectionChanged;
			if (!useItemsOnly && CanCreateItemsInternal())
			{
				ItemsInternal = CreateItemsInternal();
			}
		}

		public LayoutGroup() : this(false)
		{
		}

		protected virtual bool CanCreateItemsInternal()
		{
			return true;
		}

		protected virtual ObservableCollection<BaseLayoutItem> CreateItems()
		{
			return new ObservableCollection<BaseLayoutItem>();
		}

		protected virtual ObservableCollection<object> CreateItemsInternal()
		{
			return new ObservableCollection<object>();
		}

		/// <summary>
		/// Parents and splitters are updated first, so HasSingleItem and the StructureChanged
		/// handlers see the settled tree.
		/// </summary>
		private void OnItemsCollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
		{
			UpdateItemsParent(e);
			UpdateHasSingleItemProperty();
			RaiseStructureChanged();
		}

		protected void UpdateHasSingleItemProperty()
		{
			// Exactly one child, and that child is a tabbed group or a panel item (subclasses
			// included). For example, a single nested plain LayoutGroup gives false.
			HasSingleItem = (Items.Count == 1 && (Items[0] is TabbedGroup || Items[0] is LayoutPanelItem));
		}

		/// <summary>
		/// Removals are handled first, then additions. Every current item goes through OnItemAdded,
		/// and items that are already placed change nothing, so the new ones find their neighbours
		/// already laid out.
		/// </summary>
		protected void UpdateItemsParent(System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
		{
			if (e != null && e.OldItems != null)
			{
				BaseLayoutItem[] array = e.OldItems.Cast<BaseLayoutItem>().ToArray<BaseLayoutItem>();
				foreach (BaseLayoutItem item in array)
				{
					// Skips items that are still in Items, for example when the same item is both
					// removed and added by one change.
					if (!Items.Contains(item))
					{
						OnItemRemoved(item);
					}
				}
			}
			else if (e != null && e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Reset && ItemsInternal != null)
			{
				// A reset carries no old items, so the removed ones are taken from ItemsInternal.
				BaseLayoutItem[] removed = ItemsInternal.OfType<BaseLayoutItem>().Where(x => !Items.Contains(x)).ToArray<BaseLayoutItem>();
				foreach (BaseLayoutItem item in removed)
				{
					OnItemRemoved(item);
				}
			}
			// Items are visited in order, so when item j is placed, items 0 to j-1 already fill
			// ItemsInternal as item, splitter, item and so on, which GetIndexInItemsInternal
			// relies on.
			for (int j = 0; j < Items.Count; j++)
			{
				OnItemAdded(Items[j], j);
			}
		}

		/// <summary>
		/// In AddItemInItemsInternal, the branch that inserts after the first slot casts this
		/// result to Splitter, so an override must return one.
		/// </summary>
		protected virtual UIElement CreateSizerItem(BaseLayoutItem item)
		{
			return new DevExpress.Wpf.Docking.VisualElements.Splitter(item);
		}

		/// <summary>
		/// Setting Parent to this group returns early for children that already have it, so calling
		/// this for every child on each change is harmless.
		/// </summary>
		protected virtual void OnItemAdded(BaseLayoutItem item, int index)
		{
			if (!useItemsOnly)
			{
				item.Parent = this;
			}
			if (ItemsInternal == null)
			{
				return;
			}
			AddItemInItemsInternal(item, index);
		}

		protected virtual void OnItemRemoved(BaseLayoutItem item)
		{
			if (!useItemsOnly)
			{
				item.Parent = null;
			}
			if (ItemsInternal == null)
			{
				return;
			}
			RemoveItemFromItemsInternal(item);
		}

		/// <summary>
		/// Example: ItemsInternal holds A, S, B and C is added at Items index 2. The mapped index
		/// is 3, which equals Count, so C is appended. B is then just before it and is not a
		/// splitter, so a new splitter goes in at 3, giving A, S, B, S2, C.
		/// </summary>
		protected void AddItemInItemsInternal(BaseLayoutItem item, int index)
		{
			if (!ItemsInternal.Contains(item))
			{
				int indexInItemsInternal = GetIndexInItemsInternal(index);
				if (indexInItemsInternal >= ItemsInternal.Count)
				{
					ItemsInternal.Add(item);
				}
				else
				{
					ItemsInternal.Insert(indexInItemsInternal, item);
				}
				// The new item follows another item, so the splitter goes between them, and the
				// previous item's right splitter is set from the new item's left splitter.
				if (indexInItemsInternal - 1 >= 0 && !(ItemsInternal[indexInItemsInternal - 1] is DevExpress.Wpf.Docking.VisualElements.Splitter))
				{
					ItemsInternal.Insert(indexInItemsInternal, CreateSizerItem(item));
					DevExpress.Wpf.Docking.VisualElements.Splitter.SetRightSplitter((BaseLayoutItem)ItemsInternal[indexInItemsInternal - 1], DevExpress.Wpf.Docking.VisualElements.Splitter.GetLeftSplitter(item));
				}
				else if (indexInItemsInternal + 1 <= ItemsInternal.Count - 1 && !(ItemsInternal[indexInItemsInternal + 1] is DevExpress.Wpf.Docking.VisualElements.Splitter))
				{
					// The new item is first and an item follows it. Example: C inserted at 0 into
					// A, S, B gives C, S2, A, S, B. C gets S2 as its right splitter and no left
					// splitter, and A gets S2 as its left splitter.
					DevExpress.Wpf.Docking.VisualElements.Splitter splitter = (DevExpress.Wpf.Docking.VisualElements.Splitter)CreateSizerItem(item);
					DevExpress.Wpf.Docking.VisualElements.Splitter.SetLeftSplitter(item, null);
					DevExpress.Wpf.Docking.VisualElements.Splitter.SetRightSplitter(item, splitter);
					DevExpress.Wpf.Docking.VisualElements.Splitter.SetLeftSplitter((BaseLayoutItem)ItemsInternal[indexInItemsInternal + 1], splitter);
					ItemsInternal.Insert(indexInItemsInternal + 1, splitter);
				}
			}
		}

		/// <summary>
		/// The adjoining splitter goes with the item. For the first item that is its right
		/// splitter, for the last its left, and for a middle item its left. Example: removing B
		/// from A, S1, B, S2, C removes S1, gives A the right splitter S2, and leaves A, S2, C.
		/// </summary>
		protected void RemoveItemFromItemsInternal(BaseLayoutItem item)
		{
			int index = ItemsInternal.IndexOf(item);
			DevExpress.Wpf.Docking.VisualElements.Splitter leftSplitter = DevExpress.Wpf.Docking.VisualElements.Splitter.GetLeftSplitter(item);
			DevExpress.Wpf.Docking.VisualElements.Splitter rightSplitter = DevExpress.Wpf.Docking.VisualElements.Splitter.GetRightSplitter(item);
			if (leftSplitter != null || rightSplitter != null)
			{
				// The first and last checks compare against Count before anything is removed.
				if (index == 0)
				{
					ItemsInternal.Remove(rightSplitter);
					DevExpress.Wpf.Docking.VisualElements.Splitter.SetRightSplitter(item, null);
				}
				else if (index == ItemsInternal.Count - 1)
				{
					ItemsInternal.Remove(leftSplitter);
					DevExpress.Wpf.Docking.VisualElements.Splitter.SetLeftSplitter(item, null);
				}
				else
				{
					ItemsInternal.Remove(leftSplitter);
					DevExpress.Wpf.Docking.VisualElements.Splitter.SetLeftSplitter(item, null);
					DevExpress.Wpf.Docking.VisualElements.Splitter.SetRightSplitter(item, null);
					// Once the left splitter is gone, index - 2 holds the previous item.
					BaseLayoutItem item2 = (BaseLayoutItem)ItemsInternal[index - 2];
					DevExpress.Wpf.Docking.VisualElements.Splitter.SetRightSplitter(item2, rightSplitter);
				}
			}
			ItemsInternal.Remove(item);
		}

		/// <summary>
		/// Maps a position in Items to its slot in the interleaved list, where item k sits at 2k-1
		/// for k of 1 or more. Example: index 0 maps to 0, index 1 to 1, and index 3 to 5.
		/// </summary>
		protected int GetIndexInItemsInternal(int index)
		{
			if (index == 0)
			{
				return 0;
			}
			if (index == 1 && ItemsInternal.Count == 1)
			{
				return 1;
			}
			return index * 2 - 1;
		}

		/// <summary>
		/// The add and remove accessors swap in the combined delegate with CompareExchange and
		/// retry if another thread changed the field between the read and the swap.
		/// </summary>
		public event EventHandler StructureChanged
		{
			add
			{
				EventHandler eventHandler = this.structureChangedEvent;
				EventHandler eventHandler2;
				do
				{
					eventHandler2 = eventHandler;
					EventHandler value2 = (EventHandler)Delegate.Combine(eventHandler2, value);
					eventHandler = System.Threading.Interlocked.CompareExchange(ref this.structureChangedEvent, value2, eventHandler2);
				}
				while (eventHandler != eventHandler2);
			}
			remove
			{
				EventHandler eventHandler = this.structureChangedEvent;
				EventHandler eventHandler2;
				do
				{
					eventHandler2 = eventHandler;
					EventHandler value2 = (EventHandler)Delegate.Remove(eventHandler2, value);
					eventHandler = System.Threading.Interlocked.CompareExchange(ref this.structureChangedEvent, value2, eventHandler2);
				}
				while (eventHandler != eventHandler2);
			}
		}

		/// <summary>
		/// Climbs the Parent chain, so only the topmost group's StructureChanged handlers run. A
		/// handler on a nested group is not invoked while that group has a parent.
		/// </summary>
		protected void RaiseStructureChanged()
		{
			if (base.Parent != null)
			{
				base.Parent.RaiseStructureChanged();
				return;
			}
			RaiseStructureChangedCore();
		}

		protected void RaiseStructureChangedCore()
		{
			if (this.structureChangedEvent != null)
			{
				this.structureChangedEvent(this, EventArgs.Empty);
			}
		}

		protected override DevExpress.Wpf.Layout.Core.Sizing.LayoutItemType GetLayoutItemTypeCore()
		{
			return DevExpress.Wpf.Layout.Core.Sizing.LayoutItemType.Group;
		}

		public void Add(BaseLayoutItem li)
		{
			Items.Add(li);
		}

		public void AddRange(BaseLayoutItem[] items)
		{
			for (int i = 0; i < items.Length; i++)
			{
				Items.Add(items[i]);
			}
		}

		public bool Remove(BaseLayoutItem li)
		{
			return Items.Remove(li);
		}

		public void Insert(int index, BaseLayoutItem li)
		{
			Items.Insert(index, li);
		}

		/// <summary>
		/// Works from a copy so that Items is not changed while it is enumerated. Each item is
		/// removed separately, so every removal carries OldItems and updates parents and splitters.
		/// </summary>
		public void ClearItems()
		{
			List<BaseLayoutItem> list = new List<BaseLayoutItem>(Items);
			foreach (BaseLayoutItem current in list)
			{
				Items.Remove(current);
			}
		}

		public BaseLayoutItem this[int index]
		{
			get
			{
				return Items[index];
			}
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public ObservableCollection<BaseLayoutItem> Items
		{
			get;
			private set;
		}

		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public ObservableCollection<object> ItemsInternal
		{
			get;
			private set;
		}

		/// <summary>
		/// Visits this group first, then each child in Items order, depth first. The visitor is
		/// passed down as its Visit delegate.
		/// </summary>
		public override void Accept(IVisitor<BaseLayoutItem> visitor)
		{
			base.Accept(visitor);
			AcceptItems(visitor.Visit);
		}

		public override void Accept(VisitDelegate<BaseLayoutItem> visit)
		{
			base.Accept(visit);
			AcceptItems(visit);
		}

		private void AcceptItems(VisitDelegate<BaseLayoutItem> visit)
		{
			foreach (BaseLayoutItem current in Items)
			{
				current.Accept(visit);
			}
		}

		/// <summary>
		/// Returns a new array, so later changes to Items do not alter an array already handed out.
		/// </summary>
		protected override BaseLayoutItem[] GetNodesCore()
		{
			return Items.ToArray<BaseLayoutItem>();
		}
	}
}
