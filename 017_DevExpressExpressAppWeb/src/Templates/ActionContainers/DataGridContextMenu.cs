/*
 * Adds per-row action columns to an ASP.NET DataGrid. CreateActionItems stores the list view's
 * GridListEditor and key property name, then subscribes to ControlsCreated. When that event fires,
 * the handler unsubscribes itself and calls CreatePopupMenu. CreatePopupMenu prepends a hyperlink
 * column for each ActionUrl and a button column for each SimpleAction or PopupWindowShowAction,
 * and records the button columns in actionColumns. During binding, ItemDataBoundHandler uses that
 * map to set each row button's visibility, test caption, and confirmation or popup script.
 * UnlinkGrid runs before every rebuild and again on Dispose, so the grid handler is never attached
 * twice.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Web;
using System.Web.UI.WebControls;
using DevExpress.ExpressApp.Editors;
using DevExpress.ExpressApp.Web.Editors.Standard;
using DevExpress.ExpressApp.Templates;
using DevExpress.ExpressApp.Actions;
using DevExpress.ExpressApp.Web.Controls;
using DevExpress.Persistent.Base;
using DevExpress.ExpressApp.DC;

namespace DevExpress.ExpressApp.Web.Templates.ActionContainers {
    public class DataGridContextMenu : ListEditorContextMenuBase<DataGridContextMenuActionContainer> {
        /// <summary>
        /// Holds the name of the list view type's KeyMember, or an empty string when the type has
        /// none. An empty name suppresses every button column.
        /// </summary>
        private string keyPropertyName;
        private GridListEditor editor;
        private DataGrid dataGrid;
        /// <summary>
        /// Only ButtonColumns are stored here, which is why the row handler can enumerate the keys
        /// as ButtonColumn without a failed cast.
        /// </summary>
        private Dictionary<DataGridColumn, ActionBase> actionColumns;
        private void ItemDataBoundHandler(object sender, DataGridItemEventArgs e) {
            object currentObject = e.Item.DataItem;
            // Rows without a data item, such as header and footer rows, are skipped.
            if(currentObject != null) {
                ITypeInfo typeInfo = XafTypesInfo.Instance.FindTypeInfo(currentObject.GetType());
                IMemberInfo keyMemberInfo = typeInfo.DefaultMember;
                foreach(ButtonColumn columnMemberInfo in actionColumns.Keys) {
                    // This fallback runs only while no key member has been found. The lookup from
                    // the first column therefore sticks for the remaining columns of the row.
                    if(keyMemberInfo == null) {
                        keyMemberInfo = typeInfo.FindMember(columnMemberInfo.DataTextField);
                    }
                    // The cell index comes from the column's current position in the grid.
                    // Controls[0] is the button that the ButtonColumn rendered in that cell.
                    TableCell cell = e.Item.Cells[((DataGrid)sender).Columns.IndexOf(columnMemberInfo)];
                    WebControl control = (WebControl)(object)(cell.Controls[0]);
                    ActionBase action = actionColumns[columnMemberInfo];

                    control.Visible = GetRowActionActivity(action, currentObject);
                    control.Attributes["testaction"] = action.Caption;
                    // The confirmation text is used as a format string with the key value as {0}.
                    // For example, "Delete {0}?" with a key value of "Order 5" becomes "Delete
                    // Order 5?". The result is empty when the action has no message.
                    string confirmationMessage = !String.IsNullOrEmpty(action.ConfirmationMessage) ? string.Format(action.ConfirmationMessage, keyMemberInfo.GetValue(currentObject)) : string.Empty;
                    // Popup actions build their script on the client. An optional confirm check
                    // returns false when the user cancels, then the window-opening script runs
                    // with "obj=<key value>". The trailing "return false;" stops the postback.
                    PopupWindowShowAction popupAction = action as PopupWindowShowAction;
                    if (popupAction != null) {
                        // The popup key comes from the column's DataTextField, which is the key
                        // property, and not from keyMemberInfo, which may be the default member.
                        IMemberInfo currentKeyMemberInfo = typeInfo.FindMember(columnMemberInfo.DataTextField);
                        if(ConfirmationsHelper.IsConfirmationsEnabled && !string.IsNullOrEmpty(confirmationMessage)){
                            ((LinkButton)control).OnClientClick = "if(!"+ ConfirmationsHelper.GetConfirmationScript(confirmationMessage) + ")" + "return false;";
                        }
                        ((LinkButton)(object)control).OnClientClick = ((LinkButton)(object)control).OnClientClick + ((WebApplication)(popupAction.Application)).PopupWindowManager.GenerateOpeningScript(control, popupAction, true, "obj=" + currentKeyMemberInfo.GetValue(currentObject).ToString()) + "; return false;";
                    }
                    else {
                        // Actions other than popups get their confirmation through the helper,
                        // which is called even when the message is empty.
                        ConfirmationsHelper.SetConfirmationScript(control, confirmationMessage);
                    }
                }
            }
        }
       
        /// <summary>
        /// Only passes the editor to the base class. The grid and its columns are wired later, in
        /// CreatePopupMenu.
        /// </summary>
        public DataGridContextMenu(DevExpress.ExpressApp.Editors.ListEditor editror)
            : base(editror) {
        }
        /// <summary>
        /// Detaches the row handler and discards the column-to-action map. This makes the object
        /// safe to rebuild or dispose more than once.
        /// </summary>
        private void UnlinkGrid() {
            if (dataGrid != null) {
                dataGrid.ItemDataBound -= this.ItemDataBoundHandler;
                dataGrid = null;
            }
            if(actionColumns!=null) {
                actionColumns.Clear();
            }
            actionColumns = null;
        }
        /// <summary>
        /// Disposing the containers also detaches their GridCommand handlers from the editor.
        /// </summary>
        public override void Dispose() {
            if (editor != null) {
                editor.ControlsCreated -= new EventHandler(editor_ControlsCreated);
                editor = null;
            }
            foreach (DataGridContextMenuActionContainer container in Containers) {
                container.Dispose();
            }
            UnlinkGrid();
        }
       
        /// <summary>
        /// Inside this method, the keyPropertyName parameter shadows the field of the same name.
        /// </summary>
        public void CreatePopupMenu(DataGrid grid, ActionBase defaultAction, string keyPropertyName) {
            UnlinkGrid();
            dataGrid = grid;
            actionColumns = new Dictionary<DataGridColumn, ActionBase>();
            dataGrid.ItemDataBound += new DataGridItemEventHandler(this.ItemDataBoundHandler);

            List<DataGridColumn> newColumns = new List<DataGridColumn>();
            DataGridColumn ColumnTemplate;
            foreach (DataGridContextMenuActionContainer container in Containers) {
                foreach (ActionBase actionInfo in container.Actions) {
                    // Only actions that pass IsActionVisibleInContextMenu against
                    // ProcessSelectedItemAction get a column.
                    if (IsActionVisibleInContextMenu(ProcessSelectedItemAction, actionInfo)) {
                        // A URL action becomes a hyperlink column. Its URL is built from the
                        // action's field and format string, and it opens in a new window
                        // ("_blank") when OpenInNewWindow is set.
                        if (actionInfo is ActionUrl) {
                            ActionUrl actionUrl = (ActionUrl)actionInfo;
                            HyperLinkColumn hyperLinkColumn = new HyperLinkColumn();
                            ColumnTemplate = hyperLinkColumn;
                            hyperLinkColumn.DataTextField = keyPropertyName;
                            hyperLinkColumn.DataTextFormatString = actionInfo.Caption;
                            hyperLinkColumn.Target = actionUrl.OpenInNewWindow ? "_blank" : "";
                            hyperLinkColumn.DataNavigateUrlField = actionUrl.UrlFieldName;
                            hyperLinkColumn.DataNavigateUrlFormatString = actionUrl.UrlFormatString;
                            hyperLinkColumn.DataTextFormatString = actionInfo.Caption;
                        } else if ((actionInfo is SimpleAction || actionInfo is PopupWindowShowAction) &&
                                   !string.IsNullOrEmpty(keyPropertyName)) {
                            ButtonColumn buttonColumn = new ButtonColumn();
                            ColumnTemplate = buttonColumn;
                            actionColumns.Add(ColumnTemplate, actionInfo);
                            // This command name is the string that
                            // DataGridContextMenuActionContainer compares with the grid command to
                            // find the action.
                            buttonColumn.CommandName = GetCommandName(actionInfo);
                            buttonColumn.DataTextField = keyPropertyName;
                            string imageTag = container.BuildImageTag(actionInfo);
                            // With no image, the button is a link showing the caption. Otherwise
                            // the IMG markup becomes the button text and ButtonType keeps its
                            // default.
                            if (String.IsNullOrEmpty(imageTag)) {
                                buttonColumn.ButtonType = ButtonColumnType.LinkButton;
                                buttonColumn.DataTextFormatString = actionInfo.Caption;
                            } else {
                                buttonColumn.DataTextFormatString = imageTag;
                            }
                        } else {
                            continue;
                        }
                        // Both header and item cells are given a width of 1 pixel and context-menu
                        // CSS classes.
                        ColumnTemplate.HeaderStyle.CssClass = "ContextMenuHeader";
                        ColumnTemplate.HeaderStyle.Width = Unit.Pixel(1);
                        ColumnTemplate.ItemStyle.CssClass = "ContextMenuItem";
                        ColumnTemplate.ItemStyle.Width = Unit.Pixel(1);
                        newColumns.Add(ColumnTemplate);
                    }
                }
            }
            // The columns are inserted at index 0 in reverse order, which keeps their order and
            // places them before the existing columns. For example, A and B before X: inserting B
            // gives B,X, then inserting A gives A,B,X.
            for(int i = newColumns.Count-1; i>=0; i--) {
                dataGrid.Columns.AddAt(0, newColumns[i]);
            }
        }
        /// <summary>
        /// The handler unsubscribes first, so each subscription builds the menu only once.
        /// </summary>
        private void editor_ControlsCreated(object sender, EventArgs e) {
            editor.ControlsCreated -= new EventHandler(editor_ControlsCreated);
            CreatePopupMenu(editor.Grid, ProcessSelectedItemAction, keyPropertyName);
        }

        /// <summary>
        /// The direct cast throws if the view's editor is not a GridListEditor. When context is
        /// null, the editor field keeps its earlier value, and the containers receive that value.
        /// </summary>
        public override void CreateActionItems(IFrameTemplate parent, ListView context, ICollection<IActionContainer> contextContainers) {
            if (context != null) {
                editor = (GridListEditor)context.Editor;
                if (context.ObjectTypeInfo.KeyMember != null) {
                    keyPropertyName = context.ObjectTypeInfo.KeyMember.Name;
                }
                else {
                    keyPropertyName = string.Empty;
                }
                editor.ControlsCreated += new EventHandler(editor_ControlsCreated);
            }
            base.CreateActionItems(parent, context, contextContainers);
            foreach (DataGridContextMenuActionContainer container in Containers) {
                container.SetEditor(editor);
            }
        }
        /// <summary>
        /// Combines the action Id with its hash code, so "Delete" with a hash of 12345 gives
        /// "Delete12345". This makes command names unique per action instance.
        /// </summary>
        public static string GetCommandName(ActionBase action) {
            return action.Id + action.GetHashCode().ToString();
        }
    }
}
