/*
 * Bar items for XAF actions. ItemBase creates its BarItem on first access to Control and keeps it
 * in step with the action through the action's Changed event. Each subclass builds the item for
 * one action type and sends its click through Execute, which asks for confirmation and passes
 * exceptions to the application. BarActionItemsFactory keeps one ItemBase per action, chooses the
 * subclass by action type, and disposes every item when it is disposed.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using DevExpress.ExpressApp.Actions;
using DevExpress.ExpressApp.Win.Templates.ActionContainers.Items;
using DevExpress.XtraBars;

namespace DevExpress.ExpressApp.Win.Templates.ActionContainers.Items {
	// Joins an action to a bar item: the item is shown while the action is active, enabled
	// while it is enabled, and a click runs the action.
	public abstract class ItemBase : IDisposable {
		private readonly ActionBase action;
		private readonly BarManager manager;
		private BarItem control;
		protected ItemBase(ActionBase action, BarManager manager) {
			this.action = action;
			this.manager = manager;
			// The subscription lives until Dispose removes it.
			action.Changed += Action_Changed;
		}
		protected abstract BarItem CreateControlCore();
		private void Action_Changed(object sender, ActionChangedEventArgs e) {
			// Changes before the control exists are skipped; the Control getter applies the
			// current state when it creates the control.
			if(control != null) {
				UpdateControl();
			}
		}
		protected virtual void UpdateControl() {
			control.Caption = action.Caption;
			control.Hint = action.ToolTip;
			control.Enabled = action.Enabled;
			// An inactive action's item is hidden, not removed.
			control.Visibility = action.Active ? BarItemVisibility.Always : BarItemVisibility.Never;
		}
		// An action with a confirmation message runs only when the user answers Yes.
		public static bool Confirm(ActionBase action) {
			// A null or empty message means no question is asked; otherwise the dialog uses the
			// application's title, or none without an application.
			return string.IsNullOrEmpty(action.ConfirmationMessage) || MessageBox.Show(action.ConfirmationMessage, action.Application != null ? action.Application.Title : string.Empty, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes;
		}
		// Runs the action once confirmed; its exception goes to the application.
		protected void Execute(System.Action execute) {
			if(!Confirm(action)) {
				return;
			}
			try {
				execute();
			}
			catch(Exception e) {
				if(action.Application != null) {
					action.Application.HandleException(e);
				}
				else {
					throw;
				}
			}
		}
		public ActionBase Action {
			get { return action; }
		}
		public BarManager Manager {
			get { return manager; }
		}
		public BarItem Control {
			get {
				// Created once, on first access. Tag points back to this wrapper, and
				// UpdateControl runs last so the new item starts with the action's state.
				if(control == null) {
					control = CreateControlCore();
					control.Name = action.Id;
					control.Tag = this;
					if(manager != null) {
						control.Manager = manager;
					}
					UpdateControl();
				}
				return control;
			}
		}
		public virtual void Dispose() {
			action.Changed -= Action_Changed;
			// The item is taken out of the manager before it is disposed.
			if(control != null) {
				if(manager != null) {
					manager.Items.Remove(control);
				}
				control.Dispose();
			}
		}
	}
	public class SimpleActionItem : ItemBase {
		public SimpleActionItem(SimpleAction action, BarManager manager) : base(action, manager) { }
		protected override BarItem CreateControlCore() {
			BarButtonItem result = new BarButtonItem();
			result.ItemClick += delegate { Execute(delegate { ((SimpleAction)Action).DoExecute(); }); };
			return result;
		}
	}
	public class PopupWindowShowActionItem : ItemBase {
		public PopupWindowShowActionItem(PopupWindowShowAction action, BarManager manager) : base(action, manager) { }
		protected override BarItem CreateControlCore() {
			BarButtonItem result = new BarButtonItem();
			result.ItemClick += delegate { Execute(delegate { ((PopupWindowShowAction)Action).ShowPopupWindow(); }); };
			return result;
		}
	}
	public class ParametrizedActionItem : ItemBase {
		public ParametrizedActionItem(ParametrizedAction action, BarManager manager) : base(action, manager) { }
		protected override BarItem CreateControlCore() {
			BarEditItem result = new BarEditItem();
			result.Width = 120;
			// The edit value at click time is passed as the action's parameter.
			result.ItemClick += delegate { Execute(delegate { ((ParametrizedAction)Action).DoExecute(result.EditValue); }); };
			return result;
		}
	}
	// The choices as a drop-down; a mode action checks its selected item.
	public class SingleChoiceActionItem : ItemBase {
		public SingleChoiceActionItem(SingleChoiceAction action, BarManager manager) : base(action, manager) { }
		private SingleChoiceAction ChoiceAction {
			get { return (SingleChoiceAction)Action; }
		}
		protected override BarItem CreateControlCore() {
			return new BarSubItem();
		}
		protected override void UpdateControl() {
			base.UpdateControl();
			// UpdateControl is first called from the Control getter after the field is set, so
			// this returns the same item and does not recurse.
			BarSubItem subItem = (BarSubItem)Control;
			// The old check items are collected, unlinked, then disposed, because the choice list
			// is rebuilt on every change.
			List<BarItem> old = new List<BarItem>();
			foreach(BarItemLink link in subItem.ItemLinks) {
				old.Add(link.Item);
			}
			subItem.ItemLinks.Clear();
			foreach(BarItem item in old) {
				item.Dispose();
			}
			foreach(ChoiceActionItem choice in ChoiceAction.Items) {
				// Inactive choices get no entry at all.
				if(!choice.Active) {
					continue;
				}
				BarCheckItem item = new BarCheckItem();
				item.Caption = choice.Caption;
				item.Enabled = choice.Enabled;
				// Only a mode action shows a check, and only on its selected item.
				item.Checked = ChoiceAction.ItemType == SingleChoiceActionItemType.ItemIsMode && ChoiceAction.SelectedItem == choice;
				item.Tag = choice;
				// Each click handler captures its own copy, so it runs the choice it was built for
				// rather than the loop's last one.
				ChoiceActionItem current = choice;
				item.ItemClick += delegate { Execute(delegate { ChoiceAction.DoExecute(current); }); };
				subItem.ItemLinks.Add(item);
			}
		}
	}
}
namespace DevExpress.ExpressApp.Win.Templates {
	public interface IBarManagerHolder {
		BarManager BarManager { get; }
	}
	// Creates and keeps one bar item per action.
	public abstract class BarActionItemsFactory<TInfo> : IDisposable {
		private readonly Dictionary<ActionBase, ItemBase> items = new Dictionary<ActionBase, ItemBase>();
		protected BarActionItemsFactory() { }
		protected abstract BarManager Manager { get; }
		/// <summary>
		/// The first matching type wins, in the order shown; any other action type throws
		/// ArgumentException.
		/// </summary>
		protected virtual ItemBase CreateActionItem(ActionBase action, TInfo info) {
			if(action is SimpleAction) {
				return new SimpleActionItem((SimpleAction)action, Manager);
			}
			if(action is SingleChoiceAction) {
				return new SingleChoiceActionItem((SingleChoiceAction)action, Manager);
			}
			if(action is ParametrizedAction) {
				return new ParametrizedActionItem((ParametrizedAction)action, Manager);
			}
			if(action is PopupWindowShowAction) {
				return new PopupWindowShowActionItem((PopupWindowShowAction)action, Manager);
			}
			throw new ArgumentException(string.Format("No bar item is made for the '{0}' action type", action.GetType()), "action");
		}
		public ItemBase GetBarItem(ActionBase action, TInfo info) {
			ItemBase result;
			// Only the first call for an action creates its item. A non-null info then replaces
			// the Tag that ItemBase set, and later calls return the cached item without applying
			// their info.
			if(!items.TryGetValue(action, out result)) {
				result = CreateActionItem(action, info);
				items[action] = result;
				if(info != null) {
					result.Control.Tag = info;
				}
			}
			return result;
		}
		public virtual void Dispose() {
			// Disposing the factory disposes every item it made, which removes their bar items
			// from the manager.
			foreach(ItemBase item in items.Values) {
				item.Dispose();
			}
			items.Clear();
		}
	}
	public class DefaultBarActionItemsFactory : BarActionItemsFactory<object> {
		private readonly BarManager manager;
		/// <summary>
		/// Every item this factory creates is bound to this manager.
		/// </summary>
		public DefaultBarActionItemsFactory(BarManager manager) {
			this.manager = manager;
		}
		protected override BarManager Manager {
			get { return manager; }
		}
	}
}
