/*
 * Collects actions for one container ID and forwards each new one to a shared
 * RibbonActionRegistrator, which also receives the BeginUpdate and EndUpdate calls. Unhandled
 * exceptions from registered actions are raised as WinForms thread exceptions, except for popup
 * window actions. Dispose detaches those exception handlers and drops the list.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using DevExpress.ExpressApp.Actions;
using DevExpress.ExpressApp.Templates;
using System.Collections.ObjectModel;

namespace DevExpress.ExpressApp.RibbonUI.Win.Templates.ActionContainers {
    public class RibbonActionContainer : IActionContainer, ISupportUpdate, IDisposable {
        private List<ActionBase> actions = new List<ActionBase>();
        private RibbonActionRegistrator actionRegistrator;
        private string containerId;
        public RibbonActionContainer(RibbonActionRegistrator actionRegistrator, string containerId) {
            this.actionRegistrator = actionRegistrator;
            this.containerId = containerId;
        }
        private void action_OnException(object sender, HandleExceptionEventArgs e) {
            // PopupWindowShowAction exceptions and ones already handled are left to other
            // handlers; all others go to Application.OnThreadException and are marked handled.
            if(!e.Handled && !(sender is PopupWindowShowAction)) {
                Application.OnThreadException(e.Exception);
                e.Handled = true;
            }
        }
        public RibbonActionRegistrator ActionRegistrator {
            get { return actionRegistrator; }
        }
        #region IActionContainer Members
        public string ContainerId {
            get {
                return containerId;
            }
            set {
                containerId = value;
            }
        }
        public void Register(ActionBase action) {
            // Registering the same action twice is ignored, so it gets one handler and one
            // registrator call.
            if(!actions.Contains(action)) {
                actions.Add(action);
                action.HandleException += new EventHandler<HandleExceptionEventArgs>(action_OnException);
                actionRegistrator.RegisterAction(action);
            }
        }
        public ReadOnlyCollection<ActionBase> Actions {
            // Each call wraps the live list in a new read-only view, so later registrations show
            // through an earlier view.
            get { return new ReadOnlyCollection<ActionBase>(actions); }
        }
        #endregion
        #region ISupportUpdate Members
        public void BeginUpdate() {
            actionRegistrator.BeginUpdate();
        }
        public void EndUpdate() {
            actionRegistrator.EndUpdate();
        }
        #endregion
        #region IDisposable Members
        public void Dispose() {
            if(actions != null) {
                foreach(ActionBase a in actions) {
                    // A new delegate for the same method and target compares equal, so this
                    // removes the handler added in Register.
                    a.HandleException -= new EventHandler<HandleExceptionEventArgs>(action_OnException);
                }
                actions.Clear();
                // Nulling the list makes a second Dispose skip the loop.
                actions = null;
            }
        }
        #endregion
    }
}
