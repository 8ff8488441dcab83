/*
 * Builds a WinForms context menu from actions registered into named containers, one container for
 * each ID given to the constructor. The menu is rebuilt from the currently active actions every
 * time it opens. Groups from different containers are split by separators, and opening is
 * cancelled when nothing is left to show. A click goes through Run, which asks Confirm first and
 * passes an exception to the action's application. MainMenuItem is a bar sub-item that holds back
 * change notification between BeginUpdate and EndUpdate.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Forms;
using DevExpress.ExpressApp.Actions;
using DevExpress.ExpressApp.Templates;
using DevExpress.XtraBars;

namespace DevExpress.ExpressApp.Win.Templates {
	// The actions of some containers in a view's context menu; the menu is built from their
	// active actions each time it opens.
	public class ContextActionsMenu : IDisposable {
		/// <summary>
		/// Collects the actions of one menu group. Register ignores an action that is already
		/// present, so registering it twice still yields one menu item.
		/// </summary>
		private class MenuActionContainer : IActionContainer {
			private readonly string containerId;
			private readonly List<ActionBase> actions = new List<ActionBase>();
			public MenuActionContainer(string containerId) {
				this.containerId = containerId;
			}
			public string ContainerId {
				get { return containerId; }
			}
			public ReadOnlyCollection<ActionBase> Actions {
				get { return actions.AsReadOnly(); }
			}
			public void Register(ActionBase action) {
				if(!actions.Contains(action)) {
					actions.Add(action);
				}
			}
		}
		private readonly Form form;
		private readonly List<IActionContainer> containers = new List<IActionContainer>();
		private readonly ContextMenuStrip menu = new ContextMenuStrip();
		public ContextActionsMenu(Form form, string[] containerIds) {
			this.form = form;
			foreach(string id in containerIds) {
				containers.Add(new MenuActionContainer(id));
			}
			// Rebuilding on every Opening picks up Active, Enabled and caption changes made since
			// the last open. With no items the opening is cancelled, so no empty box appears.
			menu.Opening += delegate(object sender, System.ComponentModel.CancelEventArgs e) {
				BuildItems();
				e.Cancel = menu.Items.Count == 0;
			};
		}
		/// <summary>
		/// Runs execute only when Confirm returns true. An exception goes to the action's
		/// application, or is thrown on when the action has no application.
		/// </summary>
		private static void Run(ActionBase action, System.Action execute) {
			if(!ActionContainers.Items.ItemBase.Confirm(action)) {
				return;
			}
			try {
				execute();
			}
			catch(Exception e) {
				if(action.Application == null) {
					throw;
				}
				action.Application.HandleException(e);
			}
		}
		private ToolStripItem CreateItem(ActionBase action) {
			ToolStripMenuItem item = new ToolStripMenuItem(action.Caption);
			item.Name = action.Id;
			// The item takes the result of the action's Enabled list, so a disabled action is
			// listed but greyed.
			item.Enabled = action.Enabled;
			// A single-choice action becomes a submenu with one entry per active choice. A choice
			// is checked only when the action works in mode style and that choice is its
			// SelectedItem.
			SingleChoiceAction choiceAction = action as SingleChoiceAction;
			if(choiceAction != null) {
				foreach(ChoiceActionItem choice in choiceAction.Items) {
					if(!choice.Active) {
						continue;
					}
					ToolStripMenuItem choiceItem = new ToolStripMenuItem(choice.Caption);
					choiceItem.Enabled = choice.Enabled;
					choiceItem.Checked = choiceAction.ItemType == SingleChoiceActionItemType.ItemIsMode && choiceAction.SelectedItem == choice;
					// The loop variable is copied so each click handler keeps its own choice
					// instead of sharing one variable across iterations.
					ChoiceActionItem current = choice;
					choiceItem.Click += delegate { Run(action, delegate { choiceAction.DoExecute(current); }); };
					item.DropDownItems.Add(choiceItem);
				}
			}
			else if(action is SimpleAction) {
				item.Click += delegate { Run(action, delegate { ((SimpleAction)action).DoExecute(); }); };
			}
			else if(action is PopupWindowShowAction) {
				item.Click += delegate { Run(action, delegate { ((PopupWindowShowAction)action).ShowPopupWindow(); }); };
			}
			else {
				// Any other action kind gets no item, and BuildItems skips the null.
				return null;
			}
			return item;
		}
		/// <summary>
		/// Walks the containers in order and adds a separator before a container's first shown item
		/// only when earlier items exist. For example, containers with two, zero and one active
		/// actions give item, item, separator, item.
		/// </summary>
		public void BuildItems() {
			menu.Items.Clear();
			foreach(IActionContainer container in containers) {
				bool first = true;
				foreach(ActionBase action in container.Actions) {
					if(!action.Active) {
						continue;
					}
					ToolStripItem item = CreateItem(action);
					if(item == null) {
						continue;
					}
					if(first && menu.Items.Count > 0) {
						menu.Items.Add(new ToolStripSeparator());
					}
					first = false;
					menu.Items.Add(item);
				}
			}
		}
		public ICollection<IActionContainer> Containers {
			get { return containers; }
		}
		public ContextMenuStrip Menu {
			get { return menu; }
		}
		public void CreateControls(View view) {
			Control control = view != null ? view.Control as Control : null;
			// A view whose control is not a WinForms Control gets no menu.
			if(control != null) {
				control.ContextMenuStrip = menu;
			}
		}
		public void Dispose() {
			menu.Dispose();
		}
	}
	// A main menu's drop-down; updates of its links wait for EndUpdate.
	public class MainMenuItem : BarSubItem {
		/// <summary>
		/// Nesting depth of BeginUpdate. EndUpdate raises OnChanged once, when the outermost update
		/// ends; extra EndUpdate calls at zero do nothing.
		/// </summary>
		private int updateCount;
		public MainMenuItem() { }
		public void BeginUpdate() {
			updateCount++;
		}
		public void EndUpdate() {
			if(updateCount > 0 && --updateCount == 0) {
				OnChanged();
			}
		}
		public bool IsUpdating {
			get { return updateCount > 0; }
		}
	}
}
