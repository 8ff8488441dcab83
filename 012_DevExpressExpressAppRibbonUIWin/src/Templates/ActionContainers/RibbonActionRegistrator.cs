/*
 * Builds a ribbon's action items from a prepared layout and keeps group, page and separator
 * visibility in step with each action's Active state. Layout entries arrive first through
 * RegisterItem, which records, per action id, the item infos and the page groups they belong to.
 * RegisterAction then turns each recorded entry into a bar item and inserts its link in layout
 * order. Later, a Changed event that reports an Active change re-runs visibility for every group
 * holding that action's id, and each group update also re-evaluates its page.
 */
using System;
using System.Collections.Generic;
using DevExpress.ExpressApp.Actions;
using DevExpress.XtraBars.Ribbon;
using DevExpress.XtraBars;
using DevExpress.ExpressApp.Win.Templates.ActionContainers;
using DevExpress.ExpressApp.Win.Templates;

namespace DevExpress.ExpressApp.RibbonUI.Win.Templates.ActionContainers {
    public class RibbonActionRegistrator : IDisposable, ISupportUpdate {
        private RibbonControl ribbon;
        /// <summary>
        /// Actions accepted by RegisterAction. IsActionActive searches this list, so an id that was
        /// never registered counts as inactive, and Dispose unsubscribes each action in it.
        /// </summary>
        private List<ActionBase> registeredActions = new List<ActionBase>();
        private Dictionary<string, List<RibbonPageGroup>> actionIdToPageGroupsMap = new Dictionary<string, List<RibbonPageGroup>>();
        private Dictionary<string, List<ItemInfoNodeWrapper>> actionIdToItemInfosMap = new Dictionary<string, List<ItemInfoNodeWrapper>>();
        /// <summary>
        /// Maps links back to the layout entries they were created from. Only links in this map
        /// take part in ordering and separator handling; any other links in a group are skipped.
        /// </summary>
        private Dictionary<BarItemLink, ItemInfoNodeWrapper> barItemLinkToItemInfoMap = new Dictionary<BarItemLink, ItemInfoNodeWrapper>();
        /// <summary>
        /// Registered actions per group. A group with no entry here, or whose actions are all
        /// inactive, is hidden.
        /// </summary>
        private Dictionary<RibbonPageGroup, List<ActionBase>> pageGroupToPageActionsMap = new Dictionary<RibbonPageGroup, List<ActionBase>>();
        private Dictionary<ItemInfoNodeWrapper, RibbonPageGroup> itemInfoToPageGroupMap = new Dictionary<ItemInfoNodeWrapper, RibbonPageGroup>();
        private RibbonBarActionItemsFactory barActionItemsFactory;
        /// <summary>
        /// Only Active changes affect layout; other property changes are ignored. The sender is
        /// cast to ActionBase to find its id.
        /// </summary>
        void action_Changed(object sender, ActionChangedEventArgs e) {
            if (e.ChangedPropertyType == ActionChangedType.Active) {
                List<RibbonPageGroup> groups;
                if (actionIdToPageGroupsMap.TryGetValue(((ActionBase)sender).Id, out groups)) {
                    foreach (RibbonPageGroup pageGroup in groups) {
                        UpdateGroupVisibility(pageGroup);
                    }
                }
            }
        }
        public RibbonActionRegistrator(RibbonControl ribbon) {
            this.ribbon = ribbon;
            // The factory comes from the provider's current Instance, so a replacement provider
            // must be assigned before this constructor runs to take effect.
            this.barActionItemsFactory = RibbonBarActionItemsFactoryProvider.Instance.CreateRibbonBarActionItemsFactory(ribbon);
        }
        private void UpdateGroupVisibility(RibbonPageGroup pageGroup) {
            UpdatePageGroupVisibility(pageGroup);
            UpdateSeparatorPosition(pageGroup);
        }
        /// <summary>
        /// Walks the group's links in order, counting active ones, so that separators follow the
        /// visible items. For example, take A (active), B (begins a group, inactive) and C (active,
        /// no BeginGroup). A gets count 1 and no separator. B keeps the count at 1 and, being
        /// hidden after a visible item, sets the pending flag. C gets count 2 and, through the
        /// flag, BeginGroup true, so C takes over B's separator.
        /// </summary>
        private void UpdateSeparatorPosition(RibbonPageGroup pageGroup) {
            bool disableSeparator = false;
            int visibleItemCount = 0;
            foreach (BarItemLink link in pageGroup.ItemLinks) {
                if (barItemLinkToItemInfoMap.ContainsKey(link)) {
                    ItemInfoNodeWrapper itemInfo = barItemLinkToItemInfoMap[link];
                    bool isActionActive = IsActionActive(itemInfo.ActionId);
                    visibleItemCount += isActionActive ? 1 : 0;
                    // The first visible link never shows a separator, even when its entry begins a
                    // group.
                    link.BeginGroup = itemInfo.BeginGroup && visibleItemCount > 1;
                    if (isActionActive) {
                        if (disableSeparator) {
                            link.BeginGroup = true;
                            disableSeparator = false;
                        }
                    } else if (itemInfo.BeginGroup && visibleItemCount > 0) {
                        // A hidden entry that starts a group after some visible item passes its
                        // separator on to the next active item.
                        disableSeparator = true;
                    }
                }
            }
        }
        /// <summary>
        /// Linear search by id over registered actions; returns false when no registered action has
        /// that id.
        /// </summary>
        private bool IsActionActive(string actionId) {
            foreach (ActionBase action in registeredActions) {
                if (action.Id == actionId) {
                    return action.Active;
                }
            }
            return false;
        }
        /// <summary>
        /// A page is visible if any of its groups is visible, including groups this class does not
        /// manage.
        /// </summary>
        private void UpdatePageVisibility(RibbonPage ribbonPage) {
            bool isPageVisible = false;
            foreach (RibbonPageGroup group in ribbonPage.Groups) {
                if (group.Visible) {
                    isPageVisible = true;
                    break;
                }
            }
            ribbonPage.Visible = isPageVisible;
        }
        /// <summary>
        /// A group is visible only when at least one registered action in it is active. The page is
        /// re-evaluated afterwards because it depends on the group's new state.
        /// </summary>
        private void UpdatePageGroupVisibility(RibbonPageGroup pageGroup) {
            bool isPageGroupVisible = false;
            List<ActionBase> pageGroupActions;
            if (pageGroupToPageActionsMap.TryGetValue(pageGroup, out pageGroupActions)) {
                foreach (ActionBase action in pageGroupActions) {
                    if (action.Active) {
                        isPageGroupVisible = true;
                        break;
                    }
                }
            }
            pageGroup.Visible = isPageGroupVisible;
            UpdatePageVisibility(pageGroup.Page);
        }
        /// <summary>
        /// Returns the position of the tracked link whose layout Index is the smallest one greater
        /// than itemInfoIndex, so that an insertion there keeps layout order whatever order actions
        /// register in. For example, tracked indices 1, 4 and 7 sit at positions 0, 1 and 2.
        /// Inserting index 5 returns 2, while inserting index 9 finds no greater index and returns
        /// the link count, 3, which appends the link.
        /// </summary>
        private int GetItemIndex(RibbonPageGroup targetPageGroup, int itemInfoIndex) {
            int pageGroupCount = targetPageGroup.ItemLinks.Count;
            int result = pageGroupCount;
            int minDiff = int.MaxValue;
            for (int i = 0; i < targetPageGroup.ItemLinks.Count; i++) {
                BarItemLink link = targetPageGroup.ItemLinks[i];
                if (barItemLinkToItemInfoMap.ContainsKey(link)) {
                    int diff = barItemLinkToItemInfoMap[link].Index;
                    if (diff > itemInfoIndex && diff < minDiff) {
                        minDiff = diff;
                        result = i;
                    }
                }
            }
            return result;
        }
        protected RibbonControl Ribbon {
            get { return ribbon; }
        }
        protected RibbonBarManager Manager {
            get { return Ribbon.Manager; }
        }
        public void RegisterAction(ActionBase action) {
            // Does nothing for an action whose id has no layout entry, and does nothing for an
            // action already registered, so repeated calls add no duplicate items.
            if (actionIdToItemInfosMap.ContainsKey(action.Id) && !registeredActions.Contains(action)) {
                registeredActions.Add(action);
                action.Changed += new EventHandler<ActionChangedEventArgs>(action_Changed);
                List<ItemInfoNodeWrapper> itemInfos = actionIdToItemInfosMap[action.Id];
                foreach (ItemInfoNodeWrapper itemInfo in itemInfos) {
                    BarItem barItem = barActionItemsFactory.GetBarItem(action, itemInfo).Control;
                    barItem.RibbonStyle = itemInfo.RibbonStyle;
                    Ribbon.Items.Add(barItem);
                    // The indexer throws if the entry was never mapped to a group, so RegisterItem
                    // must run first for every entry.
                    RibbonPageGroup pageGroup = itemInfoToPageGroupMap[itemInfo];
                    List<ActionBase> pageGroupActions;
                    if (!pageGroupToPageActionsMap.TryGetValue(pageGroup, out pageGroupActions)) {
                        pageGroupActions = new List<ActionBase>();
                        pageGroupToPageActionsMap.Add(pageGroup, pageGroupActions);
                    }
                    pageGroupActions.Add(action);
                    // BeginGroup is set from the layout here and then corrected by the separator
                    // pass in UpdateGroupVisibility.
                    BarItemLink barItemLink = pageGroup.ItemLinks.Insert(GetItemIndex(pageGroup, itemInfo.Index), barItem);
                    barItemLink.BeginGroup = itemInfo.BeginGroup;
                    barItemLinkToItemInfoMap.Add(barItemLink, itemInfo);
                    // Running the update right away hides the group and page when the newly added
                    // action is inactive.
                    UpdateGroupVisibility(pageGroup);
                }
            }
        }
        /// <summary>
        /// Dictionary.Add throws on a duplicate entry, so each item info may be registered only
        /// once. Several entries may share an action id and then accumulate in the per-id lists.
        /// </summary>
        public void RegisterItem(ItemInfoNodeWrapper itemInfoWrapper, RibbonPageGroup pageGroup) {
            itemInfoToPageGroupMap.Add(itemInfoWrapper, pageGroup);
            List<RibbonPageGroup> groups;
            if (!actionIdToPageGroupsMap.TryGetValue(itemInfoWrapper.ActionId, out groups)) {
                groups = new List<RibbonPageGroup>();
                actionIdToPageGroupsMap.Add(itemInfoWrapper.ActionId, groups);
            }
            groups.Add(pageGroup);
            List<ItemInfoNodeWrapper> itemInfos;
            if (!actionIdToItemInfosMap.TryGetValue(itemInfoWrapper.ActionId, out itemInfos)) {
                itemInfos = new List<ItemInfoNodeWrapper>();
                actionIdToItemInfosMap.Add(itemInfoWrapper.ActionId, itemInfos);
            }
            itemInfos.Add(itemInfoWrapper);
        }
        /// <summary>
        /// Detaches the Changed handler from every registered action and disposes the factory this
        /// instance obtained.
        /// </summary>
        public void Dispose() {
            if (registeredActions != null) {
                foreach (ActionBase action in registeredActions) {
                    action.Changed -= new EventHandler<ActionChangedEventArgs>(action_Changed);
                }
            }
            if (barActionItemsFactory != null) {
                barActionItemsFactory.Dispose();
            }
        }
        #region ISupportUpdate Members
        public void BeginUpdate() {
            Manager.BeginUpdate();
        }
        public void EndUpdate() {
            // After a batch, the selection resets to the first page of the default category.
            // Pages[0] throws if that category has no pages.
            Ribbon.SelectedPage = Ribbon.DefaultPageCategory.Pages[0];
            Manager.EndUpdate();
        }
        #endregion
    }
}
