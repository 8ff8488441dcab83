/*
 * Presents a single-choice action as a captioned combo box inside a panel and keeps the two in
 * step in both directions. The list is rebuilt from the action's active and enabled items whenever
 * the action's items change. Each entry's value is the item's hash code as a string, and a
 * dictionary maps that string back to the item. Picking an entry executes the action with the
 * mapped item, and a change of the action's selected item moves the combo's selection. The
 * constructor subscribes to the action and builds the controls, and Dispose undoes both.
 */
using System;
using System.Collections.Generic;
using System.Web.UI;
using System.Web.UI.WebControls;
using DevExpress.Web.ASPxEditors;
using DevExpress.ExpressApp;
using DevExpress.ExpressApp.Actions;
using DevExpress.ExpressApp.Utils;
using DevExpress.ExpressApp.Web.SystemModule;
using DevExpress.ExpressApp.Web.TestScripts;

namespace DevExpress.ExpressApp.Web.Templates.ActionContainers {
    public class VerticalSingleChoiceActionItem : ControlActionItem, ISupportCallbackUpdate {
        public const string DuplicateItemErrorMessage = "The '{0}' action contains several items with the caption '{1}'.";
        private Panel panel;
        private Label label;
        private ASPxComboBox dropDownList;
        /// <summary>
        /// Keyed by the hash-code strings stored as entry values. It is recreated on each rebuild,
        /// so it holds only the items currently listed.
        /// </summary>
        private Dictionary<string, ChoiceActionItem> items;

        /// <summary>
        /// Runs on a server-side selection change. It ignores an empty selection or an entry
        /// without a value; otherwise it executes the action with the item whose key equals the
        /// entry's value.
        /// </summary>
        private void dropDownList_SelectedIndexChanged(object source, EventArgs e) {
            if(dropDownList.SelectedIndex != -1 && dropDownList.SelectedItem.Value != null) {
                ChoiceActionItem result = items[dropDownList.SelectedItem.Value.ToString()];
                Action.DoExecute(result);
            }
        }

        private void Action_ItemsChanged(object sender, EventArgs e) {
            RebuildContent();
            SynchronizeWithAction();
        }

        /// <summary>
        /// The null check covers this event arriving after Dispose has cleared the combo box. With
        /// no selected item the selection falls back to index 0, which is the placeholder entry for
        /// operation-type actions.
        /// </summary>
        private void Action_SelectedItemChanged(object sender, EventArgs e) {
            if(dropDownList != null) {
                if(Action.SelectedItem != null) {
                    dropDownList.SelectedIndex = dropDownList.Items.IndexOfValue(Action.SelectedItem.GetHashCode().ToString());
                }
                else {
                    dropDownList.SelectedIndex = 0;
                }
            }
        }

        /// <summary>
        /// Detaching the handler first and reattaching it at the end leaves exactly one
        /// subscription however often the list is rebuilt. Example: an operation-type action with
        /// items A (inactive), B and C yields the entries "...", B and C with index 0 selected, and
        /// the dictionary holds only B and C.
        /// </summary>
        private void RebuildContent() {
            dropDownList.SelectedIndexChanged -= new EventHandler(dropDownList_SelectedIndexChanged);
            dropDownList.Items.Clear();
            // Operation-type actions get a leading placeholder entry, so real entries start at
            // index 1.
            if(Action.ItemType == SingleChoiceActionItemType.ItemIsOperation) {
                dropDownList.Items.Add("...");
            }
            items = new Dictionary<string, ChoiceActionItem>(Action.Items.Count);
            foreach(ChoiceActionItem item in Action.Items) {
                if(item.Active && item.Enabled) {
                    int itemHashCode = item.GetHashCode();
                    items.Add(itemHashCode.ToString(), item);
                    string imageUrl = string.Empty;
                    // Items without an image name get an empty URL, so their entries show text
                    // only.
                    if(!string.IsNullOrEmpty(item.ImageName)) {
                        ImageInfo imageInfo = ImageLoader.Instance.GetImageInfo(item.ImageName);
                        imageUrl = imageInfo.ImageUrl;
                    }
                    ListEditItem listEditItem = new ListEditItem(item.Caption, itemHashCode.ToString(), imageUrl);
                    dropDownList.Items.Add(listEditItem);
                }
            }
            if(Action.ItemType == SingleChoiceActionItemType.ItemIsOperation) {
                dropDownList.SelectedIndex = 0;
                // On the client, closing the drop-down selects the placeholder again after the
                // list closes.
                dropDownList.ClientSideEvents.CloseUp = @"function CloseUp_" + dropDownList.ClientID + @"(s, e) {
					s.SelectIndex(0, false);
				}";
            }
            else if(Action.ItemType == SingleChoiceActionItemType.ItemIsMode && Action.SelectedItem != null) {
                dropDownList.SelectedIndex = dropDownList.Items.IndexOfValue(Action.SelectedItem.GetHashCode().ToString());
            }
            dropDownList.SelectedIndexChanged += new EventHandler(dropDownList_SelectedIndexChanged);
        }
        protected override void SetEnabled(bool enabled) {
            dropDownList.Enabled = enabled;
        }
        protected override void SetVisible(bool visible) {
            panel.Visible = visible;
        }
        protected override void SetCaption(string caption) {
            label.Text = caption;
        }
        protected override void SetToolTip(string toolTip) {
            label.ToolTip = toolTip;
            dropDownList.ToolTip = toolTip;
        }
        protected override void SetImage(ImageInfo imageInfo) {
        }
        protected override void SetConfirmationMessage(string message) {
            ConfirmationsHelper.SetConfirmationScript(dropDownList, message);
        }
        /// <summary>
        /// RebuildContent dereferences the combo box, so it must run after the controls are created
        /// and added to the panel.
        /// </summary>
        public VerticalSingleChoiceActionItem(SingleChoiceAction action)
            : base(action) {
            Action.ItemsChanged += new EventHandler(Action_ItemsChanged);
            Action.SelectedItemChanged += new EventHandler(Action_SelectedItemChanged);
            panel = new Panel();
            label = ActionContainerBase.CreateLabel(Action.Caption);
            panel.Controls.Add(label);
            dropDownList = ActionContainerBase.CreateDropDownList(WebIdHelper.GetCorrectedActionId(Action));
            panel.Controls.Add(dropDownList);
            RebuildContent();
            SynchronizeWithAction();
        }
        public new SingleChoiceAction Action {
            get { return (SingleChoiceAction)base.Action; }
        }
        /// <summary>
        /// Detaching from the action stops its events from reaching this disposed item. The base
        /// disposal sits in finally, so it runs even if a step here throws.
        /// </summary>
        public override void Dispose() {
            try {
                if(dropDownList != null) {
                    dropDownList.SelectedIndexChanged -= new EventHandler(dropDownList_SelectedIndexChanged);
                    dropDownList.Dispose();
                    dropDownList = null;
                }
                if(label != null) {
                    label.Dispose();
                    label = null;
                }
                if(panel != null) {
                    panel.Controls.Clear();
                    panel.Dispose();
                    panel = null;
                }
                if(items != null) {
                    items.Clear();
                }
                if(Action != null) {
                    Action.ItemsChanged -= new EventHandler(Action_ItemsChanged);
                    Action.SelectedItemChanged -= new EventHandler(Action_SelectedItemChanged);
                }
            }
            finally {
                base.Dispose();
            }
        }
        /// <summary>
        /// The panel is the rendered root, while the client id and the test control target the
        /// combo box itself.
        /// </summary>
        public override Control Control {
            get { return panel; }
        }
		public override string TestCaption {
			get { return Action.Caption; }
		}
		public override string ClientId {
			get { return dropDownList.ClientID; }
		}
		public override IJScriptTestControl TestControl {
			get { return new JSASPxComboBoxTestControl(); }
		}
        /// <summary>
        /// The update script is built for the whole panel, label included.
        /// </summary>
        public string GetUpdateScript(ControlUpdateReason reason) {
            return JSUpdateScriptHelper.GetControlUpdateScript(panel, Action, reason);
        }
    }
}
