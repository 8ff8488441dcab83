/*
 * Action containers for WinForms templates. BarActionContainer appends the shared factory's bar
 * item for each registered action to a Bar and removes those links on Clear.
 * NavBarNavigationContainer turns each active SingleChoiceAction into a navigation bar group of
 * links and runs the action when a link is clicked. It rebuilds the groups whenever an action
 * changes, except for a selection change, which only moves the highlight.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using DevExpress.ExpressApp.Actions;
using DevExpress.ExpressApp.Templates;
using DevExpress.XtraBars;
using DevExpress.XtraNavBar;

namespace DevExpress.ExpressApp.Win.Templates.ActionContainers {
	// The actions of one category on a bar, after a separator from the previous container.
	public class BarActionContainer : IActionContainer {
		private readonly string containerId;
		private readonly Bar bar;
		private readonly BarActionItemsFactory<object> factory;
		private readonly List<ActionBase> actions = new List<ActionBase>();
		public BarActionContainer(string containerId, Bar bar, BarActionItemsFactory<object> factory) {
			this.containerId = containerId;
			this.bar = bar;
			this.factory = factory;
		}
		public string ContainerId {
			get { return containerId; }
		}
		public ReadOnlyCollection<ActionBase> Actions {
			get { return actions.AsReadOnly(); }
		}
		public Bar Bar {
			get { return bar; }
		}
		public void Register(ActionBase action) {
			// Registering an action twice does nothing.
			if(actions.Contains(action)) {
				return;
			}
			int index = 0;
			bool first = actions.Count == 0;
			// The loop counts every link on the bar, including other containers' links, so the new
			// link always goes at the end.
			foreach(BarItemLink link in bar.ItemLinks) {
				index++;
			}
			actions.Add(action);
			BarItemLink newLink = bar.ItemLinks.Insert(index, factory.GetBarItem(action, null).Control);
			// Only the container's first action begins a group, which draws the separator before
			// this container's links.
			newLink.BeginGroup = first;
		}
		public void Clear() {
			foreach(ActionBase action in actions) {
				// The factory returns the same cached item for the action, so its links can be
				// found here. The item itself is not disposed; the factory owns it.
				BarItem item = factory.GetBarItem(action, null).Control;
				// The links are copied first, because they are removed while the loop runs.
				foreach(BarItemLink link in new List<BarItemLink>(bar.ItemLinks)) {
					if(link.Item == item) {
						bar.ItemLinks.Remove(link);
					}
				}
			}
			actions.Clear();
		}
	}
	// The navigation action's items as links of a navigation bar.
	public class NavBarNavigationContainer : IActionContainer {
		public const string NavigationContainerId = "ViewsNavigation";
		private readonly NavBarControl navBar;
		private readonly List<ActionBase> actions = new List<ActionBase>();
		/// <summary>
		/// Maps each choice item to its link so SelectCurrent can highlight it.
		/// </summary>
		private readonly Dictionary<ChoiceActionItem, NavBarItem> links = new Dictionary<ChoiceActionItem, NavBarItem>();
		public NavBarNavigationContainer(NavBarControl navBar) {
			this.navBar = navBar;
			navBar.LinkClicked += NavBar_LinkClicked;
		}
		private void NavBar_LinkClicked(object sender, NavBarLinkEventArgs e) {
			ChoiceActionItem item = e.Link.Tag as ChoiceActionItem;
			foreach(ActionBase action in actions) {
				SingleChoiceAction choiceAction = action as SingleChoiceAction;
				// The clicked item is run by every registered action that contains it.
				if(choiceAction != null && choiceAction.Items.Contains(item)) {
					try {
						choiceAction.DoExecute(item);
					}
					catch(Exception exception) {
						// Without an application, the exception goes back to the caller.
						if(action.Application == null) {
							throw;
						}
						action.Application.HandleException(exception);
					}
				}
			}
		}
		private void Rebuild() {
			navBar.Groups.Clear();
			links.Clear();
			foreach(ActionBase action in actions) {
				SingleChoiceAction choiceAction = action as SingleChoiceAction;
				// Non-choice and inactive actions get no group; inactive items get a hidden link
				// rather than none.
				if(choiceAction == null || !choiceAction.Active) {
					continue;
				}
				NavBarGroup group = new NavBarGroup(choiceAction.Caption);
				foreach(ChoiceActionItem item in choiceAction.Items) {
					NavBarItem link = new NavBarItem(item.Caption);
					link.Tag = item;
					// A link is enabled only when both the item and its action are enabled.
					link.Enabled = item.Enabled && choiceAction.Enabled;
					link.Visible = item.Active;
					group.AddItem(link);
					links[item] = link;
				}
				navBar.Groups.Add(group);
			}
			navBar.RefreshLinks();
			// The rebuilt links are new objects, so the selection is applied again.
			SelectCurrent();
		}
		private void SelectCurrent() {
			foreach(ActionBase action in actions) {
				SingleChoiceAction choiceAction = action as SingleChoiceAction;
				NavBarItem link;
				if(choiceAction != null && choiceAction.SelectedItem != null && links.TryGetValue(choiceAction.SelectedItem, out link)) {
					navBar.SelectLink(link);
				}
			}
		}
		private void Action_Changed(object sender, ActionChangedEventArgs e) {
			// A selection change only moves the highlight; any other change rebuilds every group.
			if(e.ChangedPropertyType == ActionChangedType.SelectedItem) {
				SelectCurrent();
			}
			else {
				Rebuild();
			}
		}
		public string ContainerId {
			get { return NavigationContainerId; }
		}
		public ReadOnlyCollection<ActionBase> Actions {
			get { return actions.AsReadOnly(); }
		}
		public NavBarControl NavBar {
			get { return navBar; }
		}
		public void Register(ActionBase action) {
			if(!actions.Contains(action)) {
				actions.Add(action);
				// The Changed subscription is made once per action and removed in Clear.
				action.Changed += Action_Changed;
				Rebuild();
			}
		}
		public void Clear() {
			foreach(ActionBase action in actions) {
				action.Changed -= Action_Changed;
			}
			actions.Clear();
			Rebuild();
		}
	}
}
