/*
 * Shared view info for groups, adding an Items rect array to the element rects. Each time the
 * children are laid out, the array is reallocated with one slot per current node, and derived
 * infos such as RowGroupInfo fill the slots.
 */
namespace DevExpress.Wpf.Layout.Core.Sizing {
    using System.Windows;

    public abstract class BaseGroupInfo<T> : BaseElementInfo<T> where T : class {
        public BaseGroupInfo(BaseGroupElement<T> group) : base(group) { }
        public BaseGroupElement<T> Group { get { return OwnerCore as BaseGroupElement<T>; } }
        public GroupRects Rects { get { return this.RectsCore as GroupRects; } }
        protected override BaseRects CreateRects() {
            return new GroupRects();
        }

        protected override void CalcChildrenRectsCore(Rect content) {
            base.CalcChildrenRectsCore(content);
            this.Rects.Items = new Rect[Group.Nodes.Length];
        }
        public class GroupRects : ElementRects {
            public Rect[] Items;
            public override void Clear() {
                base.Clear();
                Items = new Rect[0];
            }
        }
    }
}
