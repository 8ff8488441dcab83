/*
 * Builds client-side JavaScript that enables or disables the browser counterpart of a server
 * control so it matches an action's Enabled state. The public GetControlUpdateScript filters by
 * action activity and update reason. The private overload then picks a script by control type, or
 * recurses into child controls when the type is not recognized. Each statement is guarded by a
 * check that the client object exists on window, so the script does nothing for a control that was
 * not rendered. Menu scripts walk the item tree and address items by index path.
 */
using System.Web.UI;
using DevExpress.Web.ASPxMenu;
using DevExpress.Web.ASPxEditors;
using DevExpress.ExpressApp.Utils;
using DevExpress.ExpressApp.Actions;

namespace DevExpress.ExpressApp.Web.Templates.ActionContainers {
	public static class JSUpdateScriptHelper {
		/// <summary>
		/// Targets one menu item by its name rather than by index, so only the item matching that
		/// name changes.
		/// </summary>
		public static string GetASPxMenuItemUpdateScript(ASPxMenuBase menu, string menuItemName, bool enabled) {
			return string.Format("if(window.{0}) {0}.GetItemByName('{1}').SetEnabled({2});", menu.ClientID, menuItemName, enabled ? "true" : "false");
		}
		/// <summary>
		/// The {0} placeholder stands for the menu client ID and is filled once at the end. The
		/// block braces are therefore doubled so that string.Format keeps them. Example: for menu M
		/// with two top items, where the first has one child, the body becomes
		/// M.GetItem(0).SetEnabled(..);M.GetItem(0).GetItem(0).SetEnabled(..);M.GetItem(1).SetEnabled(..);
		/// </summary>
		internal static string GetMenuUpdateScript(ASPxMenuBase menu, bool enabled) {
			string result = "if(window.{0}) {{ ";
			result += GetMenuItemsUpdateScriptTemplate(menu.Items, "{0}", enabled);
			result += "}}";
			return string.Format(result, menu.ClientID);
		}
		/// <summary>
		/// An item is enabled on the client only when both its own ClientEnabled and the passed
		/// flag are true. A disabled action therefore disables every item, while an enabled one
		/// leaves already-disabled items off. The literal {0} parent survives each Format call
		/// because arguments are not reparsed. An empty collection yields an empty string.
		/// </summary>
		private static string GetMenuItemsUpdateScriptTemplate(MenuItemCollection items, string parent, bool enabled) {
			string result = string.Empty;
			for(int i = 0; i < items.Count; i++) {
				string currentItemClientName = string.Format("{0}.GetItem({1})", parent, i);
				result += string.Format("{0}.SetEnabled({1});", currentItemClientName, (items[i].ClientEnabled && enabled) ? "true" : "false");
				result += GetMenuItemsUpdateScriptTemplate(items[i].Items, currentItemClientName, enabled);
			}
			return result;
		}
		private static string GetASPxLabelUpdateScript(ASPxLabel label, bool enabled) {
			return string.Format(" if(window.{0}) {0}.SetEnabled({1});", label.ClientID, enabled ? "true" : "false");
		}
		private static string GetButtonUpdateScript(ASPxButton button, bool enabled) {
			return string.Format("if(window.{0}) {0}.SetEnabled({1});", button.ClientID, enabled ? "true" : "false");
		}
		private static string GetParametrizedActionControlUpdateScript(ParametrizedActionControl parametrizedActionControl, bool enabled) {
			return string.Format("if(window.{0}) {0}.SetEnabled({1});", parametrizedActionControl.ClientID, enabled ? "true" : "false");
		}
		private static string GetDropDownSingleChoiceActionControlUpdateScript(DropDownSingleChoiceActionControlBase dropDownSingleChoiceActionControl, bool enabled) {
			return string.Format("if(window.{0}) {0}.SetEnabled({1});", dropDownSingleChoiceActionControl.ClientID, enabled ? "true" : "false");
		}
		private static string GetTreeSingleChoiceActionControlUpdateScript(TreeSingleChoiceActionControl treeSingleChoiceActionControl, bool enabled) {
			// Toggles both the tree control itself and every item of its inner menu.
			string result = string.Format("if(window.{0}) {0}.SetEnabled({1});", treeSingleChoiceActionControl.ClientID, enabled ? "true" : "false");
			result += GetMenuUpdateScript(treeSingleChoiceActionControl.Menu, enabled);
			return result;
		}
		private static string GetTextBoxUpdateScript(ASPxTextBox textBox, bool enabled) {
			// Text boxes set the input element's disabled attribute directly, so the flag is
			// inverted: enabled yields disabled = false.
			return string.Format("if(window.{0}) {0}.GetInputElement().disabled = {1};", textBox.ClientID, enabled ? "false" : "true");
		}
		private static string GetHyperLinkUpdateScript(ASPxHyperLink link, bool enabled, string href) {
			return string.Empty;
		}
		private static string GetComboBoxUpdateScript(ASPxComboBox comboBox, bool enabled) {
			return string.Format("if(window.{0}) {0}.SetEnabled({1});", comboBox.ClientID, enabled ? "true" : "false");
		}
		/// <summary>
		/// Returns script only for an active action with a non-null control. Because &amp;&amp;
		/// binds tighter than ||, reason Any always produces script, while SelectionChanged
		/// produces it only for selection-dependent actions. Any other reason gives an empty
		/// string.
		/// </summary>
		public static string GetControlUpdateScript(System.Web.UI.Control control, ActionBase action, ControlUpdateReason reason) {
			if(control != null && action != null && action.Active) {
				if(reason == ControlUpdateReason.Any || reason == ControlUpdateReason.SelectionChanged && action.SelectionDependencyType != SelectionDependencyType.Independent) {
					return GetControlUpdateScript(control, action);
				}
			}
			return string.Empty;
		}
		/// <summary>
		/// The branches are tested in order, and the first match wins. MenuActionsHolder, cast to
		/// ASPxMenu, is checked before the broader ASPxMenuBase case. That way a holder updates
		/// only the item named after the action Id rather than all items.
		/// </summary>
		private static string GetControlUpdateScript(System.Web.UI.Control control, ActionBase action) {
			string result = "";
			if(control is ASPxButton) {
				result += GetButtonUpdateScript((ASPxButton)control, action.Enabled);
			} else if(control is ASPxTextBox) {
				result += GetTextBoxUpdateScript((ASPxTextBox)control, action.Enabled);
			} else if(control is ASPxComboBox) {
				result += GetComboBoxUpdateScript((ASPxComboBox)control, action.Enabled);
			} else if(control is ASPxHyperLink) {
				result += GetHyperLinkUpdateScript((ASPxHyperLink)control, action.Enabled, ((ActionUrl)action).UrlFormatString);
			} else if(control is MenuActionsHolder) {
				result += GetASPxMenuItemUpdateScript((ASPxMenu)control, action.Id, action.Enabled);
			} else if(control is ASPxMenuBase) {
				result += GetMenuUpdateScript((ASPxMenuBase)control, action.Enabled);
			} else if(control is ASPxLabel) {
				result += GetASPxLabelUpdateScript((ASPxLabel)control, action.Enabled);
			} else if(control is ParametrizedActionControl) {
				result += GetParametrizedActionControlUpdateScript((ParametrizedActionControl)control, action.Enabled);
			} else if(control is TreeSingleChoiceActionControl) {
				result += GetTreeSingleChoiceActionControlUpdateScript((TreeSingleChoiceActionControl)control, action.Enabled);
			} else if(control is DropDownSingleChoiceActionControlBase) {
				result += GetDropDownSingleChoiceActionControlUpdateScript((DropDownSingleChoiceActionControlBase)control, action.Enabled);
			} else {
				// Unrecognized containers are searched through their children, and the scripts of
				// every recognized descendant are concatenated. On each branch, recursion stops at
				// the first recognized control, so its own children are not visited.
				lock(control.Controls) {
					foreach(System.Web.UI.Control childControl in control.Controls) {
						result += GetControlUpdateScript(childControl, action);
					}
				}
			}
			return result;
		}
	}
}
