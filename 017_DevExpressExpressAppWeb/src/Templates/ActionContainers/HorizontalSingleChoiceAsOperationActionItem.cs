/*
 * Renders a single-choice action whose items are operations as one button per item; a click
 * executes the action with the item mapped to that button. With several items, a table holds a
 * caption label followed by buttons for the active items. With exactly one item, the single button
 * carries the caption itself. RebuildContent rebuilds this layout when the action's items change.
 * Meanwhile, item_Changed keeps each button's enabled state and the holder's visibility in step
 * with changes to individual items.
 */
using System;
using System.Web.UI.WebControls;
using System.Web.UI;
using DevExpress.Web.ASPxEditors;
using DevExpress.ExpressApp;
using DevExpress.Persistent.Base;
using DevExpress.ExpressApp.Templates;
using DevExpress.ExpressApp.Actions;
using DevExpress.ExpressApp.Utils;
using DevExpress.ExpressApp.Model;
using DevExpress.ExpressApp.Web.TestScripts;
using DevExpress.ExpressApp.Web.Utils;

namespace DevExpress.ExpressApp.Web.Templates.ActionContainers {
	public class HorizontalSingleChoiceAsOperationActionItem : ControlActionItem, ISupportCallbackUpdate {
		private PlaceHolder holder;
		private Label label;
		/// <summary>
		/// Points at whichever control shows the caption: the label in the multi-item layout, or
		/// the lone button otherwise. SetCaption formats the text according to which one it is.
		/// </summary>
		private WebControl captionControl;
		/// <summary>
		/// Maps each rendered button to its item. Clicks, enabling, tooltips, images and
		/// confirmations all walk this map, so a button missing from it is never updated.
		/// </summary>
		private LightDictionary<ASPxButton, ChoiceActionItem> buttonToChoiceActionItemMap = new LightDictionary<ASPxButton, ChoiceActionItem>();
		private void RebuildContent() {
			holder.Controls.Clear();
			if(label != null) {
				label.Dispose();
				label = null;
			}
			captionControl = null;
			// Unhooks Changed from the previous items before the map is cleared, so items no
			// longer rendered stop calling back into this object.
			foreach(ChoiceActionItem item in buttonToChoiceActionItemMap.Values) {
				item.Changed -= new EventHandler<ChoiceActionItemChangedEventArgs>(item_Changed);
			}
			buttonToChoiceActionItemMap.Clear();
			if(Action.Items.Count > 0) {
				if(Action.Items.Count > 1) {
					Table controlTable = RenderHelper.CreateTable();
					controlTable.CellPadding = 0;
					controlTable.CellSpacing = 0;

					controlTable.Rows.Add(new TableRow());

					// Created with empty text; SetCaption fills it in during synchronization as
					// the caption followed by ": ".
					label = ActionContainerBase.CreateLabel("");

					controlTable.Rows[0].Cells.Add(new TableCell());
					controlTable.Rows[0].Cells[0].Controls.Add(label);
					captionControl = label;

					controlTable.Rows[0].Cells.Add(new TableCell());
					// Counts only the active items, so button IDs stay consecutive. For example,
					// with action Id "X" and items A (active), B (inactive) and C (active), the
					// buttons get "X_0" and "X_1".
					int itemIndex = 0;
					foreach(ChoiceActionItem item in Action.Items) {
						if(item.Active.ResultValue) {
							ASPxButton button = ActionContainerBase.CreateButton(item.Caption, string.Format("{0}_{1}", Action.Id, itemIndex));
							button.CssClass = "xafOperationButton";
							button.Click += new EventHandler(ChoiceActionItem_Click);
							controlTable.Rows[0].Cells[1].Controls.Add(button);
							button.Attributes["itemname"] = item.Caption;
							button.Enabled = item.Enabled.ResultValue;
							item.Changed += new EventHandler<ChoiceActionItemChangedEventArgs>(item_Changed);
							buttonToChoiceActionItemMap.Add(button, item);
							itemIndex++;
						}
					}
					holder.Controls.Add(controlTable);
				} else {
					// The single-item branch does not test Active. The button is ID'd by Action.Id
					// alone and later gets the action caption as its text through SetCaption.
					ASPxButton button = ActionContainerBase.CreateButton(Action.Items[0].Caption, Action.Id);
					button.Click += new EventHandler(ChoiceActionItem_Click);
					holder.Controls.Add(button);
					button.Attributes["itemname"] = Action.Items[0].Caption;
					button.Enabled = Action.Items[0].Enabled.ResultValue;
					Action.Items[0].Changed += new EventHandler<ChoiceActionItemChangedEventArgs>(item_Changed);
					buttonToChoiceActionItemMap.Add(button, Action.Items[0]);
					captionControl = button;
				}
			}
		}
		private void action_ItemsChanged(object sender, EventArgs e) {
			RebuildContent();
			SynchronizeWithAction();
		}
		private void item_Changed(object sender, ChoiceActionItemChangedEventArgs e) {
			// Any item's enabled change re-applies enabling to all buttons, since each button
			// combines the action's state with its own item's state.
			if(e.ChangedPropertyType == ChoiceActionItemType.Enabled) {
				SetEnabled(Action.Enabled.ResultValue);
			}
			// An item's Active change also re-applies the action's visibility to the whole holder;
			// it does not add or remove that item's button.
			if(e.ChangedPropertyType == ChoiceActionItemType.Active) {
				SetEnabled(Action.Enabled.ResultValue);
				SetVisible(Action.Active.ResultValue);
			}
		}
		private void ChoiceActionItem_Click(object sender, EventArgs e) {
			Action.DoExecute(buttonToChoiceActionItemMap[(ASPxButton)sender]);
		}
		protected override void SetEnabled(bool enabled) {
			foreach(ASPxButton button in buttonToChoiceActionItemMap.GetKeys()) {
				// For example, with the action enabled and an item disabled, that item's button is
				// disabled; with the action disabled, every button is disabled.
				button.Enabled = enabled && buttonToChoiceActionItemMap[button].Enabled.ResultValue;
			}
		}
		protected override void SetVisible(bool visible) {
			holder.Visible = visible;
		}
		protected override void SetCaption(string caption) {
			if(captionControl is ASPxButton) {
				((ASPxButton)captionControl).Text = caption;
			}
			else if(captionControl is Label) {
				((Label)captionControl).Text = caption + ": ";
			}
		}
		protected override void SetToolTip(string toolTip) {
			if(captionControl is Label) {
				((Label)captionControl).ToolTip = toolTip;
			}
			foreach(ASPxButton button in buttonToChoiceActionItemMap.GetKeys()) {
				button.ToolTip = toolTip;
			}
		}
		protected override void SetImage(ImageInfo imageInfo) {
			// The same image is applied to every button, and only when CanShowImages allows it.
			foreach(ASPxButton button in buttonToChoiceActionItemMap.GetKeys()) {
				if(CanShowImages()) {
					ASPxImageHelper.SetImageProperties(button.Image, imageInfo.ImageName);
				}
			}
		}
		protected override void SetConfirmationMessage(string message) {
			foreach(ASPxButton button in buttonToChoiceActionItemMap.GetKeys()) {
				ConfirmationsHelper.SetConfirmationScript(button, message);
			}
		}
		public HorizontalSingleChoiceAsOperationActionItem(SingleChoiceAction action)
			: base(action) {
			// The holder must exist before RebuildContent, which clears its controls straight
			// away; SynchronizeWithAction then fills in the caption and state.
			Action.ItemsChanged += new EventHandler(action_ItemsChanged);
			holder = new PlaceHolder();
			RebuildContent();
			SynchronizeWithAction();
		}
		/// <summary>
		/// Unhooks clicks and item events, and disposes each button while the map still links
		/// buttons to items. It then clears the map, disposes the label and holder, and always
		/// calls the base Dispose.
		/// </summary>
		public override void Dispose() {
			try {
				if(Action != null) {
					Action.ItemsChanged -= new EventHandler(action_ItemsChanged);
				}
				foreach(ASPxButton button in buttonToChoiceActionItemMap.GetKeys()) {
					button.Click -= new EventHandler(ChoiceActionItem_Click);
					buttonToChoiceActionItemMap[button].Changed -= new EventHandler<ChoiceActionItemChangedEventArgs>(item_Changed);
					button.Dispose();
				}
				buttonToChoiceActionItemMap.Clear();
				captionControl = null;
				if(label != null) {
					label.Dispose();
					label = null;
				}
				if(holder != null) {
					holder.Controls.Clear();
					holder.Dispose();
					holder = null;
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
		public override string ClientId {
			get {
				// The first child is the table in the multi-item layout or the single button
				// otherwise; with no items, the result is an empty string.
				if(holder.Controls.Count > 0) {
					return holder.Controls[0].ClientID;
				}
				else {
					return "";
				}
			}
		}
		public override IJScriptTestControl TestControl {
			get { return new JSMultyButtonTestControl(); }
		}
		public SingleChoiceAction Action {
			get { return (SingleChoiceAction)base.Action; }
		}
		public string GetUpdateScript(ControlUpdateReason reason) {
			return JSUpdateScriptHelper.GetControlUpdateScript(holder, Action, reason);
		}
	}

}
