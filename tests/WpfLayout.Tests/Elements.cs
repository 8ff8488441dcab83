/*
 * Implements the host side of the generic layout core for a Pane key type. Pane is a plain tree
 * node. Panel and PanelInfo give a leaf element with a fixed header, borders and close button.
 * Group wraps a group element, and Factory maps each Pane to a Group or Panel. Adapter records
 * which panels are activated and creates floating views. View answers every capability question
 * with a constant, converts points using an Origin offset, and logs each floating callback so
 * tests can assert on the sequence. Test parallelization is turned off for the assembly because
 * View shares a static z-order counter.
 */
using System.Collections.Generic;
using System.Windows;
using DevExpress.Wpf.Layout.Core;
using DevExpress.Wpf.Layout.Core.Dragging;
using DevExpress.Wpf.Layout.Core.Platform;
using DevExpress.Wpf.Layout.Core.Sizing;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]
namespace WpfLayout.Tests {
	// The platform side of 021 as a host gives it: panes, element kinds, an adapter and views.
	public class Pane : ISupportHierarchy<Pane> {
		public Pane Parent { get; set; }
		public List<Pane> Children = new List<Pane>();
		public bool IsGroup;
		public string Name;
		/// <summary>
		/// Returns the parent so calls chain, as in new Pane { … }.Add(a).Add(b).
		/// </summary>
		public Pane Add(Pane child) { child.Parent = this; Children.Add(child); return this; }
		/// <summary>
		/// Returns a copy, so callers cannot change Children through it.
		/// </summary>
		public Pane[] Nodes { get { return Children.ToArray(); } }
		public void Accept(IVisitor<Pane> visitor) { Accept(visitor.Visit); }
		/// <summary>
		/// Pre-order: a pane is visited before its children, depth first.
		/// </summary>
		public void Accept(VisitDelegate<Pane> visit) { visit(this); foreach(Pane c in Children) c.Accept(visit); }
	}
	public class Panel : BasePanelElement<Pane> {
		public Panel(Pane pane = null) : base(pane) { }
		protected override BaseElementInfo<Pane> CreateViewInfo() { return new PanelInfo(this); }
	}
	// Header 20 high, 3-pixel borders, a 16-pixel close button at the header's right.
	public class PanelInfo : BaseElementInfo<Pane> {
		public PanelInfo(Panel owner) : base(owner) { }
		Rect closeButton;
		protected override Rect CalcHeaderRectCore(Rect b) { return new Rect(b.Left, b.Top, b.Width, 20); }
		/// <summary>
		/// The content starts below the 20-high header, and its height is clamped at 0. For
		/// example, a panel 15 high gets content height 0.
		/// </summary>
		protected override Rect CalcContentRectCore(Rect b) { return new Rect(b.Left, b.Top + 20, b.Width, System.Math.Max(0, b.Height - 20)); }
		protected override int GetBordersCount() { return 4; }
		protected override Rect[] CalcBordersCore(Rect b) {
			// The close button is set as a side effect of the border calculation, so hit testing
			// finds it only after borders have been computed. For b at x 100..200, it spans x
			// 181..197 and y 2..18.
			closeButton = new Rect(b.Right - 19, b.Top + 2, 16, 16);
			// The borders are ordered left, right, top, bottom, and each is 3 wide. For b, the
			// left border is x 100..103.
			return new[] { new Rect(b.Left, b.Top, 3, b.Height), new Rect(b.Right - 3, b.Top, 3, b.Height),
				new Rect(b.Left, b.Top, b.Width, 3), new Rect(b.Left, b.Bottom - 3, b.Width, 3) };
		}
		protected override void CalcHitInfoCore(BaseSizeableElementHitInfo<Pane> hi, Point pt) {
			base.CalcHitInfoCore(hi, pt);
			// The close button is checked after the base hit test fills in hi.
			hi.CheckAndSetHitTest(closeButton, pt, BaseSizeableElementHitTest.CloseButton);
		}
	}
	public class Group : BaseGroupElement<Pane> {
		public Group(LayoutType type) : base(type) { }
		public Group Add(params ILayoutWrapper<Pane>[] items) { Items.AddRange(items); return this; }
	}
	public class Adapter : BasePlatformAdapter<Pane> {
		public List<string> Activated = new List<string>();
		protected override IViewElementFactory<Pane> CreateViewElementFactory() { return new Factory(this); }
		// Floating takes the item out of its tree into a new floating view.
		protected override IView<Pane> CreateFloatingViewCore(ILayoutWrapper<Pane> item) {
			// Removing the item from its root is what makes the docked layout lose the pane. The
			// new view is floating and has the item as its root.
			LayoutHierarchyHelper.RemoveChild(LayoutHierarchyHelper.GetRoot(item), item);
			return new View(true, item, null);
		}
		public override void Activate(ILayoutWrapper<Pane> element) {
			var panel = element as Panel;
			// Only panels are recorded, by pane name. Groups are ignored.
			if(panel != null) Activated.Add(panel.Panel.Name);
		}
	}
	public class Factory : BaseViewElementFactory<Pane> {
		public Factory(IPlatformAdapter<Pane> adapter) : base(adapter) { }
		protected override ILayoutWrapper<Pane> CreateElementCore<Key>(Key key) {
			var pane = key as Pane;
			// Every group key becomes a Column group, and every other key becomes a Panel that
			// carries its Pane.
			return pane.IsGroup ? (ILayoutWrapper<Pane>)new Group(LayoutType.Column) : new Panel(pane);
		}
	}
	public class View : BaseView<Pane> {
		/// <summary>
		/// This counter is shared by all View instances. BringToFront gives each call a higher
		/// Order, which CalculateVisualOrderCore reports.
		/// </summary>
		static int order;
		public Vector Origin;
		public int Order;
		public List<string> Log = new List<string>();
		public View(bool floating, ILayoutWrapper<Pane> root, object key) : base(floating, root, key) { }
		protected override bool IsActiveAndCanProcessEventCore() { return true; }
		protected override bool CanProcessResizingCore { get { return true; } }
		protected override bool CanProcessDraggingCore { get { return true; } }
		/// <summary>
		/// Only floating views can be resized.
		/// </summary>
		protected override bool CanResizeCore(Point p) { return IsFloating; }
		protected override bool CanDragCore(Point p) { return true; }
		protected override bool CanDropCore(Point p) { return true; }
		protected override bool CanFloatDragItemCore(ILayoutWrapper<Pane> item) { return true; }
		protected override bool CanDropFloatingItemCore(Point p, ILayoutWrapper<Pane> item) { return true; }
		protected override int CalculateVisualOrderCore() { return Order; }
		protected override ILayoutWrapper<Pane> PerformLayoutRootRequestCore() {
			// The layout is rebuilt from the view's Key with a fresh element map on each request.
			return Adapter.ViewElementFactory.CreateHierarchy((Pane)Key, new Dictionary<Pane, ILayoutWrapper<Pane>>());
		}
		/// <summary>
		/// Screen = view + Origin. For example, with Origin (300,0), view point (20,10) is screen
		/// (320,10).
		/// </summary>
		protected override Point ViewToScreenCore(Point p) { return p + Origin; }
		protected override Point ScreenToViewCore(Point p) { return p - Origin; }
		/// <summary>
		/// Releasing capture while the view is disposing throws ObjectDisposedException.
		/// </summary>
		protected override void ReleaseCaptureCore() { if(IsDisposing) throw new System.ObjectDisposedException("view"); }
		/// <summary>
		/// When set, this view disposes the given view as soon as a floating item is dropped on it.
		/// </summary>
		public View DisposeOnDrop;
		protected override void SetCaptureCore() { }
		protected override void BringToFrontCore() { Order = ++order; }
		/// <summary>
		/// Origin becomes the float rectangle's location and the root is resized to its size. The
		/// log then reads, for example, "float 0,0,200,200".
		/// </summary>
		public override void DoFloat(Rect r) { Origin = (Vector)r.Location; LayoutRoot.Resize(r.Size); Log.Add("float " + r); }
		public override void FloatingDoDragging(Point p) { Log.Add("move " + p); }
		/// <summary>
		/// Ending a drag moves Origin to the given screen point. Escape passes the start position
		/// here, so the view is restored.
		/// </summary>
		public override void FloatingDoEndDrag(Point p) { Origin = (Vector)p; Log.Add("moved " + p); }
		public override void FloatingDoResizing(Rect r) { Log.Add("size " + r); }
		public override void OnFloatingDragOver(Point p, ILayoutWrapper<Pane> item) { Log.Add("over " + p); }
		public override void OnFloatingDropOver(Point p, ILayoutWrapper<Pane> item) {
			Log.Add("drop " + p);
			if(DisposeOnDrop != null) DisposeOnDrop.Dispose();
		}
		public override void OnClick(ILayoutWrapper<Pane> item, BaseSizeableElementHitInfo<Pane> hi) { Log.Add("click " + hi.HitTest); }
		protected override bool OnDoubleClickDock(ILayoutWrapper<Pane> item) { Log.Add("dock"); return true; }
		public override void DoCloseFloating() { Log.Add("close"); }
	}
}
