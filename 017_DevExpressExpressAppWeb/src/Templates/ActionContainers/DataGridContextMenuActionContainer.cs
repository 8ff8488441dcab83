/*
 * Collects the selection-dependent actions and, when the grid editor raises GridCommand, runs the
 * SimpleAction whose generated command name matches. SetEditor moves the GridCommand subscription
 * from one editor to another. BuildImageTag supplies IMG markup for button columns, and Dispose
 * clears the actions and detaches from the editor.
 */
using System;
using System.Collections.Generic;
using DevExpress.ExpressApp.Web.Editors.Standard;
using DevExpress.ExpressApp.Templates;
using DevExpress.ExpressApp.Actions;
using DevExpress.ExpressApp.Utils;
using System.Collections.ObjectModel;

namespace DevExpress.ExpressApp.Web.Templates.ActionContainers {
    public class DataGridContextMenuActionContainer : IActionContainer {
        private string name = "PopupMenu";
        private List<ActionBase> actions = new List<ActionBase>();
        private GridListEditor editor;

        /// <summary>
        /// Returns null when no image is found. Otherwise it returns an IMG tag with the caption as
        /// alt text and with backslashes in the URL turned into forward slashes.
        /// </summary>
        public string BuildImageTag(ActionBase action) {
            string result = null;
            ImageInfo imageInfo = ImageLoader.Instance.GetImageInfo(action.ImageName);
            if (!imageInfo.IsEmpty) {
                result = String.Format("<IMG alt='{0}' border='0'", action.Caption);
                result += String.Format(" src='{0}' width={1} height={2}", imageInfo.ImageUrl.Replace('\\', '/'), imageInfo.Width, imageInfo.Height);
                result += "/>";
            }
            return result;
        }
        /// <summary>
        /// Stops at the first action whose command name matches. A match that is not a SimpleAction
        /// ends the search without executing anything.
        /// </summary>
        private void WebPopMenuActionContainer_GridCommand(object source, System.Web.UI.WebControls.DataGridCommandEventArgs e) {
            foreach(ActionBase action in actions) {
                if(DataGridContextMenu.GetCommandName(action)==e.CommandName) {
                    SimpleAction simpleAction = action as SimpleAction;
                    if(simpleAction != null) {
                        simpleAction.DoExecute();
                    }
                    break;
                }
            }
        }
        /// <summary>
        /// The handler is removed from the old editor before it is added to the new one. Passing
        /// null only detaches.
        /// </summary>
        public void SetEditor(GridListEditor value) {
            if(editor!=null) {
                editor.GridCommand -= new System.Web.UI.WebControls.DataGridCommandEventHandler(this.WebPopMenuActionContainer_GridCommand);
            }
            editor = value;
            if(editor!=null) {
                editor.GridCommand += new System.Web.UI.WebControls.DataGridCommandEventHandler(this.WebPopMenuActionContainer_GridCommand);
            }
        }
        public void Dispose() {
            actions.Clear();
            SetEditor(null);
        }
        #region IActionContainer Members

        public string ContainerId{
            get {return name;}
            set {name = value;}
        }

        /// <summary>
        /// Actions whose selection dependency is Independent are never stored, so they never
        /// receive columns.
        /// </summary>
        public void Register(ActionBase action) {
            if(action.SelectionDependencyType != SelectionDependencyType.Independent) {
                actions.Add(action);
            }
        }

        #endregion

        /// <summary>
        /// A read-only view of the live list, so later registrations appear in it.
        /// </summary>
        public ReadOnlyCollection<ActionBase> Actions {
            get {
                return actions.AsReadOnly();
            }
        }

        #region ISupportUpdate Members

        /// <summary>
        /// BeginUpdate and EndUpdate do nothing.
        /// </summary>
        public virtual void BeginUpdate() {
        }

        public virtual void EndUpdate() {
        }

        #endregion
    }
}
