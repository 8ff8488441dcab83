using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Forms;
using DevExpress.ExpressApp.Actions;
using DevExpress.ExpressApp.Templates;
using DevExpress.XtraBars;

namespace DevExpress.ExpressApp.Win.Templates {
	// The view control's context menu: the active actions of its containers, a separator between
	// containers.
	public class ContextActionsMenu : IDisposable {
		private readonly Form form;
		private readonly List<IActionContainer> containers = new List<IActionContainer>();
		private ContextMenuStrip menu;
		public ContextActionsMenu(Form form, string[] containerIds) {
			this.form = form;
			foreach(string id in containerIds) {
				containers.Add(new ContextMenuActionContainer(id));
			}
		}
		public ICollection<IActionContainer> Containers {
			get { return containers.AsReadOnly(); }
		}
		private static void Execute(ActionBase action, System.Action execute) {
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
		private static ToolStripMenuItem CreateMenuItem(ActionBase action) {
			ToolStripMenuItem result = new ToolStripMenuItem(action.Caption);
			result.Name = action.Id;
			result.Enabled = action.Enabled;
			SingleChoiceAction choiceAction = action as SingleChoiceAction;
			if(choiceAction != null) {
				foreach(ChoiceActionItem choice in choiceAction.Items) {
					ChoiceActionItem current = choice;
					ToolStripMenuItem choiceItem = new ToolStripMenuItem(choice.Caption);
					choiceItem.Checked = choiceAction.ItemType == SingleChoiceActionItemType.ItemIsMode && choiceAction.SelectedItem == choice;
					choiceItem.Click += delegate { Execute(action, delegate { choiceAction.DoExecute(current); }); };
					result.DropDownItems.Add(choiceItem);
				}
			}
			else if(action is SimpleAction) {
				result.Click += delegate { Execute(action, delegate { ((SimpleAction)action).DoExecute(); }); };
			}
			else if(action is PopupWindowShowAction) {
				result.Click += delegate { Execute(action, delegate { ((PopupWindowShowAction)action).ShowPopupWindow(); }); };
			}
			return result;
		}
		// Builds the menu from the actions active now, on every opening.
		private void Menu_Opening(object sender, System.ComponentModel.CancelEventArgs e) {
			menu.Items.Clear();
			foreach(IActionContainer container in containers) {
				bool first = true;
				foreach(ActionBase action in container.Actions) {
					if(!action.Active) {
						continue;
					}
					if(first && menu.Items.Count > 0) {
						menu.Items.Add(new ToolStripSeparator());
					}
					first = false;
					menu.Items.Add(CreateMenuItem(action));
				}
			}
			e.Cancel = menu.Items.Count == 0;
		}
		public void CreateControls(View view) {
			if(menu == null) {
				menu = new ContextMenuStrip();
				menu.Opening += Menu_Opening;
			}
			Control control = view.Control as Control;
			if(control != null) {
				control.ContextMenuStrip = menu;
			}
		}
		public ContextMenuStrip Menu {
			get { return menu; }
		}
		public void Dispose() {
			if(menu != null) {
				menu.Dispose();
				menu = null;
			}
		}
	}
	public class ContextMenuActionContainer : IActionContainer {
		private readonly string containerId;
		private readonly List<ActionBase> actions = new List<ActionBase>();
		public ContextMenuActionContainer(string containerId) {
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
	// A main menu drop-down; its links are redrawn once when an update ends.
	public class MainMenuItem : BarSubItem {
		private int updateCount;
		public void BeginUpdate() {
			updateCount++;
		}
		public void EndUpdate() {
			if(--updateCount == 0) {
				OnChanged();
			}
		}
	}
}
