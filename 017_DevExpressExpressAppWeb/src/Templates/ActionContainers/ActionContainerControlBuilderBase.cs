/*
 * Collects action items for a set of action containers and later builds one web control that shows
 * them, grouped by container and ordered by each container's index. Callers feed it through
 * CreateActionItem. That method records the container with its index and asks a derived class for
 * an item matching the action's type. It then lets ActionItemCreated subscribers replace or drop
 * the item, and files the result both in a flat list and under its container. BuildControl then
 * asks the derived class for the container control and appends the items container by container.
 * Control can only be read after BuildControl.
 */
using System;
using System.Collections.Generic;
using System.Web.UI;
using DevExpress.ExpressApp.Actions;
using DevExpress.ExpressApp.Templates;
using DevExpress.ExpressApp.Utils;
namespace DevExpress.ExpressApp.Web.Templates.ActionContainers {
    public abstract class ActionContainerControlBuilderBase : IActionContainerControlBuilder {
        /// <summary>
        /// Pairs a value with an index, so a list of pairs can be sorted by index while lookups
        /// match on the value alone. Two instances with the same item but different indexes are
        /// equal, so a container keeps the index it was first registered with: registering A with 2
        /// and then with 5 leaves A at 2.
        /// </summary>
        private class ItemWithIndex<T> : IComparable<ItemWithIndex<T>> {
            private T item;
            private int index;
            public override bool Equals(object obj) {
                if (obj == null) {
                    return false;
                }
                return Item.Equals(((ItemWithIndex<T>)obj).Item);
            }
            public override int GetHashCode() {
                return Item.GetHashCode();
            }
            public T Item {
                get { return item; }
            }
            public int Index {
                get { return index; }
            }
            public ItemWithIndex(T item, int index) {
                Guard.ArgumentNotNull(item, "item");
                this.item = item;
                this.index = index;
            }
            public int CompareTo(ItemWithIndex<T> other) {
                if (other == null) {
                    return int.MinValue;
                }
                return Index.CompareTo(other.Index);
            }
        }
        private List<ActionItem> actionItems = new List<ActionItem>();
        private Dictionary<IActionContainer, List<ActionItem>> containerToActionItemsMap = new Dictionary<IActionContainer, List<ActionItem>>();
        private List<ItemWithIndex<IActionContainer>> containersWithIndexes = new List<ItemWithIndex<IActionContainer>>();
        private ActionItemPaintStyle imageTextStyle;
        private ActionContainerOrientation orientation;
        private Control containerControl;
        protected List<ActionItem> ActionItems {
            get { return actionItems; }
        }
        protected abstract Control CreateContainerControlCore();
        protected virtual void AddActionItemControlsToContainerControl() {
            // Sorting by index puts containers with lower indexes first. List.Sort is not stable,
            // so containers sharing an index may come out in any order. Containers whose items
            // were all dropped have no map entry and add nothing.
            containersWithIndexes.Sort();
            foreach (ItemWithIndex<IActionContainer> itemWithIndex in containersWithIndexes) {
                if (containerToActionItemsMap.ContainsKey(itemWithIndex.Item)) {
                    foreach (ActionItem actionItem in containerToActionItemsMap[itemWithIndex.Item]) {
                        AddActionItemControlToContainerControlCore(actionItem);
                    }
                }
            }
        }
        /// <summary>
        /// Picks a factory by the action's runtime type, testing in this order; the first match
        /// wins. An ActionUrl gets the URL item only when its selection dependency is Independent.
        /// Any other ActionUrl, and any action of an unlisted type, goes to
        /// CreateDefaultActionItem.
        /// </summary>
        protected virtual ActionItem CreateActionItemCore(IActionContainer container, ActionBase action) {
            ActionItem result = null;
            if (action is SimpleAction) {
                result = CreateSimpleActionItem((SimpleAction)action);
            }
            else if (action is SingleChoiceAction) {
                result = CreateSingleChoiceActionItem((SingleChoiceAction)action);
            }
            else if (action is ParametrizedAction) {
                result = CreateParametrizedActionItem((ParametrizedAction)action);
            }
            else if (action is PopupWindowShowAction) {
                result = CreatePopupWindowShowActionItem((PopupWindowShowAction)action);
            }
            else if (action is ActionUrl && action.SelectionDependencyType == DevExpress.ExpressApp.Actions.SelectionDependencyType.Independent) {
                result = CreateActionUrlItem((ActionUrl)action);
            }
            else {
                result = CreateDefaultActionItem(action);
            }
            return result;
        }
        protected abstract ActionItem CreateDefaultActionItem(ActionBase action);
        protected abstract ActionItem CreateActionUrlItem(ActionUrl actionUrl);
        protected abstract ActionItem CreatePopupWindowShowActionItem(PopupWindowShowAction popupWindowShowAction);
        protected abstract ActionItem CreateParametrizedActionItem(ParametrizedAction parametrizedAction);
        protected abstract ActionItem CreateSingleChoiceActionItem(SingleChoiceAction singleChoiceAction);
        protected abstract ActionItem CreateSimpleActionItem(SimpleAction simpleAction);
        protected abstract void AddActionItemControlToContainerControlCore(ActionItem actionItem);
        private void EnsureContainerControl() {
            if (containerControl == null) {
                throw new InvalidOperationException("Call the BuildControl() method before access the Control property");
            }
        }
        private void SetActionItemParentPaintStyle(ActionItem actionItem) {
            // Items that don't implement ISupportInheritedPaintStyle keep their own style and are
            // skipped.
            ISupportInheritedPaintStyle supportInheritedPaintStyle = actionItem as ISupportInheritedPaintStyle; ;
            if (supportInheritedPaintStyle != null) {
                supportInheritedPaintStyle.SetParentPaintStyle(ImageTextStyle);
            }
        }
        private void UpdateActionItemsPaintStyle() {
            foreach (ActionItem actionItem in actionItems) {
                SetActionItemParentPaintStyle(actionItem);
            }
        }
        protected virtual void OnActionItemCreated(ActionItemCreatedEventArgs e) {
            if (ActionItemCreated != null) {
                ActionItemCreated(this, e);
            }
        }
        public event EventHandler<ActionItemCreatedEventArgs> ActionItemCreated;
        public void BuildControl() {
            // The container control must exist before item controls are added to it, and the
            // Control getter relies on it being set.
            containerControl = CreateContainerControlCore();
            AddActionItemControlsToContainerControl();
        }
        public ActionItem CreateActionItem(IActionContainer container, int containerIndex, ActionBase action) {
            ItemWithIndex<IActionContainer> containerWithIndex = new ItemWithIndex<IActionContainer>(container, containerIndex);
            // Equality ignores the index, so a container already in the list is not added again,
            // whatever index this call passes.
            if (!containersWithIndexes.Contains(containerWithIndex)) {
                containersWithIndexes.Add(containerWithIndex);
            }
            ActionItem actionItem = CreateActionItemCore(container, action);
            ActionItemCreatedEventArgs actionItemCreatedEventArgs = new ActionItemCreatedEventArgs(action, actionItem);
            OnActionItemCreated(actionItemCreatedEventArgs);
            // A subscriber may swap in another item or set it to null; the value left after the
            // event is what gets stored and returned. A null item is neither stored nor mapped,
            // yet its container stays in the index list, and null is returned to the caller.
            actionItem = actionItemCreatedEventArgs.ActionItem;            
            if (actionItem != null) {
                // Items created after ImageTextStyle was set get the current style here, while the
                // setter covers items that already exist.
                SetActionItemParentPaintStyle(actionItem);
                actionItems.Add(actionItem);
                List<ActionItem> actionItemsList;
                if (!containerToActionItemsMap.TryGetValue(container, out actionItemsList)) {
                    actionItemsList = new List<ActionItem>();
                    containerToActionItemsMap.Add(container, actionItemsList);
                }
                actionItemsList.Add(actionItem);
            }
            return actionItem;
        }
        /// <summary>
        /// Disposes every collected item, then clears and drops the lists and the event
        /// subscribers; the null checks let a second call pass without error.
        /// </summary>
        public virtual void Dispose() {
            if (containersWithIndexes != null) {
                containersWithIndexes.Clear();
                containersWithIndexes = null;
            }
            if (containerToActionItemsMap != null) {
                containerToActionItemsMap.Clear();
                containerToActionItemsMap = null;
            }
            if (actionItems != null) {
                foreach (ActionItem actionItem in actionItems) {
                    actionItem.Dispose();
                }
                actionItems.Clear();
                actionItems = null;
            }
            ActionItemCreated = null;
        }
        public Control Control {
            get {
                EnsureContainerControl();
                return containerControl;
            }
        }
        public ActionItemPaintStyle ImageTextStyle { 
            get { return imageTextStyle; }
            set { 
                imageTextStyle = value;
                UpdateActionItemsPaintStyle();
            }
        }
        public ActionContainerOrientation Orientation { 
            get { return orientation;  } 
            set { orientation = value; } 
        }
    }
}
