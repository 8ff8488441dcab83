/*
 * Base for group elements whose view info depends on a row or column layout type. CreateViewInfo
 * is sealed and routes through CreateGroupInfo, which returns a RowGroupInfo for Row and a
 * ColumnGroupInfo for any other value. Changing LayoutType discards and recreates the view info.
 * It then reports a layout change that also resets the cached node list.
 */
namespace DevExpress.Wpf.Layout.Core.Sizing {
	public abstract class BaseGroupElement<T> : BaseContainerElement<T>, IGroupLayoutElement<T>, ISupportGroupProperties<T> where T : class {
        LayoutType layoutTypeCore;

        protected BaseGroupElement() : this(DevExpress.Wpf.Layout.Core.LayoutType.Row) { }
        protected BaseGroupElement(LayoutType type) {
            this.layoutTypeCore = type;
            // The view info is recreated here so that it matches the layout type just stored in
            // the field.
            ResetViewInfo();
        }

        public override LayoutItemType ItemType { get { return LayoutItemType.Group; } }
        protected sealed override BaseElementInfo<T> CreateViewInfo() {
            return CreateGroupInfo(LayoutType);
        }

        protected virtual BaseGroupInfo<T> CreateGroupInfo(LayoutType type) {
            if (type == DevExpress.Wpf.Layout.Core.LayoutType.Row)
                return CreateRowGroupInfo();
            else return CreateColumnGroupInfo();           
        }
        protected virtual BaseGroupInfo<T> CreateRowGroupInfo() {
            return new RowGroupInfo<T>(this);
        }
        protected virtual BaseGroupInfo<T> CreateColumnGroupInfo() {
            return new ColumnGroupInfo<T>(this);
        }

        public LayoutType LayoutType {
            get { return this.layoutTypeCore; }
            set {
                if (this.LayoutType == value) return;
                this.layoutTypeCore = value;
                OnLayoutTypeChanged();
            }
        }

        protected internal BaseGroupInfo<T> GroupInfo { get { return this.ViewInfo as BaseGroupInfo<T>; } }
        protected virtual void OnLayoutTypeChanged() {
            ResetViewInfo();
            LayoutChanged(true);
        }
    }
}
