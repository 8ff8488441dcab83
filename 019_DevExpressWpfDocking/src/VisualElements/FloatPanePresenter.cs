/*
 * Shows a floating pane's content outside the main layout, in a separate window or in a popup
 * depending on the subclass. The first Content change builds the hierarchy: the subclass creates a
 * host that owns view containers, a decorator is placed in that host, and a content presenter
 * becomes the decorator's visual child but this element's logical child. FloatLocation, FloatSize
 * and IsOpened push bounds and visibility to the host through abstract hooks. The hooks are
 * skipped while IsAlive is false, that is, before a host exists. Loaded and content updates apply
 * the current opened state and bounds again.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using DevExpress.Wpf.Docking.Platform;
namespace DevExpress.Wpf.Docking.VisualElements {
	public abstract class FloatPanePresenter : FrameworkElement {
		/// <summary>
		/// Once its template is applied, this presenter hands the DockPaneContainer found on the
		/// owning presenter to the BaseLayoutItem shown as content. When a ContentTemplate is set,
		/// it then asks the view container owner to refresh its view container.
		/// </summary>
		protected class ManagedContentPresenter : ContentPresenter {
			FloatPanePresenter presenterCore;
			public ManagedContentPresenter(FloatPanePresenter presenter) {
				presenterCore = presenter;
			}
			public FloatPanePresenter Presenter { get { return presenterCore; } }
			public override void OnApplyTemplate() {
				base.OnApplyTemplate();
				var container = Presenter.GetValue(DockPaneContainer.DockPaneContainerProperty) as DockPaneContainer;
				(Presenter.Content as BaseLayoutItem).SetValue(DockPaneContainer.DockPaneContainerProperty, container);
				if(ContentTemplate != null)
				{
					Presenter.ViewContainerOwner.UpdateViewContainer();
				}
			}
		}
		/// <summary>
		/// Holds its child visually but reports no logical children, so the FloatPanePresenter can
		/// become the child's logical parent. A WPF element can have only one logical parent.
		/// </summary>
		protected class NonLogicalDecorator : Decorator {
			[DefaultValue(null)]
			public override System.Windows.UIElement Child {
				get { return base.Child; }
				set {
					// Returning on the same value avoids detaching the logical link of a child
					// that is already in place.
					if (base.Child == value)
						return;
					base.Child = value;
					// The base setter adds the new child as a logical child of the decorator;
					// removing it here frees the child for the AddLogicalChild call in
					// CreateHierarchy.
					RemoveLogicalChild(value);
				}
			}
			protected override IEnumerator LogicalChildren {
				get {
					return EmptyEnumerator.Instance;
				}
			}
		}
		/// <summary>
		/// A shared enumerator over nothing: MoveNext is always false. Current throws because no
		/// element is ever available. The single instance is created on first access to Instance.
		/// </summary>
		internal class EmptyEnumerator : IEnumerator {
			static IEnumerator instanceCore;
			private EmptyEnumerator() {}
			public bool MoveNext() { return false; }
			public void Reset() {}
			public object Current { get { throw new InvalidOperationException(); } }
			static public IEnumerator Instance {
				get {
					if(instanceCore == null)
						instanceCore = new EmptyEnumerator();
					return instanceCore;
				}
			}
		}
		private IViewContainerOwner viewContainerOwner;
		ManagedContentPresenter presenterCore;
		/// <summary>
		/// Subclasses report whether their window or popup exists. The property-change callbacks
		/// return early until it does, because bounds or opened state can change before the first
		/// content change builds the host.
		/// </summary>
		protected abstract bool IsAlive { get; }
		protected internal IViewContainerOwner ViewContainerOwner { get { return viewContainerOwner; } }
		protected abstract IViewContainerOwner CreateViewContainerOwner(DockPaneContainer container);
		protected ManagedContentPresenter CreateContentPresenter() {
			return new ManagedContentPresenter(this);
		}
		protected ManagedContentPresenter Presenter { get { return presenterCore; } }
		/// <summary>
		/// The presenter is null until the first content change, so Element is null before then.
		/// </summary>
		public UIElement Element { get { return Presenter; } }
		NonLogicalDecorator decoratorCore;
		protected NonLogicalDecorator Decorator { get { return decoratorCore; } }
		protected NonLogicalDecorator CreateDecorator() {
			return new NonLogicalDecorator();
		}
		protected DockPaneContainer Container { get; private set; }
		public Point FloatLocation {
			get { return (Point)GetValue(FloatLocationProperty); }
			set { SetValue(FloatLocationProperty, value); }
		}
		/// <summary>
		/// Changing either FloatLocation or FloatSize rebuilds one Rect from both. For example,
		/// location (100,50) and size (300,200) give left 100, top 50, width 300, height 200.
		/// </summary>
		public static readonly DependencyProperty FloatLocationProperty =
			DependencyProperty.Register("FloatLocation", typeof(Point), typeof(FloatPanePresenter), new FrameworkPropertyMetadata(new PropertyChangedCallback(OnFloatingBoundsChanged)));
		public Size FloatSize {
			get { return (Size)GetValue(FloatSizeProperty); }
			set { SetValue(FloatSizeProperty, value); }
		}
		public static readonly DependencyProperty FloatSizeProperty =
			DependencyProperty.Register("FloatSize", typeof(Size), typeof(FloatPanePresenter), new FrameworkPropertyMetadata(new PropertyChangedCallback(OnFloatingBoundsChanged)));
		public bool IsOpened {
			get { return (bool)GetValue(IsOpenedProperty); }
			set { SetValue(IsOpenedProperty, value); }
		}
		/// <summary>
		/// The default of true means the host is shown as soon as content arrives in a loaded
		/// container, or when this element loads.
		/// </summary>
		public static readonly DependencyProperty IsOpenedProperty =
			DependencyProperty.Register("IsOpened", typeof(bool), typeof(FloatPanePresenter), new FrameworkPropertyMetadata(true, new PropertyChangedCallback(OnIsOpenedChanged)));
		public object Content { get { return GetValue(ContentProperty); } set { SetValue(ContentProperty, value); } }
		public static readonly DependencyProperty ContentProperty = DependencyProperty.Register("Content", typeof(object), typeof(FloatPanePresenter),
			new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsMeasure, OnContentChanged));
		public DataTemplate ContentTemplate { get { return (DataTemplate)GetValue(ContentTemplateProperty); } set { SetValue(ContentTemplateProperty, value); } }
		public static readonly DependencyProperty ContentTemplateProperty = DependencyProperty.Register("ContentTemplate", typeof(DataTemplate), typeof(FloatPanePresenter),
			new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsMeasure, OnContentTemplateChanged));
		/// <summary>
		/// The order matters. The owner is created first because the subclasses'
		/// AddDecoratorToViewContainerOwner uses the window or popup field that
		/// CreateViewContainerOwner sets. The decorator gets its child before AddLogicalChild,
		/// since its Child setter drops its own logical link to the presenter.
		/// </summary>
		protected void CreateHierarchy(DockPaneContainer container) {
			viewContainerOwner = CreateViewContainerOwner(container);
			decoratorCore = CreateDecorator();
			presenterCore = CreateContentPresenter();
			AddDecoratorToViewContainerOwner(Decorator);
			Decorator.Child = Presenter;
			AddLogicalChild(Presenter);
		}
		static void OnContentChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
			((FloatPanePresenter)d).UpdateContent(e.NewValue);
		}
		static void OnContentTemplateChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
			((FloatPanePresenter)d).UpdateContentTemplate(e.NewValue as DataTemplate);
		}
		static void OnFloatingBoundsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
			if (!((FloatPanePresenter)d).IsAlive)
				return;
			Point location = ((FloatPanePresenter)d).FloatLocation;
			Size size = ((FloatPanePresenter)d).FloatSize;
			((FloatPanePresenter)d).UpdateFloatingBounds(new Rect(location, size));
		}
		static void OnIsOpenedChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
			if(!((FloatPanePresenter)d).IsAlive)
				return;
			((FloatPanePresenter)d).UpdateOpenedState(((FloatPanePresenter)d).IsOpened);
		}
		public FloatPanePresenter() {
			Loaded += new RoutedEventHandler(OnLoaded);
			Unloaded += new RoutedEventHandler(OnUnloaded);
		}
		/// <summary>
		/// Moves this presenter to the front of the visual order within the given container.
		/// </summary>
		public virtual void Activate(DockPaneContainer container) {
			DevExpress.Wpf.Docking.Platform.VisualOrderHelper.BringToFront(this, container);
		}
		/// <summary>
		/// Hides the host without changing IsOpened. A later Loaded event or content update
		/// therefore opens it again when IsOpened is true.
		/// </summary>
		public virtual void Deactivate() {
			UpdateOpenedState(false);
		}
		protected abstract void UpdateFloatingBounds(Rect bounds);
		/// <summary>
		/// The hierarchy and its host objects are built on the first content change and reused after.
		/// </summary>
		protected void UpdateContent(object content) {
			// The container is read again on every content change. It must be set, because
			// IsLoaded is read from it below.
			Container = (DockPaneContainer)GetValue(DockPaneContainer.DockPaneContainerProperty);
			if(Presenter == null)
				CreateHierarchy(Container);
			// The template is assigned before the content, so the presenter applies the current
			// template to the new content.
			Presenter.ContentTemplate = ContentTemplate;
			Presenter.Content = content;
			// When the container is not yet loaded, opened state and bounds are left to this
			// element's Loaded handler.
			if(Container.IsLoaded) {
				UpdateOpenedState(IsOpened);
				CheckBoundsInContainer();
			}
			OnUpdateContentCore(content, Container);
		}
		protected abstract void OnUpdateContentCore(object content, DockPaneContainer container);
		/// <summary>
		/// Template changes before the hierarchy exists are ignored; UpdateContent copies the
		/// current ContentTemplate when it builds the hierarchy.
		/// </summary>
		protected void UpdateContentTemplate(DataTemplate template) {
			if(Presenter == null)
				return;
			Presenter.ContentTemplate = template;
		}
		protected abstract void UpdateOpenedState(bool isOpened);
		protected abstract void AddDecoratorToViewContainerOwner(NonLogicalDecorator decorator);
		protected virtual void OnLoaded(object sender, RoutedEventArgs e) {
			UpdateOpenedState(IsOpened);
			CheckBoundsInContainer();
		}
		protected virtual void OnUnloaded(object sender, RoutedEventArgs e) {
		}
		/// <summary>
		/// Pushes the current FloatLocation and FloatSize to the host, for example after loading or
		/// a content change.
		/// </summary>
		public void CheckBoundsInContainer() {
			UpdateFloatingBounds(new Rect(FloatLocation, FloatSize));
		}
	}
	/// <summary>
	/// Hosts the floating content in a FloatingPaneWindow; IsAlive becomes true once the window is
	/// created in CreateViewContainerOwner.
	/// </summary>
	public class FloatingWindowPresenter : FloatPanePresenter {
		FloatingPaneWindow windowCore;
		protected override IViewContainerOwner CreateViewContainerOwner(DockPaneContainer container) {
			windowCore = CreateWindow();
			return windowCore;
		}
		protected virtual FloatingPaneWindow CreateWindow() {
			return new FloatingPaneWindow();
		}
		protected FloatingPaneWindow Window { get { return windowCore; } }
		protected override bool IsAlive {
			get { return windowCore != null; }
		}
		/// <summary>
		/// The window receives the container together with the bounds.
		/// </summary>
		protected override void UpdateFloatingBounds(Rect bounds) {
			Window.SetFloatingBounds(Container, bounds);
		}
		protected override void UpdateOpenedState(bool isOpened) {
			if(isOpened)
				Window.Show();
			else
				Window.Hide();
		}
		protected override void AddDecoratorToViewContainerOwner(NonLogicalDecorator decorator) {
			Window.Content = decorator;
		}
		protected override void OnUpdateContentCore(object content, DockPaneContainer container) {
			Window.CreateViewContainer(container, content as BaseLayoutItem);
		}
		/// <summary>
		/// After bringing this presenter to the front, the window is activated only if it is not
		/// already active.
		/// </summary>
		public override void Activate(DockPaneContainer container) {
			base.Activate(container);
			if(!Window.IsActive)
				Window.Activate();
		}
	}
	/// <summary>
	/// Hosts the floating content in a FloatingPanePopup. The popup is opened as soon as it is
	/// created, before content or bounds are applied.
	/// </summary>
	public class FloatingPopupPresenter : FloatPanePresenter {
		FloatingPanePopup popupCore;
		protected override IViewContainerOwner CreateViewContainerOwner(DockPaneContainer container) {
			popupCore = CreatePopup();
			Popup.IsOpen = true;
			return popupCore;
		}
		protected internal FloatingPanePopup Popup { get { return popupCore; } }
		protected override bool IsAlive {
			get { return popupCore != null; }
		}
		protected virtual FloatingPanePopup CreatePopup() {
			return new FloatingPanePopup();
		}
		/// <summary>
		/// The bounds map directly onto the popup: the location (100,50) with size (300,200) gives
		/// HorizontalOffset 100, VerticalOffset 50, Width 300, Height 200.
		/// </summary>
		protected override void UpdateFloatingBounds(Rect bounds) {
			Popup.HorizontalOffset = bounds.Left;
			Popup.VerticalOffset = bounds.Top;
			Popup.Width = bounds.Width;
			Popup.Height = bounds.Height;
		}
		protected override void UpdateOpenedState(bool isOpened) {
			Popup.IsOpen = isOpened;
		}
		protected override void AddDecoratorToViewContainerOwner(NonLogicalDecorator decorator) {
			Popup.Child = decorator;
		}
		protected override void OnUpdateContentCore(object content, DockPaneContainer container) {
			Popup.CreateViewContainer(container, content as BaseLayoutItem);
		}
	}
}
