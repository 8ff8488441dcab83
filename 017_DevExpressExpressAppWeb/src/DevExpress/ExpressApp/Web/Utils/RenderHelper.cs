/*
 * Helpers for building page controls and their client script. Each RenderHelper factory method
 * creates a DevExpress control and passes it through SetupASPxWebControl, and CreateTable makes a
 * plain table with no padding, spacing or border. WebIdHelper turns model IDs into control IDs.
 * ConfirmationsHelper wraps a message in a JavaScript confirm() and attaches it to a control's
 * click, or to a combo box's selection change, under a static switch that turns every confirmation
 * off.
 */
using System;
using System.Text;
using System.Web.UI;
using System.Web.UI.WebControls;
using DevExpress.ExpressApp.Actions;
using DevExpress.ExpressApp.Web.Editors.ASPx;
using DevExpress.ExpressApp.Web.Layout;
using DevExpress.Web.ASPxClasses;
using DevExpress.Web.ASPxEditors;
using DevExpress.Web.ASPxMenu;

namespace DevExpress.ExpressApp.Web {
	/// <summary>
	/// Creates the web controls the framework uses, set up alike.
	/// </summary>
	public static class RenderHelper {
		/// <summary>
		/// Each Create method calls this, so a control created directly with new does not get these
		/// two settings.
		/// </summary>
		public static void SetupASPxWebControl(ASPxWebControl control) {
			control.EnableDefaultAppearance = true;
			control.EnableClientSideAPI = true;
		}
		public static ASPxButtonEx CreateASPxButton() {
			ASPxButtonEx result = new ASPxButtonEx();
			SetupASPxWebControl(result);
			return result;
		}
		public static ASPxCheckBox CreateASPxCheckBox() {
			ASPxCheckBox result = new ASPxCheckBox();
			SetupASPxWebControl(result);
			return result;
		}
		public static ASPxComboBoxEx CreateASPxComboBox() {
			ASPxComboBoxEx result = new ASPxComboBoxEx();
			SetupASPxWebControl(result);
			return result;
		}
		public static ASPxHyperLink CreateASPxHyperLink() {
			ASPxHyperLink result = new ASPxHyperLink();
			SetupASPxWebControl(result);
			return result;
		}
		public static ASPxImage CreateASPxImage() {
			ASPxImage result = new ASPxImage();
			SetupASPxWebControl(result);
			return result;
		}
		public static ASPxLabel CreateASPxLabel() {
			ASPxLabel result = new ASPxLabel();
			SetupASPxWebControl(result);
			return result;
		}
		public static ASPxMenu CreateASPxMenu() {
			ASPxMenu result = new ASPxMenu();
			SetupASPxWebControl(result);
			return result;
		}
		public static ASPxPageControlEx CreateASPxPageControl() {
			ASPxPageControlEx result = new ASPxPageControlEx();
			SetupASPxWebControl(result);
			return result;
		}
		public static ASPxTextBox CreateASPxTextBox() {
			ASPxTextBox result = new ASPxTextBox();
			SetupASPxWebControl(result);
			return result;
		}
		public static Table CreateTable() {
			Table result = new Table();
			result.CellPadding = 0;
			result.CellSpacing = 0;
			result.BorderWidth = 0;
			return result;
		}
		/// <summary>
		/// Includes the ClientID so each button gets its own function name, for example
		/// "ForceButtonClick_ctl00_Save" for ClientID "ctl00_Save".
		/// </summary>
		public static string GetForceButtonClickFunctionName(Control button) {
			return "ForceButtonClick_" + button.ClientID;
		}
		/// <summary>
		/// A client function that clicks the button when Enter is pressed in an editor.
		/// </summary>
		public static string GetForceButtonClickFunctionBody(Control button) {
			// Accepts either DevExpress event args that carry htmlEvent or a raw DOM event. On key
			// code 13 it cancels the default action, stops the server round trip and calls DoClick
			// on the client object window[ClientID]; other keys pass through untouched.
			return "function " + GetForceButtonClickFunctionName(button) + "(e) { var ev = e.htmlEvent || e; if(ev && ev.keyCode == 13) { if(ev.preventDefault) ev.preventDefault(); e.processOnServer = false; var b = window['" + button.ClientID + "']; if(b && b.DoClick) b.DoClick(); } }";
		}
	}
	/// <summary>
	/// Control IDs made from model IDs: characters an ID may not hold become '_'.
	/// </summary>
	public static class WebIdHelper {
		/// <summary>
		/// Null and empty IDs come back unchanged. Every character that is not a letter, digit or
		/// '_' becomes '_', and if the result starts with something other than a letter or '_', a
		/// '_' is prefixed. Examples: "Order.Save" gives "Order_Save", "1Item" gives "_1Item", and
		/// "-x" gives "_x" with no extra prefix. Distinct IDs can collide, since "a.b" and "a-b"
		/// both give "a_b".
		/// </summary>
		public static string GetCorrectedId(string id) {
			if(string.IsNullOrEmpty(id)) {
				return id;
			}
			StringBuilder result = new StringBuilder(id.Length);
			foreach(char c in id) {
				result.Append(char.IsLetterOrDigit(c) || c == '_' ? c : '_');
			}
			if(!char.IsLetter(result[0]) && result[0] != '_') {
				result.Insert(0, '_');
			}
			return result.ToString();
		}
		public static string GetCorrectedActionId(ActionBase action) {
			return GetCorrectedId(action.Id);
		}
		/// <summary>
		/// The prefix and suffix are corrected together with the node's ID attribute; prefix
		/// "Item", ID "First Name" and suffix "" give "ItemFirst_Name".
		/// </summary>
		public static string GetCorrectedLayoutItemId(DictionaryNode itemInfo, string prefix, string suffix) {
			return GetCorrectedId(prefix + itemInfo.GetAttributeValue("ID") + suffix);
		}
	}
	/// <summary>
	/// The client-side confirmation of an action: a confirm() around its click.
	/// </summary>
	public static class ConfirmationsHelper {
		/// <summary>
		/// Static, so a change affects every application and session in the process.
		/// </summary>
		static bool isConfirmationsEnabled = true;
		public static bool IsConfirmationsEnabled {
			get { return isConfirmationsEnabled; }
			set { isConfirmationsEnabled = value; }
		}
		public static string GetConfirmationScript(string message) {
			// ToJSString makes the message a JavaScript string literal, so quotes inside the
			// message cannot end the confirm() call.
			return "confirm(" + DevExpress.Web.ASPxClasses.Internal.RenderUtils.ToJSString(message) + ")";
		}
		/// <summary>
		/// Asks the message before the control's click (or selection) goes to the server; no
		/// confirmation when the message is empty or confirmations are off.
		/// </summary>
		public static void SetConfirmationScript(WebControl control, string message) {
			// The script is null when confirmations are off or the message is empty, and a null
			// script clears the handler below.
			string script = IsConfirmationsEnabled && !string.IsNullOrEmpty(message) ? "if(!" + GetConfirmationScript(message) + ") { e.processOnServer = false; return; }" : null;
			ASPxWebControl aspxControl = control as ASPxWebControl;
			if(aspxControl != null) {
				// Assigns the handler outright, replacing any SelectedIndexChanged or Click
				// handler set on the control before.
				if(aspxControl is ASPxComboBox) {
					aspxControl.ClientSideEvents.SelectedIndexChanged = script == null ? null : "function(s, e) { " + script + " }";
				}
				else {
					aspxControl.ClientSideEvents.Click = script == null ? null : "function(s, e) { " + script + " }";
				}
			}
			else if(script != null) {
				// For controls outside the DevExpress suite, the onclick attribute returns the
				// answer of confirm(), and a false answer cancels the click.
				control.Attributes["onclick"] = "return " + GetConfirmationScript(message) + ";";
			}
			else {
				// Removes the onclick attribute whatever set it, not only one written here.
				control.Attributes.Remove("onclick");
			}
		}
	}
}
