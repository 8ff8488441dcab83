/*
 * Collects actions for a grid row's context menu. Register keeps only actions whose
 * SelectionDependencyType is not Independent. Actions returns a read-only view of that list, and
 * Dispose empties it. BeginUpdate and EndUpdate do nothing here, but subclasses can override them.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

using DevExpress.ExpressApp.Actions;
using DevExpress.ExpressApp.Templates;

namespace DevExpress.ExpressApp.Web.Editors.ASPx {
    public class ASPxGridViewContextMenuActionContainer: IActionContainer, ISupportUpdate, IDisposable {
        /// <summary>
        /// Default container id, which can be replaced through ContainerId.
        /// </summary>
        private string name = "PopupMenu";
        private List<ActionBase> actions = new List<ActionBase>();
        public ASPxGridViewContextMenuActionContainer() {
        }
        #region IDisposable Members

        public void Dispose() {
            actions.Clear();
        }

        #endregion
        public string ContainerId {
            get { return name; }
            set { name = value; }
        }
        public void Register(ActionBase action) {
            if (action.SelectionDependencyType != SelectionDependencyType.Independent) {
                actions.Add(action);
            }
        }
        public ReadOnlyCollection<ActionBase> Actions {
            get { return actions.AsReadOnly(); }
        }
        #region ISupportUpdate Members

        public virtual void BeginUpdate() {
        }

        public virtual void EndUpdate() {
        }

        #endregion
    }
}
