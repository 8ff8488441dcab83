/*
 * Base menu item for the actions holder. Execute forwards to the virtual ServerExecution, which
 * does nothing unless a subclass overrides it, and ClientExecutionScript defaults to null. The
 * test-facing TestCaption, ClientId and TestControl properties each call a virtual method, so
 * subclasses change what tests see by overriding those.
 */
using System;
using DevExpress.Web.ASPxMenu;
using DevExpress.ExpressApp.Actions;
using System.Web.UI;
using System.Web.UI.WebControls;
using DevExpress.Web.ASPxEditors;
using DevExpress.Utils;
using DevExpress.ExpressApp.Utils;
using DevExpress.ExpressApp.Web.TestScripts;

namespace DevExpress.ExpressApp.Web.Templates.ActionContainers {
    [Obsolete("Use the 'ActionContainerHolder' control instead of the 'MenuActionsHolder' one.")]
    public abstract class ExecutableMenuItem : DevExpress.Web.ASPxMenu.MenuItem, IDisposable, ITestable {
        public virtual string ClientExecutionScript {
            get { return null; }
        }
        protected virtual void ServerExecution() {
        }
        public void Execute() {
            ServerExecution();
        }
        public virtual void Dispose() {
        }
        protected virtual string GetTestCaption() {
            return this.Text;
        }
        protected virtual string GetClientId() {
            // Assumes the owning menu is a MenuActionsHolder; under any other menu the cast throws
            // InvalidCastException.
            return ((MenuActionsHolder)Menu).GetItemClientId(this);
        }
        protected virtual IJScriptTestControl GetMenuItemTestControlImpl() {
            return new JSDefaultTestControl();
        }
        public string TestCaption {
            get { return GetTestCaption(); }
        }
        public string ClientId {
            get { return GetClientId(); }
        }
        public IJScriptTestControl TestControl {
            // A new test control object is created on every read.
            get { return GetMenuItemTestControlImpl(); }
        }
    }
}
