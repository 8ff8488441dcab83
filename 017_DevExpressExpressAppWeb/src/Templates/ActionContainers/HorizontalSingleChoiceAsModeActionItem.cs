/*
 * Renders a single-choice action whose items are modes: a caption label beside a combo box listing
 * the items that are both active and enabled. Picking an entry executes the action with the
 * matching choice item. RebuildContent rebuilds both controls whenever the action's item list or
 * selected item changes. Each combo entry's value is the item's hash code as a string, and the
 * items dictionary maps that string back to the item. While the action is executing, the
 * isExecuting flag holds back the rebuild that a selection change would otherwise trigger.
 */
using System;
using System.Collections.Generic;
using System.Web.UI.WebControls;
using System.Web.UI;
using DevExpress.ExpressApp;
using DevExpress.Persistent.Base;
using DevExpress.ExpressApp.Templates;
using DevExpress.ExpressApp.Actions;
using DevExpress.ExpressApp.Utils;
using DevExpress.ExpressApp.Model;
using DevExpress.Web.ASPxEditors;
using DevExpress.ExpressApp.Web.TestScripts;
using DevExpress.ExpressApp.Web.Utils;
using DevExpress.ExpressApp.Web.SystemModule;

namespace DevExpress.ExpressApp.Web.Templates.ActionContainers {
	public class HorizontalSingleChoiceAsModeActionItem : ControlActionItem, ISupportCallbackUpdate  {
		/// <summary>
		/// Created in the constructor before the first rebuild and exposed as Control, so the label
		/// and combo box can be swapped inside it while the page keeps one stable control.
		/// </summary>
		private PlaceHolder holder;
		private Label label;
		private ASPxComboBox dropDownList;
		private bool isExecuting;
		/// <summary>
		/// Keyed by the same hash-code string that each combo entry stores as its value, so the
		/// selected entry leads straight back to its choice item.
		/// </summary>
		private Dictionary<string, ChoiceActionItem> items = new Dictionary<string, ChoiceActionItem>();
		/// <summary>
		/// Skips the rebuild when the holder's control collection is read-only, and the old
		/// controls stay in place.
		/// </summary>
		private void RebuildContent() {
			if(holder != null && !holder.Controls.IsReadOnly) {
				holder.Controls.Clear();
				// Cleared together with the controls so the dictionary never holds items that no
				// entry in the new combo box refers to.
				items.Clear();
				if(label != null) {
					label.Dispose();
					label = null;
				}
				if(dropDownList != null) {
					// The handler is unhooked before disposal so the discarded combo box cannot
					// execute the action.
					dropDownList.SelectedIndexChanged -= new EventHandler(dropDownList_SelectedIndexChanged);
					dropDownList.Dispose();
					dropDownList = null;
				}

				// With no items, the holder stays empty, and label and dropDownList stay null;
				// every setter below checks for that.
				if(Action.Items.Count > 0) {
					Table controlTable = RenderHelper.CreateTable();
					controlTable.CellPadding = 0;
					controlTable.CellSpacing = 0;

					controlTable.Rows.Add(new TableRow());
					controlTable.Rows[0].Cells.Add(new TableCell());

					label = ActionContainerBase.CreateLabel(Action.Caption);
					label.Style.Add("padding-right", "5px");
					controlTable.Rows[0].Cells[0].Controls.Add(label);

					dropDownList = ActionContainerBase.CreateDropDownList(WebIdHelper.GetCorrectedActionId(Action));

					foreach(ChoiceActionItem item in Action.Items) {
						// An item that is inactive or disabled gets no entry, so it cannot be
						// chosen from the list.
						if(item.Active.ResultValue && item.Enabled.ResultValue) {
							int itemHashCode = item.GetHashCode();
							items.Add(itemHashCode.ToString(), item);
							ListEditItem dropDownListItem = new ListEditItem(item.Caption, itemHashCode.ToString());
							dropDownList.Items.Add(dropDownListItem);
						}
					}
					if(Action.SelectedItem != null) {
						// Locates the current mode through the same hash-code string used as the
						// entry value, so the entry for the action's selected item shows as
						// selected.
						dropDownList.SelectedIndex = dropDownList.Items.IndexOfValue(Action.SelectedItem.GetHashCode().ToString());
					}

					// Subscribed only after the initial SelectedIndex is set, so building the list
					// does not execute the action.
					dropDownList.SelectedIndexChanged += new EventHandler(dropDownList_SelectedIndexChanged);

					controlTable.Rows[0].Cells.Add(new TableCell());
					controlTable.Rows[0].Cells[1].Controls.Add(dropDownList);

					holder.Controls.Add(controlTable);
				}
			}
		}
		/// <summary>
		/// New controls have been created, so SynchronizeWithAction pushes caption, tooltip,
		/// enabled and visible state into them again.
		/// </summary>
		private void action_ItemsChanged(object sender, EventArgs e) {
			RebuildContent();
			SynchronizeWithAction();
		}
		/// <summary>
		/// During DoExecute the combo box raising the event already shows the new choice, and
		/// rebuilding would dispose it while its handler is still running.
		/// </summary>
		private void action_SelectedItemChanged(object sender, EventArgs e) {
			if(!isExecuting) {
				RebuildContent();
			}
		}
		private void dropDownList_SelectedIndexChanged(object source, EventArgs e) {
			// An index of -1 means no entry is selected, so there is no item to run.
			if(dropDownList.SelectedIndex != -1) {
				try {
					isExecuting = true;
					Action.DoExecute(items[dropDownList.SelectedItem.Value.ToString()]);
				} finally {
					isExecuting = false;
				}
			}
		}
		protected override void SetEnabled(bool enabled) {
			if(dropDownList != null) {
				dropDownList.Enabled = enabled;
			}
		}
		protected override void SetVisible(bool visible) {
			holder.Visible = visible;
		}
		protected override void SetCaption(string caption) {
			if(label != null) {
				label.Text = caption;
			}
		}
		protected override void SetToolTip(string toolTip) {
			if(label != null) {
				label.ToolTip = toolTip;
			}
			if(dropDownList != null) {
				dropDownList.ToolTip = toolTip;
			}
		}
		protected override void SetImage(ImageInfo imageInfo) {
		}
		protected override void SetConfirmationMessage(string message) {
			if(dropDownList != null) {
				ConfirmationsHelper.SetConfirmationScript(dropDownList, message);
			}
		}
		public HorizontalSingleChoiceAsModeActionItem(SingleChoiceAction action)
			: base(action) {
			action.ItemsChanged += new EventHandler(action_ItemsChanged);
			action.SelectedItemChanged += new EventHandler(action_SelectedItemChanged);
			holder = new PlaceHolder();
			RebuildContent();
			SynchronizeWithAction();
		}
        /// <summary>
        /// Detaches from the action, disposes the child controls and clears the lookup, then always
        /// calls the base Dispose, even if a step throws.
        /// </summary>
        public override void Dispose() {
            try {
                if (Action != null) {
                    Action.ItemsChanged -= new EventHandler(action_ItemsChanged);
                }
                if (dropDownList != null) {
                    dropDownList.SelectedIndexChanged -= new EventHandler(dropDownList_SelectedIndexChanged);
                    dropDownList.Dispose();
                    dropDownList = null;
                }
                if (label != null) {
                    label.Dispose();
                    label = null;
                }
                if (holder != null) {
                    holder.Controls.Clear();
                    holder.Dispose();
                    holder = null;
                }
                if (items != null) {
                    items.Clear();
                }
            } finally {
                base.Dispose();
            }
        }
		public override Control Control {
			get { return holder; }
		}
		public override string TestCaption {
			get { return Action.Caption; }
		}
		/// <summary>
		/// Empty when the action had no items and so no combo box was built.
		/// </summary>
		public override string ClientId {
			get {
				if(dropDownList != null) {
					return dropDownList.ClientID;
				}
				else {
					return "";
				}
			}
		}
		public override IJScriptTestControl TestControl {
			get { return new JSASPxComboBoxTestControl(); }
		}
		public SingleChoiceAction Action {
			get { return (SingleChoiceAction)base.Action; }
		}
		public string GetUpdateScript(ControlUpdateReason reason) {
			string result = JSUpdateScriptHelper.GetControlUpdateScript(dropDownList, Action, reason);
			return result;
		}
	}

}
