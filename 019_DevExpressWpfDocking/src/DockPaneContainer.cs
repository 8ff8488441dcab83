namespace DevExpress.Wpf.Docking {
	using System;
	using System.Collections.ObjectModel;
	using System.Linq;
	using System.Collections.Specialized;
	using System.Windows;
	using System.Windows.Controls;
	using System.Windows.Data;
	using System.Windows.Documents;
	using System.Windows.Markup;
	using DevExpress.Wpf.Core.Native;
	using DevExpress.Wpf.Docking.Platform;
	using DevExpress.Wpf.Docking.ThemeKeys;
	using DevExpress.Wpf.Docking.VisualElements;
	using DevExpress.Wpf.Layout.Core;
	using DevExpress.Wpf.Layout.Core.Platform;
	/// <summary>
	/// The docking control: shows LayoutRoot (its XAML content) and a floating pane for each of
	/// FloatGroups, and owns the dock controller and the platform adapter that routes the mouse
	/// to the layout core. Every element under it gets the container through the inherited
	/// DockPaneContainer property; each element that presents an item holds it in LayoutItem.
	/// </summary>
	[ContentProperty("LayoutRoot")]
	[TemplatePart(Name = "PART_FloatPanes", Type = typeof(Panel))]
	public class DockPaneContainer : Control, IDisposable {
		public static readonly DependencyProperty DockPaneContainerProperty = DependencyProperty.RegisterAttached("DockPaneContainer", typeof(DockPaneContainer), typeof(DockPaneContainer),
			new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.Inherits));
		public static readonly DependencyProperty LayoutItemProperty = DependencyProperty.RegisterAttached("LayoutItem", typeof(BaseLayoutItem), typeof(DockPaneContainer),
			new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.Inherits));
		public static readonly DependencyProperty LayoutRootProperty = DependencyProperty.Register("LayoutRoot", typeof(LayoutGroup), typeof(DockPaneContainer),
			new FrameworkPropertyMetadata(null, (d, e) => ((DockPaneContainer)d).OnLayoutRootChanged((LayoutGroup)e.OldValue, (LayoutGroup)e.NewValue)));
		public static readonly DependencyProperty FloatingModeProperty = DependencyProperty.Register("FloatingMode", typeof(FloatingMode), typeof(DockPaneContainer),
			new FrameworkPropertyMetadata(FloatingMode.Adorner));
		static DockPaneContainer() {
			DefaultStyleKeyProperty.OverrideMetadata(typeof(DockPaneContainer), new FrameworkPropertyMetadata(typeof(DockPaneContainer)));
		}
		public static DockPaneContainer GetDockPaneContainer(DependencyObject obj) {
			return (DockPaneContainer)obj.GetValue(DockPaneContainerProperty);
		}
		public static void SetDockPaneContainer(DependencyObject obj, DockPaneContainer value) {
			obj.SetValue(DockPaneContainerProperty, value);
		}
		public static BaseLayoutItem GetLayoutItem(DependencyObject obj) {
			return (BaseLayoutItem)obj.GetValue(LayoutItemProperty);
		}
		public static void SetLayoutItem(DependencyObject obj, BaseLayoutItem value) {
			obj.SetValue(LayoutItemProperty, value);
		}

		IDockController dockControllerCore;
		WPFPlatformAdapter dragAdapterCore;
		DragAdorner dragAdornerCore;
		IView<DockPane> mainViewCore;
		Panel floatPanesCore;
		Window ownerWindowCore;
		bool isDisposingCore;
		readonly ObservableCollection<LayoutFloatGroup> floatGroupsCore;

		public DockPaneContainer() {
			SetValue(DockPaneContainerProperty, this);
			floatGroupsCore = new ObservableCollection<LayoutFloatGroup>();
			FloatGroups.CollectionChanged += OnFloatGroupsChanged;
			dockControllerCore = new DockController(this);
			dragAdapterCore = new WPFPlatformAdapter(this);
			Loaded += OnLoaded;
		}
		void IDisposable.Dispose() {
			if(isDisposingCore) return;
			isDisposingCore = true;
			Loaded -= OnLoaded;
			if(ownerWindowCore != null) {
				ownerWindowCore.Deactivated -= OnOwnerWindowDeactivated;
				ownerWindowCore.Activated -= OnOwnerWindowActivated;
				WindowActivationInterceptor.UnRegister(ownerWindowCore);
				ownerWindowCore = null;
			}
			ResetMainView();
			Ref.Dispose(ref dragAdapterCore);
			Ref.Dispose(ref dockControllerCore);
			if(dragAdornerCore != null) ((IDisposable)dragAdornerCore).Dispose();
			GC.SuppressFinalize(this);
		}
		public LayoutGroup LayoutRoot {
			get { return (LayoutGroup)GetValue(LayoutRootProperty); }
			set { SetValue(LayoutRootProperty, value); }
		}
		public FloatingMode FloatingMode {
			get { return (FloatingMode)GetValue(FloatingModeProperty); }
			set { SetValue(FloatingModeProperty, value); }
		}
		public ObservableCollection<LayoutFloatGroup> FloatGroups { get { return floatGroupsCore; } }
		public IDockController DockController { get { return dockControllerCore; } }
		public IPlatformAdapter<DockPane> DragAdapter { get { return dragAdapterCore; } }
		/// <summary>
		/// Hosts the floating panes of the adorner mode; made on first use.
		/// </summary>
		public DragAdorner DragAdorner {
			get {
				if(dragAdornerCore == null) {
					dragAdornerCore = new DragAdorner(this);
					dragAdornerCore.Activate();
				}
				return dragAdornerCore;
			}
		}
		public override void OnApplyTemplate() {
			base.OnApplyTemplate();
			Panel panel = GetTemplateChild("PART_FloatPanes") as Panel;
			if(panel == floatPanesCore) return;
			if(floatPanesCore != null) floatPanesCore.Children.Clear();
			floatPanesCore = panel;
			foreach(LayoutFloatGroup group in FloatGroups) AddFloatPane(group);
		}
		void OnLoaded(object sender, RoutedEventArgs e) {
			if(LayoutRoot != null) GetView(LayoutRoot);
			Window window = Window.GetWindow(this);
			if(window != null && window != ownerWindowCore) {
				ownerWindowCore = window;
				WindowActivationInterceptor.Register(window);
				window.Deactivated += OnOwnerWindowDeactivated;
				window.Activated += OnOwnerWindowActivated;
			}
		}
		/// <summary>
		/// Floating windows are topmost: when another application's window becomes active they
		/// are closed, and opened again when this window is activated.
		/// </summary>
		void OnOwnerWindowDeactivated(object sender, EventArgs e) {
			if(FloatingMode != FloatingMode.Window || WindowHelper.CheckToBeActivatedWindowIsOwn()) return;
			foreach(LayoutFloatGroup group in FloatGroups) {
				if(!group.IsOpened) continue;
				group.ShouldRestoreOnActivate = true;
				group.IsOpened = false;
			}
		}
		void OnOwnerWindowActivated(object sender, EventArgs e) {
			foreach(LayoutFloatGroup group in FloatGroups) {
				if(!group.ShouldRestoreOnActivate) continue;
				group.ShouldRestoreOnActivate = false;
				group.IsOpened = true;
			}
		}
		void OnLayoutRootChanged(LayoutGroup oldRoot, LayoutGroup newRoot) {
			if(oldRoot != null) {
				oldRoot.StructureChanged -= OnStructureChanged;
				RemoveLogicalChild(oldRoot);
			}
			ResetMainView();
			if(newRoot != null) {
				AddLogicalChild(newRoot);
				newRoot.StructureChanged += OnStructureChanged;
				if(IsLoaded) GetView(newRoot);
			}
		}
		void ResetMainView() {
			if(mainViewCore == null) return;
			IView<DockPane> view = mainViewCore;
			mainViewCore = null;
			view.Dispose();
		}
		/// <summary>
		/// A change anywhere in the layout drops the layout trees of all views; each rebuilds its
		/// tree from the items when next asked.
		/// </summary>
		void OnStructureChanged(object sender, EventArgs e) {
			if(DragAdapter == null) return;
			foreach(IView<DockPane> view in DragAdapter.Views.ToArray())
				view.InvalidateLayout();
		}
		void OnFloatGroupsChanged(object sender, NotifyCollectionChangedEventArgs e) {
			if(e.OldItems != null) {
				foreach(LayoutFloatGroup group in e.OldItems) {
					group.StructureChanged -= OnStructureChanged;
					RemoveFloatPane(group);
				}
			}
			if(e.NewItems != null) {
				foreach(LayoutFloatGroup group in e.NewItems) {
					if(MathHelper.IsEmpty(group.FloatSize)) group.FloatSize = group.GetSize();
					group.StructureChanged += OnStructureChanged;
					AddFloatPane(group);
				}
			}
			OnStructureChanged(this, EventArgs.Empty);
		}
		void AddFloatPane(LayoutFloatGroup group) {
			if(floatPanesCore == null || FindPresenter(group) != null) return;
			FloatPanePresenter presenter = CreateFloatPanePresenter();
			presenter.SetValue(DockPaneContainerProperty, this);
			presenter.SetValue(LayoutItemProperty, group);
			presenter.SetBinding(FloatPanePresenter.FloatLocationProperty, new Binding("FloatLocation") { Source = group });
			presenter.SetBinding(FloatPanePresenter.FloatSizeProperty, new Binding("FloatSize") { Source = group });
			presenter.SetBinding(FloatPanePresenter.IsOpenedProperty, new Binding("IsOpened") { Source = group });
			floatPanesCore.Children.Add(presenter);
			presenter.Content = group;
			presenter.SetResourceReference(FloatPanePresenter.ContentTemplateProperty, new DockElementsThemeKeyExtension() { ResourceKey = DockElements.FloatPaneTemplate });
		}
		protected virtual FloatPanePresenter CreateFloatPanePresenter() {
			if(FloatingMode == FloatingMode.Adorner) return new FloatingAdornerPresenter();
			if(WindowHelper.IsXBAP) return new FloatingPopupPresenter();
			return new FloatingWindowPresenter();
		}
		void RemoveFloatPane(LayoutFloatGroup group) {
			FloatPanePresenter presenter = FindPresenter(group);
			if(presenter == null) return;
			presenter.Deactivate();
			IViewContainerOwner owner = presenter.ViewContainerOwner;
			if(owner != null) {
				owner.Dispose();
				if(owner is Window) ((Window)owner).Close();
				if(owner is FloatingPaneAdornerElement) DragAdorner.Unregister((UIElement)owner);
			}
			floatPanesCore.Children.Remove(presenter);
		}
		FloatPanePresenter FindPresenter(LayoutFloatGroup group) {
			if(floatPanesCore == null) return null;
			foreach(UIElement child in floatPanesCore.Children) {
				if(child.GetValue(LayoutItemProperty) == group) return child as FloatPanePresenter;
			}
			return null;
		}
		/// <summary>
		/// The view of a layout root: the main view (this control) for LayoutRoot, the floating
		/// view of the pane showing a float group. A floating pane just made is laid out first, so
		/// its view exists when this returns.
		/// </summary>
		public IView<DockPane> GetView(LayoutGroup root) {
			if(root == null) return null;
			if(root == LayoutRoot) {
				if(mainViewCore == null && DragAdapter != null) {
					mainViewCore = new WPFView<DockPane>(root, this);
					DragAdapter.Views.Add(mainViewCore);
				}
				return mainViewCore;
			}
			FloatPanePresenter presenter = FindPresenter(root as LayoutFloatGroup);
			if(presenter == null || presenter.ViewContainerOwner == null) return null;
			if(presenter.ViewContainerOwner.ViewContainer == null || presenter.ViewContainerOwner.ViewContainer.View == null) {
				presenter.UpdateLayout();
				if(presenter.ViewContainerOwner.ViewContainer != null)
					presenter.ViewContainerOwner.UpdateViewContainer();
			}
			return presenter.ViewContainerOwner.ViewContainer != null ? presenter.ViewContainerOwner.ViewContainer.View : null;
		}
		public bool IsViewCreated(LayoutGroup root) {
			if(root == null) return false;
			if(root == LayoutRoot) return mainViewCore != null;
			FloatPanePresenter presenter = FindPresenter(root as LayoutFloatGroup);
			return presenter != null && presenter.ViewContainerOwner != null && presenter.ViewContainerOwner.ViewContainer != null &&
				presenter.ViewContainerOwner.ViewContainer.View != null;
		}
		/// <summary>
		/// The element that presents the item: the floating pane for a float group, else the
		/// element below the item's view that holds the item as its own LayoutItem (a DockPane, a
		/// tab header, a TabbedPane or a LayoutItemsControl).
		/// </summary>
		public UIElement GetUIElement(BaseLayoutItem item) {
			if(item == null) return null;
			LayoutFloatGroup floatGroup = item.GetRoot() as LayoutFloatGroup;
			FrameworkElement searchRoot = this;
			if(floatGroup != null) {
				FloatPanePresenter presenter = FindPresenter(floatGroup);
				if(item == floatGroup || presenter == null) return presenter;
				searchRoot = presenter.Element as FrameworkElement;
			}
			return LayoutHelper.FindElement(searchRoot, e => !(e is MultiTemplateControl) && !(e is FloatPanePresenter) && e.ReadLocalValue(LayoutItemProperty) == item);
		}
		/// <summary>
		/// The element of the view the item is in: this control for the main layout, the floating
		/// pane for an item of a float group.
		/// </summary>
		public UIElement GetViewUIElement(BaseLayoutItem item) {
			LayoutFloatGroup floatGroup = item != null ? item.GetRoot() as LayoutFloatGroup : null;
			if(floatGroup != null) return FindPresenter(floatGroup);
			return this;
		}
	}
}
