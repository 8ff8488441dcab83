/*
 * A leaf layout element that holds one T value as its Panel and reports no child nodes, so
 * visitors and layout passes stop here. The held reference is cleared after base disposal.
 */
namespace DevExpress.Wpf.Layout.Core.Sizing {
    using DevExpress.Wpf.Layout.Core.Base;

	public abstract class BasePanelElement<T> : BaseSizeableElement<T>, IPanelLayoutElement<T>, ISupportPanelProperties<T> where T : class {
        T panelCore;

        protected BasePanelElement() : this(default(T)) { }
        protected BasePanelElement(T panel) {
            this.panelCore = panel;
        }

        public override LayoutItemType ItemType { get { return LayoutItemType.Panel; } }
        protected override void OnDispose() {
            base.OnDispose();
            this.panelCore = default(T);
        }

        public T Panel { get { return this.panelCore; } }
        protected override ILayoutWrapper<T>[] GetNodesCore() {
            return EmptyNodes;
        }
    }
}
