/*
 * Exercises the layout core through the host types in Elements. It covers how row and column
 * groups divide space by percent, minimum and maximum; hit testing of headers, borders and the
 * close button; the placement, geometry and hierarchy helpers; and the factory building element
 * trees from panes. It also drives views with mouse and key input through the adapter's drag
 * dispatcher. The helpers build panels with limits, read layout rectangles, make mouse arguments,
 * and set up a 200×100 row of panels a and b registered in an adapter's docked view.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using DevExpress.Wpf.Layout.Core;
using DevExpress.Wpf.Layout.Core.Dragging;
using DevExpress.Wpf.Layout.Core.Platform;
using DevExpress.Wpf.Layout.Core.Sizing;
using Xunit;
using MouseEventArgs = DevExpress.Wpf.Layout.Core.Platform.MouseEventArgs;

namespace WpfLayout.Tests {
	public class LayoutTests {
		/// <summary>
		/// min sets both dimensions. max limits only the width, and the height maximum is left NaN,
		/// the same value max defaults to.
		/// </summary>
		static Panel P(string name, double min = 0, double max = double.NaN, double percent = 0) {
			var p = new Panel(new Pane { Name = name });
			p.MinSize = new Size(min, min);
			p.MaxSize = new Size(max, double.NaN);
			p.Percent = percent;
			return p;
		}
		static Rect R(ILayoutWrapper<Pane> e) { return e.GetLayoutRect(); }

		[Fact]
		public void RowSharesWidthByPercentAndLimits() {
			// a takes 0.5 × 400 = 200. That leaves 200 for b and c.
			Panel a = P("a", percent: 0.5), b = P("b", max: 100), c = P("c");
			var row = new Group(LayoutType.Row).Add(a, b, c);
			row.Resize(new Size(400, 100));
			Assert.Equal(new Rect(0, 0, 200, 100), R(a));
			// the rest is shared by the room each may take: 100 and 400
			Assert.Equal(new Rect(200, 0, 40, 100), R(b));
			Assert.Equal(new Rect(240, 0, 160, 100), R(c));
			// a fixed share's own minimum is held back once
			Panel d = P("d", min: 50, percent: 0.5), e = P("e");
			new Group(LayoutType.Row).Add(d, e).Resize(new Size(300, 100));
			// d takes 0.5 × 300 = 150 despite its minimum of 50, and e gets the remaining 150 at x
			// 150.
			Assert.Equal(new Rect(150, 0, 150, 100), R(e));
		}
		[Fact]
		public void ColumnGroupStacksChildren() {
			Panel a = P("a"), b = P("b");
			var column = new Group(LayoutType.Vertical).Add(a, b);
			column.Resize(new Size(100, 300));
			// LayoutType.Vertical yields the same column view info as LayoutType.Column.
			Assert.IsType<ColumnGroupInfo<Pane>>(column.ViewInfo);
			Assert.Equal(new Rect(0, 0, 100, 150), R(a));
			Assert.Equal(new Rect(0, 150, 100, 150), R(b));
			// a fixed share's own minimum is held back once
			Panel c = P("c", min: 50, percent: 0.5), d = P("d");
			new Group(LayoutType.Column).Add(c, d).Resize(new Size(100, 300));
			Assert.Equal(new Rect(0, 150, 100, 150), R(d));
		}
		[Fact]
		public void NestedGroupsAndMinimumSize() {
			Panel a = P("a", min: 120), b = P("b"), c = P("c");
			var root = new Group(LayoutType.Row).Add(a, new Group(LayoutType.Column).Add(b, c));
			// a's minimum of 120 beats both the 100 width and the 80 height, so a is 120×120. The
			// column group is left 0 wide at x 120, and its two children split a height of 120
			// into 60 and 60.
			root.Resize(new Size(100, 80));
			Assert.Equal(new Rect(0, 0, 120, 120), R(a));
			Assert.Equal(new Rect(120, 0, 0, 60), R(b));
			Assert.Equal(new Rect(120, 60, 0, 60), R(c));
		}
		[Fact]
		public void PercentSharesPastHundredKeepTheirShareAndLeaveNothingToOthers() {
			Panel a = P("a", percent: 0.7), b = P("b", percent: 0.6), c = P("c", min: 10);
			// a is 0.7 × 200 = 140 and b is 0.6 × 200 = 120, which ends at 260, past the row's
			// 200. c still gets its 10 minimum at x 260.
			new Group(LayoutType.Row).Add(a, b, c).Resize(new Size(200, 50));
			Assert.Equal(140, a.ViewSize.Width);
			Assert.Equal(120, b.ViewSize.Width);
			Assert.Equal(new Rect(260, 0, 10, 50), R(c));
			// A percent above 1 is stored as 1.0.
			Assert.Equal(1.0, P("d", percent: 1.5).Percent);
		}
		[Fact]
		public void HitTestFindsDeepestElementAndItsPart() {
			Panel a = P("a"), b = P("b");
			var root = new Group(LayoutType.Row).Add(a, b);
			root.Resize(new Size(200, 100));
			// x 300 lies past the 200-wide row, so the hit info is empty.
			Assert.True(root.CalcHitInfo(new Point(300, 10)).IsEmpty);
			// b spans x 100..200, and y 10 falls in its 20-high header.
			var hi = root.CalcHitInfo(new Point(150, 10));
			Assert.Same(b, hi.Element);
			Assert.True(hi.InHeader && hi.InDragBounds);
			Assert.True(root.CalcHitInfo(new Point(150, 60)).InContent);
			// b's close button spans x 181..197 and y 2..18, so (190,10) is inside it.
			Assert.True(root.CalcHitInfo(new Point(190, 10)).InCloseButton);
			// x 101 is inside b's left border (100..103), and HitRect is that border's rectangle.
			hi = root.CalcHitInfo(new Point(101, 60));
			Assert.Same(b, hi.Element);
			Assert.True(hi.InBorder && hi.InResizeBounds && hi.IsHot);
			Assert.Equal(new Rect(100, 0, 3, 100), hi.HitRect);
		}
		[Fact]
		public void GeometryHelpers() {
			// MiddleRight gives x = 10 + 100 − 30 = 80 and y = (100 − 10) / 2 = 45. Stretch
			// returns the whole target rectangle.
			Assert.Equal(new Rect(80, 45, 30, 10), PlacementHelper.Arrange(new Size(30, 10), new Rect(10, 0, 100, 100), Alignment.MiddleRight));
			Assert.Equal(new Rect(10, 0, 100, 100), PlacementHelper.Arrange(new Size(30, 10), new Rect(10, 0, 100, 100), Alignment.Stretch));
			// Corrected against a 960×600 area with 20, x moves from 950 to 940 and y from −50 to
			// −20.
			Assert.Equal(new Rect(940, -20, 50, 50), GeometryHelper.CorrectBounds(new Rect(950, -50, 50, 50), new Rect(0, 0, 960, 600), 20));
			// Each dimension takes the larger value: width 200 from the second size, height 80
			// from the first.
			Assert.Equal(new Size(200, 80), GeometryHelper.CorrectSize(new Size(150, 80), new Size(200, 50)));
			Panel a = P("a");
			var inner = new Group(LayoutType.Row).Add(a);
			var root = new Group(LayoutType.Row).Add(inner);
			Assert.True(LayoutHierarchyHelper.IsChild(a, root));
			Assert.Same(root, LayoutHierarchyHelper.GetRoot(a));
			// RemoveChild finds a inside the nested inner group. Afterwards a has no parent and
			// inner is empty.
			Assert.True(LayoutHierarchyHelper.RemoveChild(root, a));
			Assert.True(LayoutHierarchyHelper.IsRoot(a));
			Assert.Equal(0, inner.Items.Count);
		}
		[Fact]
		public void FactoryBuildsWrapperTreeFromKeys() {
			var adapter = new Adapter();
			Pane root = new Pane { IsGroup = true }.Add(new Pane { Name = "a" }).Add(new Pane { Name = "b" });
			var hash = new Dictionary<Pane, ILayoutWrapper<Pane>>();
			var tree = adapter.ViewElementFactory.CreateHierarchy(root, hash);
			// There is one entry per pane, including the root group: 1 + 2 = 3.
			Assert.Equal(3, hash.Count);
			Assert.Equal(new[] { "a", "b" }, tree.Nodes.Select(n => ((Panel)n).Panel.Name));
			tree.Resize(new Size(100, 100));
			// The factory makes the root a Column group, so the second pane sits below the first
			// at y 50.
			Assert.Equal(new Rect(0, 50, 100, 50), R(hash[root.Children[1]]));
		}

		/// <summary>
		/// Presses default to the left button. Moves and releases pass MouseButtons.None.
		/// </summary>
		static MouseEventArgs M(double x, double y, MouseButtons b = MouseButtons.Left) { return new MouseEventArgs(new Point(x, y), b); }
		/// <summary>
		/// a covers x 0..100 and b covers x 100..200. The view is docked with a zero Origin, so its
		/// view and screen points are the same.
		/// </summary>
		static View Docked(Adapter adapter, out Panel a, out Panel b) {
			a = P("a"); b = P("b");
			var root = new Group(LayoutType.Row).Add(a, b);
			root.Resize(new Size(200, 100));
			var view = new View(false, root, null);
			adapter.Views.Add(view);
			return view;
		}
		[Fact]
		public void MouseStatesAndClickGoThroughTheAdapter() {
			var adapter = new Adapter();
			Panel a, b;
			IView<Pane> view = Docked(adapter, out a, out b);
			// Hovering over b's close button makes it Hot. Pressing it makes it Pressed and
			// activates b through the adapter.
			view.ProcessMouseMove(M(190, 10, MouseButtons.None));
			Assert.Equal(VisualState.Hot, b.ViewInfo.States.CloseButton);
			view.ProcessMouseDown(M(190, 10));
			Assert.Equal(VisualState.Pressed, b.ViewInfo.States.CloseButton);
			Assert.Equal(new[] { "b" }, adapter.Activated);
			// (191,11) is still inside the button, so the release is logged as a click with its
			// hit test.
			view.ProcessMouseUp(M(191, 11, MouseButtons.None));
			Assert.Equal(new[] { "click CloseButton" }, ((View)view).Log);
			view.ProcessMouseLeave();
			Assert.Equal(VisualState.Normal, b.ViewInfo.States.CloseButton);
			// pressed on the button, released on the header: no click
			view.ProcessMouseDown(M(90, 10, MouseButtons.Right));
			view.ProcessMouseDown(M(190, 10));
			view.ProcessMouseUp(M(150, 10, MouseButtons.None));
			Assert.Single(((View)view).Log);
		}
		[Fact]
		public void FloatingViewsComeFirstByZOrder() {
			var adapter = new Adapter();
			Panel a, b;
			View docked = Docked(adapter, out a, out b);
			var f1 = (View)adapter.CreateFloatingView(a);
			var f2 = (View)adapter.CreateFloatingView(b);
			Assert.Equal(3, adapter.Views.Count);
			var clients = new IDraggingClient<Pane>[] { docked, f1, f2 };
			// After sorting, the docked view comes last, behind both floating views.
			adapter.SortClientsByZOrder(clients);
			Assert.Same(docked, clients[2]);
			// Disposing a floating view removes it from adapter.Views.
			f1.Dispose();
			Assert.Equal(2, adapter.Views.Count);
		}
		[Fact]
		public void DoubleClickOnHeaderFloatsAndDocks() {
			var adapter = new Adapter();
			Panel a, b;
			IView<Pane> view = Docked(adapter, out a, out b);
			// Down, up, down on a's header, with the second press one pixel off, counts as a
			// double click and floats a.
			view.ProcessMouseDown(M(50, 10));
			view.ProcessMouseUp(M(50, 10, MouseButtons.None));
			view.ProcessMouseDown(M(51, 11));
			var floating = adapter.Views.OfType<View>().Single(v => v.IsFloating);
			Assert.Same(a, floating.LayoutRoot);
			Assert.Equal(new[] { "float 0,0,200,200" }, floating.Log);
			// The floating view takes a out of the docked row, leaving only b there.
			Assert.Single(view.LayoutRoot.Nodes);
			IView<Pane> f = floating;
			// A double click on the floating view's header docks it, then closes the floating
			// view.
			f.ProcessMouseDown(M(10, 10));
			f.ProcessMouseUp(M(10, 10, MouseButtons.None));
			f.ProcessMouseDown(M(10, 10));
			Assert.Equal(new[] { "dock", "close" }, floating.Log.Skip(1));
		}
		[Fact]
		public void DispatcherMovesResizesFloatsAndDrops() {
			var adapter = new Adapter();
			Panel a, b;
			View docked = Docked(adapter, out a, out b);
			IView<Pane> view = docked;
			// drag b's header out: it floats and follows the mouse; escape puts it back
			view.ProcessMouseDown(M(150, 10));
			Assert.Equal(OperationType.Regular, adapter.DragDispatcher.OperationType);
			view.ProcessMouseMove(M(160, 30));
			Assert.Equal(OperationType.NonClientDragging, adapter.DragDispatcher.OperationType);
			var floating = adapter.Views.OfType<View>().Single(v => v.IsFloating);
			floating.Origin = new Vector(300, 0);
			// The press grabbed b 50 from its left and 10 from its top, so the floating window
			// moves to (170 − 50, 40 − 10) = (120,30). The docked view logs the cursor as being
			// over it.
			view.ProcessMouseMove(M(170, 40));
			Assert.Equal("move 120,30", floating.Log.Last());
			Assert.Equal("over 170,40", docked.Log.Last());
			// Releasing over the docked view logs a drop there, and the dispatcher returns to
			// Regular.
			view.ProcessMouseUp(M(170, 40, MouseButtons.None));
			Assert.Equal("drop 170,40", docked.Log.Last());
			Assert.Equal(OperationType.Regular, adapter.DragDispatcher.OperationType);
			// resize the floating window by its right border
			floating.Origin = new Vector(300, 0);
			IView<Pane> f = floating;
			// (198,50) is on the floating view's right border (197..200). Moving 20 to the right
			// makes it 220 wide, logged in screen coordinates from Origin (300,0).
			f.ProcessMouseDown(M(198, 50));
			f.ProcessMouseMove(M(218, 60));
			Assert.Equal(OperationType.FloatingResizing, adapter.DragDispatcher.OperationType);
			Assert.Equal("size 300,0,220,200", floating.Log.Last());
			f.ProcessMouseUp(M(218, 60, MouseButtons.None));
			// move it by its header, then cancel with escape
			f.ProcessMouseDown(M(40, 10));
			f.ProcessMouseMove(M(60, 10));
			Assert.Equal(OperationType.FloatingMoving, adapter.DragDispatcher.OperationType);
			Assert.Equal("move 320,0", floating.Log.Last());
			f.ProcessKey(Key.Escape);
			Assert.Equal("moved 300,0", floating.Log.Last());
			Assert.Equal(OperationType.Regular, adapter.DragDispatcher.OperationType);
			// dropped on the docked view, which takes its pane in and closes it
			docked.DisposeOnDrop = floating;
			// View x −200 plus Origin 300 gives screen x 100, so the drop lands on the docked
			// view. The docked view then disposes the floating view, leaving one view.
			f.ProcessMouseDown(M(60, 10));
			f.ProcessMouseMove(M(-200, 10));
			f.ProcessMouseUp(M(-200, 10, MouseButtons.None));
			Assert.Equal("drop 100,10", docked.Log.Last());
			Assert.Single(adapter.Views);
			Assert.Equal(OperationType.Regular, adapter.DragDispatcher.OperationType);
		}
	}
}
