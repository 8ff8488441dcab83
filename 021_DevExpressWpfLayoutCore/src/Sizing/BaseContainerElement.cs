/*
 * Keeps a container element's child list in step with the layout tree. The items collection is
 * created in OnCreate and subscribed to right away. Each add or remove event gives the item this
 * container's affinity or clears it, and starts or stops forwarding its Changed event. It then
 * reports a layout change that also drops the cached node list.
 */
namespace DevExpress.Wpf.Layout.Core.Sizing {
    using System.Linq;
    using System.Windows;
    using DevExpress.Wpf.Layout.Core.Base;

	public abstract class BaseContainerElement<T> : BaseSizeableElement<T>, ILayoutContainer<T> where T : class {
        LayoutItemCollection<T> itemsCore;

        protected override void OnCreate() {
            base.OnCreate();
            // The collection has to exist before the subscription on the next line, and derived
            // types can supply their own through CreateItemsCollection.
            this.itemsCore = CreateItemsCollection();
            this.Items.CollectionChanged += OnItemsCollectionChanged;
        }
        protected override void OnDispose() {
            Ref.Dispose(ref this.itemsCore);
            base.OnDispose();
        }

        public LayoutItemCollection<T> Items { get { return this.itemsCore; } }
        protected virtual LayoutItemCollection<T> CreateItemsCollection() {
            return new LayoutItemCollection<T>();
        }
        protected override ILayoutWrapper<T>[] GetNodesCore() {
            return Items.ToArray();
        }
        void OnItemsCollectionChanged(CollectionChangedEventArgs<ILayoutWrapper<T>> ea) {
            switch (ea.ChangedType) {
                case CollectionChangedType.ElementAdded:
                    this.OnItemAdded(ea.Element);
                    break;
                case CollectionChangedType.ElementRemoved:
                    this.OnItemRemoved(ea.Element);
                    break;
            }
        }
        protected void OnItemAdded(ILayoutWrapper<T> item) {
            AffinityHelper.SetAffinity(this, item);
            BeginListenNodeChangedEvents(item);
            // Passing true also clears the cached nodes, because the set of children has changed.
            LayoutChanged(true);
        }
        protected void OnItemRemoved(ILayoutWrapper<T> item) {
            EndListenNodeChangedEvents(item);
            AffinityHelper.SetAffinity(null, item);
            LayoutChanged(true);
        }
    }
}
