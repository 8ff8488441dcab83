/*
 * Lays out a column group: constraints come from ColumnSizingHelper over the group's nodes, and
 * children are resized to the content size and then stacked top to bottom.
 */
namespace DevExpress.Wpf.Layout.Core.Sizing {
	using System.Windows;
	public class ColumnGroupInfo<T> : BaseGroupInfo<T> where T : class {
		public ColumnGroupInfo(BaseGroupElement<T> group) : base(group) { }
		protected override void CalcContentConstraintsCore(ref Size min, ref Size max) {
			base.CalcContentConstraintsCore(ref min, ref max);
			ColumnSizingHelper.MeasureConstraints(Group.Nodes, out min, out max);
		}
		protected override void CalcChildrenRectsCore(Rect content) {
			base.CalcChildrenRectsCore(content);
			ColumnSizingHelper.Resize(Group.Nodes, content.Size);
			double offsetY = 0;
			// Rects.Items and Group.Nodes are indexed in parallel, so Group.Nodes must have at
			// least as many entries as Rects.Items.
			for(int i = 0; i < Rects.Items.Length; i++) {
				var group = Group.Nodes[i];
				group.Move(new Point(content.Left, content.Top + offsetY));
				Rects.Items[i] = GeometryHelper.GetLayoutRect(group);
				// Each child starts where the previous one ends: with content top 10 and heights
				// 30 and 50, the children move to y 10 and 40.
				offsetY += group.ViewSize.Height;
			}
		}
	}
}
