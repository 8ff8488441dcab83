/*
 * Defines the base node of a docking layout tree: an abstract WPF content element that stores
 * sizing, caption, margin and activity values as dependency properties and keeps a link to its
 * owning LayoutGroup. The Parent setter and LayoutGroup's collection handlers keep each other in
 * sync, so setting Parent or changing a group's Items updates both sides. Each subclass reports
 * its kind through GetLayoutItemTypeCore. Groups override GetNodesCore and Accept to expose and
 * walk their children. The last docking operation applied to an item is kept as a DockSituation
 * snapshot.
 */
using DevExpress.Wpf.Layout.Core;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using DevExpress.Wpf.Layout.Core.Sizing;
namespace DevExpress.Wpf.Docking
{
	public abstract class BaseLayoutItem : ContentElement, ISupportHierarchy<BaseLayoutItem>, ISupportVisitor<BaseLayoutItem>
	{
		/// <summary>
		/// Width and Height default to one star; LayoutItemsHelper.GetSize replaces any
		/// non-absolute length with 200.
		/// </summary>
		public static readonly DependencyProperty WidthProperty = DependencyProperty.Register("Width", typeof(GridLength), typeof(BaseLayoutItem), new UIPropertyMetadata(new GridLength(1.0, GridUnitType.Star)));

		public static readonly DependencyProperty HeightProperty = DependencyProperty.Register("Height", typeof(GridLength), typeof(BaseLayoutItem), new UIPropertyMetadata(new GridLength(1.0, GridUnitType.Star)));

		public static readonly DependencyProperty FloatSizeProperty = DependencyProperty.Register("FloatSize", typeof(Size), typeof(LayoutFloatGroup), new UIPropertyMetadata(Size.Empty));

		/// <summary>
		/// Defaults to 20 by 20, while MaxSize defaults to NaN in both dimensions.
		/// </summary>
		public static readonly DependencyProperty MinSizeProperty = DependencyProperty.Register("MinSize", typeof(Size), typeof(BaseLayoutItem), new UIPropertyMetadata(new Size(20.0, 20.0)));

		public static readonly DependencyProperty MaxSizeProperty = DependencyProperty.Register("MaxSize", typeof(Size), typeof(BaseLayoutItem), new UIPropertyMetadata(new Size(double.NaN, double.NaN)));

		public static readonly DependencyProperty CaptionProperty = DependencyProperty.Register("Caption", typeof(string), typeof(BaseLayoutItem), new UIPropertyMetadata(null));

		public static readonly DependencyProperty CaptionImageProperty = DependencyProperty.Register("CaptionImage", typeof(ImageSource), typeof(BaseLayoutItem), new UIPropertyMetadata(null));

		public static readonly DependencyProperty CaptionBackgroundProperty = DependencyProperty.Register("CaptionBackground", typeof(Brush), typeof(BaseLayoutItem), new UIPropertyMetadata(Brushes.Transparent));

		public static readonly DependencyProperty HeaderBarContainerControlNameProperty = DependencyProperty.Register("HeaderBarContainerControlName", typeof(string), typeof(BaseLayoutItem), new UIPropertyMetadata(null));

		public static readonly DependencyProperty MarginProperty = DependencyProperty.Register("Margin", typeof(Thickness), typeof(BaseLayoutItem), new UIPropertyMetadata(default(Thickness)));

		public static readonly DependencyProperty PaddingProperty = DependencyProperty.Register("Padding", typeof(Thickness), typeof(BaseLayoutItem), new UIPropertyMetadata(default(Thickness)));

		/// <summary>
		/// IsActive is read-only to outside code; SetActive is the only setter, and it writes
		/// through this key.
		/// </summary>
		private static readonly DependencyPropertyKey IsActivePropertyKey = DependencyProperty.RegisterReadOnly("IsActive", typeof(bool), typeof(BaseLayoutItem), new UIPropertyMetadata(false));

		public static DependencyProperty IsActiveProperty = BaseLayoutItem.IsActivePropertyKey.DependencyProperty;

		/// <summary>
		/// Shared zero-length array that leaf items return as their child list, so no array is
		/// allocated per call.
		/// </summary>
		protected static BaseLayoutItem[] EmptyNodes = new BaseLayoutItem[0];

		/// <summary>
		/// Holds the owning group; it is null for a root or for an item not yet placed in a group.
		/// </summary>
		private LayoutGroup parentCore;

		public GridLength Width
		{
			get
			{
				return (GridLength)base.GetValue(BaseLayoutItem.WidthProperty);
			}
			set
			{
				base.SetValue(BaseLayoutItem.WidthProperty, value);
			}
		}

		public GridLength Height
		{
			get
			{
				return (GridLength)base.GetValue(BaseLayoutItem.HeightProperty);
			}
			set
			{
				base.SetValue(BaseLayoutItem.HeightProperty, value);
			}
		}

		public Size FloatSize
		{
			get
			{
				return (Size)base.GetValue(BaseLayoutItem.FloatSizeProperty);
			}
			set
			{
				base.SetValue(BaseLayoutItem.FloatSizeProperty, value);
			}
		}

		public Size MinSize
		{
			get
			{
				return (Size)base.GetValue(BaseLayoutItem.MinSizeProperty);
			}
			set
			{
				base.SetValue(BaseLayoutItem.MinSizeProperty, value);
			}
		}

		public Size MaxSize
		{
			get
			{
				return (Size)base.GetValue(BaseLayoutItem.MaxSizeProperty);
			}
			set
			{
				base.SetValue(BaseLayoutItem.MaxSizeProperty, value);
			}
		}

		public string Caption
		{
			get
			{
				return (string)base.GetValue(BaseLayoutItem.CaptionProperty);
			}
			set
			{
				base.SetValue(BaseLayoutItem.CaptionProperty, value);
			}
		}

		public ImageSource CaptionImage
		{
			get
			{
				return (ImageSource)base.GetValue(BaseLayoutItem.CaptionImageProperty);
			}
			set
			{
				base.SetValue(BaseLayoutItem.CaptionImageProperty, value);
			}
		}

		public Brush CaptionBackground
		{
			get
			{
				return (Brush)base.GetValue(BaseLayoutItem.CaptionBackgroundProperty);
			}
			set
			{
				base.SetValue(BaseLayoutItem.CaptionBackgroundProperty, value);
			}
		}

		public string HeaderBarContainerControlName
		{
			get
			{
				return (string)base.GetValue(BaseLayoutItem.HeaderBarContainerControlNameProperty);
			}
			set
			{
				base.SetValue(BaseLayoutItem.HeaderBarContainerControlNameProperty, value);
			}
		}

		public Thickness Margin
		{
			get
			{
				return (Thickness)base.GetValue(BaseLayoutItem.MarginProperty);
			}
			set
			{
				base.SetValue(BaseLayoutItem.MarginProperty, value);
			}
		}

		public Thickness Padding
		{
			get
			{
				return (Thickness)base.GetValue(BaseLayoutItem.PaddingProperty);
			}
			set
			{
				base.SetValue(BaseLayoutItem.PaddingProperty, value);
			}
		}

		public bool IsActive
		{
			get
			{
				return (bool)base.GetValue(BaseLayoutItem.IsActiveProperty);
			}
			private set
			{
				base.SetValue(BaseLayoutItem.IsActivePropertyKey, value);
			}
		}

		public DevExpress.Wpf.Layout.Core.Sizing.LayoutItemType ItemType
		{
			get
			{
				return this.GetLayoutItemTypeCore();
			}
		}

		/// <summary>
		/// Moving an item between groups goes through here: it is taken out of the old group's
		/// Items and put into the new one's, so it is not left in both.
		/// </summary>
		public LayoutGroup Parent
		{
			get
			{
				return this.parentCore;
			}
			set
			{
				// Re-entry ends here. When the group's collection handler sets Parent back to the
				// group, the field already holds that value.
				if (this.parentCore == value)
				{
					return;
				}
				// The Contains check matters because this setter also runs from the old group's
				// removal handler, after the item has already left Items.
				if (this.parentCore != null && this.parentCore.Items.Contains(this))
				{
					this.parentCore.Items.Remove(this);
				}
				// The field is assigned before the Add below. The Add raises the group's
				// CollectionChanged, and its OnItemAdded sets Parent again; that call must find
				// the new value and return early.
				this.parentCore = value;
				if (this.parentCore != null && !this.parentCore.Items.Contains(this))
				{
					this.parentCore.Items.Add(this);
				}
			}
		}

		BaseLayoutItem ISupportHierarchy<BaseLayoutItem>.Parent
		{
			get
			{
				return this.parentCore;
			}
		}

		/// <summary>
		/// Leaf items report no children; LayoutGroup overrides GetNodesCore to return a copy of
		/// its Items.
		/// </summary>
		BaseLayoutItem[] ISupportHierarchy<BaseLayoutItem>.Nodes
		{
			get
			{
				return this.GetNodesCore();
			}
		}

		/// <summary>
		/// The only way code outside this class changes IsActive, because its setter is private.
		/// </summary>
		protected internal void SetActive(bool value)
		{
			this.IsActive = value;
		}

		protected virtual BaseLayoutItem[] GetNodesCore()
		{
			return BaseLayoutItem.EmptyNodes;
		}

		/// <summary>
		/// A leaf visits only itself; LayoutGroup overrides both Accept methods to go on into its
		/// children.
		/// </summary>
		public virtual void Accept(VisitDelegate<BaseLayoutItem> visit)
		{
			visit(this);
		}

		public virtual void Accept(IVisitor<BaseLayoutItem> visitor)
		{
			visitor.Visit(this);
		}

		/// <summary>
		/// Each concrete item returns a fixed LayoutItemType value, which ItemType exposes.
		/// </summary>
		protected abstract DevExpress.Wpf.Layout.Core.Sizing.LayoutItemType GetLayoutItemTypeCore();

		protected DockSituation DockSituation
		{
			get;
			set;
		}

		/// <summary>
		/// Records a new snapshot of the dock type, the target, and the target's root as it is now.
		/// A later change to the tree does not alter a stored snapshot.
		/// </summary>
		protected internal void UpdateDockSituation(BaseLayoutItem dockTarget, DockType type)
		{
			this.DockSituation = new DockSituation(type, dockTarget);
		}

		/// <summary>
		/// Returns null until UpdateDockSituation has been called at least once.
		/// </summary>
		protected internal DockSituation GetLastDockSituation()
		{
			return this.DockSituation;
		}
	}
}
