/*
 * Lays out a row group. The content constraints come from RowSizingHelper over the child nodes,
 * and the children are placed left to right along the top of the content rect, each after the
 * previous one's view width. For example, a content left of 10 with children 50 and 30 wide puts
 * them at x 10 and x 60.
 */
namespace DevExpress.Wpf.Layout.Core.Sizing {
    using System.Windows;
	public class RowGroupInfo<T> : BaseGroupInfo<T> where T : class {
        public RowGroupInfo(BaseGroupElement<T> group): base(group) { }
        protected override void CalcContentConstraintsCore(ref Size min, ref Size max) {
            // The helper's out parameters overwrite the base defaults set by this call.
            base.CalcContentConstraintsCore(ref min, ref max);
            RowSizingHelper.MeasureConstraints(this.Group.Nodes, out min, out max);
        }
        protected override void CalcChildrenRectsCore(Rect content) {
            base.CalcChildrenRectsCore(content);
            RowSizingHelper.Resize(Group.Nodes, content.Size);

            double indent = 0d;
            for (int i = 0; i < Rects.Items.Length; i++) {
                ILayoutWrapper<T> item = Group.Nodes[i];
                item.Move(new Point(content.Left + indent, content.Top));
                Rects.Items[i] = GeometryHelper.GetLayoutRect(item);
                indent += item.ViewSize.Width;
            }
        }
	}
}
