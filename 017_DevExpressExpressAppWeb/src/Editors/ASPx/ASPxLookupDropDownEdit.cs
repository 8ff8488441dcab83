/*
 * Builds a composite lookup control from a one-row table: a combo box, then an Add button, then a
 * Clear button. It answers ASP.NET client callbacks by raising its Callback event and then
 * returning the combo's items as one delimited string. OnPreRender sets the Add button's state and
 * the Clear button's script from the ReadOnly and AddingEnabled settings. Render makes sure that
 * step has run and registers the three child client IDs for event validation.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.ComponentModel;
using DevExpress.Web.ASPxEditors;
using DevExpress.Web.ASPxClasses;

namespace DevExpress.ExpressApp.Web.Editors.ASPx {
	/// <summary>
	/// Carries the raw callback argument string from the client to Callback subscribers.
	/// </summary>
	public class CallbackEventArgs : EventArgs {
		public string Argument;
		public CallbackEventArgs(string argument) {
			Argument = argument;
		}
	}
	[ToolboxItem(false)]
	public class ASPxLookupDropDownEdit : Table, ICallbackEventHandler, INamingContainer {
		/// <summary>
		/// Kept separately so OnPreRender can reapply it to the Add button each request.
		/// </summary>
		private bool addingEnabled;
		private ASPxButtonEx addButton;
		private ASPxButtonEx clearButton;
		private ASPxComboBoxEx dropDown;
		/// <summary>
		/// Set by OnPreRender, so Render knows whether that step has already run.
		/// </summary>
		private bool isPrerendered;
		public event EventHandler<CallbackEventArgs> Callback;
		protected override void Render(HtmlTextWriter writer) {
			// When PreRender has not run for this control, it is run here so the button state and
			// the Clear script are still set before output.
			if (!isPrerendered) {
				OnPreRender(EventArgs.Empty);
			}
			this.Page.ClientScript.RegisterForEventValidation(clearButton.ClientID);
			this.Page.ClientScript.RegisterForEventValidation(addButton.ClientID);
			this.Page.ClientScript.RegisterForEventValidation(dropDown.ClientID);
			base.Render(writer);
		}
		protected override void OnPreRender(EventArgs e) {
			isPrerendered = true;
			if (!ReadOnly) {
				// On ASPxButtonEx this only sets ClientEnabled.
				addButton.Enabled = addingEnabled;
				// The Clear script stops server processing and selects index 0 of the combo. It
				// posts back only when the combo has AutoPostBack on.
				clearButton.ClientSideEvents.Click =
@"function (s, e) {
						e.processOnServer = false; 
						aspxGetControlCollection().Get('" + dropDown.ClientID +
@"').SetSelectedIndex(0);
						" + (dropDown.AutoPostBack ? "s.SendPostBack('');" : "") + @"
					}";
			}
			else {
				// In read-only mode neither button is shown, so no client scripts are attached.
				clearButton.Visible = false;
				addButton.Visible = false;
			}
			base.OnPreRender(e);
		}
		/// <summary>
		/// Each button falls back to caption text when no image resolves for its image name.
		/// </summary>
		public ASPxLookupDropDownEdit() {
			clearButton = RenderHelper.CreateASPxButton();
			clearButton.ID = "Clear";
			clearButton.ToolTip = "Clear";
			clearButton.CssClass = "xafLookupButton";
			ASPxImageHelper.SetImageProperties(clearButton.Image, "Editor_Clear");
			if (clearButton.Image.IsEmpty) {
				clearButton.Text = "Clear";
			}
			addButton = RenderHelper.CreateASPxButton();
			addButton.ToolTip = "Add";
			addButton.ID = "Add";
			addButton.Attributes["testnewwindow"] = "true";
			addButton.CssClass = "xafLookupButton";
			ASPxImageHelper.SetImageProperties(addButton.Image, "Editor_Add");
			if (addButton.Image.IsEmpty) {
				addButton.Text = "Add...";
			}
			dropDown = RenderHelper.CreateASPxComboBox();
			dropDown.ID = "DropDown";
			dropDown.Width = Unit.Percentage(100);
			// Cell 0 takes the full width and holds the combo. Cells 1 and 2 stay right-aligned
			// and hold Add and Clear.
			CellPadding = 0;
			CellSpacing = 0;
			Rows.Add(new TableRow());
			Rows[0].Cells.Add(new TableCell());
			Rows[0].Cells.Add(new TableCell());
			Rows[0].Cells.Add(new TableCell());
			Rows[0].Cells[0].Width = Unit.Percentage(100);
			Rows[0].Cells[0].Attributes["align"] = "left";
			Rows[0].Cells[0].Attributes["valign"] = "middle";
			Rows[0].Cells[0].Controls.Add(dropDown);
			Rows[0].Cells[1].Attributes["align"] = "right";
			Rows[0].Cells[1].Attributes["valign"] = "middle";
			Rows[0].Cells[1].Controls.Add(addButton);
			Rows[0].Cells[2].Attributes["align"] = "right";
			Rows[0].Cells[2].Attributes["valign"] = "middle";
			Rows[0].Cells[2].Controls.Add(clearButton);
		}
		/// <summary>
		/// Produces a JavaScript call expression that takes this control's UniqueID and the combo's
		/// AutoPostBack flag as a literal true or false.
		/// </summary>
		public string GetProcessNewObjFunction() {
			return "xafDropDownLookupProcessNewObject('" + UniqueID + "', " + (dropDown.AutoPostBack ? "true" : "false") + ")";
		}
		/// <summary>
		/// Wraps the given script in a click handler that marks the event handled and keeps it off
		/// the server.
		/// </summary>
		public void SetClientScript(string value) {
			if (addButton.Enabled) {
				addButton.ClientSideEvents.Click = "function(sender, e) { " + value + "; e.handled = true; e.processOnServer = false; }";
			}
		}
		public ASPxComboBoxEx DropDown {
			get { return dropDown; }
		}
		public string SelectedItem {
			get {
				if (dropDown.SelectedItem == null) {
					return null;
				}
				else {
					return dropDown.SelectedItem.Text;
				}
			}
		}
		/// <summary>
		/// Read-only also disables the combo, so one setting covers both the look and the
		/// behaviour.
		/// </summary>
		public bool ReadOnly {
			get { return dropDown.ReadOnly; }
			set {
				dropDown.ReadOnly = value;
				dropDown.Enabled = !value;
			}
		}
		/// <summary>
		/// Turning adding off also hides the Add button's table cell, so no empty column is left.
		/// </summary>
		public bool AddingEnabled {
			get { return addingEnabled; }
			set {
				addingEnabled = value;
				if (addButton != null) {
					addButton.Enabled = addingEnabled;
					addButton.Visible = addingEnabled;
					addButton.Parent.Visible = addingEnabled;
				}
			}
		}
		/// <summary>
		/// Each item is written as text&lt;value, with a trailing &lt; when it is selected, and
		/// items are joined by |. For example, items A/1 (selected) and B/2 give A&lt;1&lt;|B&lt;2.
		/// The combo's ClientID and &gt;&lt; go in front. Only the text is HTML-attribute-encoded.
		/// </summary>
		public string GetCallbackResult() {
			StringBuilder result = new StringBuilder();
			foreach (ListEditItem item in dropDown.Items) {
				result.AppendFormat("{0}<{1}{2}|",
					HttpUtility.HtmlAttributeEncode(item.Text),
					item.Value,
					(dropDown.SelectedItem == item ? "<" : "")
				);
			}
			// Drops the trailing | after the last item; with no items nothing is removed.
			if (result.Length > 0) {
				result.Remove(result.Length - 1, 1);
			}
			return string.Format("{0}><{1}", dropDown.ClientID, result.ToString());
		}
		/// <summary>
		/// ASP.NET calls this before GetCallbackResult, so a subscriber can refill the combo and
		/// have the new items returned in the same callback.
		/// </summary>
		public void RaiseCallbackEvent(string eventArgument) {
			if (Callback != null) {
				Callback(this, new CallbackEventArgs(eventArgument));
			}
		}
	}
}
