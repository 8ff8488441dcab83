/*
 * A grid control that holds back data binding with a Locker until the page lifecycle is ready for
 * it. The constructor locks binding. DataBind registers a "DataBind" call with the locker, and
 * when the lock is released with that call pending, locker_LockedChanged runs DataBind again.
 * OnLoad binds and unlocks, then marks the selection as loaded and raises SelectionLoaded. Render
 * and callback results make sure pre-render has run, which sends the number of visible non-group
 * rows to the client as cpVisibleRowCount. Row-click postbacks pass through RowClick, and a
 * handler can stop the argument from reaching the base grid.
 */
using System;
using DevExpress.ExpressApp.Web;
using DevExpress.ExpressApp.Utils;
using DevExpress.Web.ASPxGridView;
using System.Web.UI.WebControls;
using System.ComponentModel;
using DevExpress.Web.ASPxClasses.Internal;
using System.Web.UI;

namespace DevExpress.ExpressApp.Web.Editors.ASPx {
    [ToolboxItem(false)]
    public class ASPxGridControl : ASPxGridView, IPostBackEventHandler {
        private Locker locker;
        private bool isPrerendered;
        private bool isSelectionLoaded;
        private bool isInBinding;
        private object newObject;
        /// <summary>
        /// Binding happens only when the locker is released and the control sits on a page.
        /// </summary>
        private bool CanBind {
            get {
                return !locker.Locked && (Page != null);
            }
        }
        internal bool IsSelectionLoaded {
            get { return isSelectionLoaded; }
        }
        internal void LockBinding() {
            locker.Lock();
        }
        internal void UnlockBinding() {
            locker.Unlock();
        }
        /// <summary>
        /// Counts only data rows among the visible rows. For example, two expanded groups with
        /// three rows each give VisibleRowCount 8 and a result of 6.
        /// </summary>
        private int GetDataRowCount() {
            int result = 0;
            for (int i = 0; i < VisibleRowCount; i++) {
                if (!IsGroupRow(i)) {
                    result++;
                }
            }
            return result;
        }
        protected virtual void OnScriptBlockRegistering(ScriptBlockRegisteringEventArgs e) {
            if (ScriptBlockRegistering != null) {
                ScriptBlockRegistering(this, e);
            }
        }
        /// <summary>
        /// At this point the constructor's lock is still held, so DataBind only records a pending
        /// call. UnlockBinding then releases the lock, the pending bind runs through
        /// locker_LockedChanged, and only after that is the selection reported as loaded.
        /// </summary>
        protected override void OnLoad(EventArgs e) {
            base.OnLoad(e);
            DataBind();
            UnlockBinding();
            OnSelectionLoaded();
        }
        protected virtual void OnSelectionLoaded() {
            isSelectionLoaded = true;
            if (SelectionLoaded != null) {
                SelectionLoaded(this, EventArgs.Empty);
            }
        }
        protected virtual void OnRowClick(RowClickEventArgs e) {
            if (RowClick != null) {
                RowClick(this, e);
            }
        }
        /// <summary>
        /// The isPrerendered flag lets Render and GetCallbackResult run this step themselves when
        /// the page's normal pre-render stage has not reached the grid.
        /// </summary>
        protected override void OnPreRender(EventArgs e) {
            isPrerendered = true;
            JSProperties["cpVisibleRowCount"] = GetDataRowCount();
            base.OnPreRender(e);
        }
        protected override void Render(HtmlTextWriter writer) {
            if (!isPrerendered) OnPreRender(EventArgs.Empty);
            base.Render(writer);
        }
        /// <summary>
        /// Subscribers can add a script, which is registered under the key "ColumnsTestControls". A
        /// null or empty script registers nothing.
        /// </summary>
        protected override void RegisterScriptBlocks() {
            base.RegisterScriptBlocks();
            ScriptBlockRegisteringEventArgs e = new ScriptBlockRegisteringEventArgs();
            OnScriptBlockRegistering(e);
            if (!string.IsNullOrEmpty(e.Script)) {
                RegisterScriptBlock("ColumnsTestControls", RenderUtils.GetScriptHtml(e.Script));
            }
        }
        /// <summary>
        /// Binding stays locked while the callback result is built, so any DataBind call made
        /// meanwhile is deferred. The finally block unlocks, which can replay a pending bind after
        /// the result exists.
        /// </summary>
        protected override object GetCallbackResult() {
            try {
                LockBinding();
                if (!isPrerendered) OnPreRender(EventArgs.Empty);
                return base.GetCallbackResult();
            } finally {
                UnlockBinding();
            }
        }
        /// <summary>
        /// The call is registered with the locker before CanBind is checked, so a bind refused
        /// while locked can be replayed on unlock. Inside, the grid locks itself so that DataBind
        /// calls made from base.DataBind are deferred as well.
        /// </summary>
        public override void DataBind() {
            locker.Call("DataBind");
            if (CanBind) {
                try {
                    isInBinding = true;
                    LockBinding();
                    base.DataBind();
                } finally {
                    UnlockBinding();
                    isInBinding = false;
                }
            }
        }
        /// <summary>
        /// Starts locked, so no binding happens before OnLoad releases the lock.
        /// </summary>
        public ASPxGridControl()
            : base() {
            locker = new Locker();
            locker.LockedChanged += new EventHandler<LockedChangedEventArgs>(locker_LockedChanged);
            LockBinding();
        }
        /// <summary>
        /// Reacts only to an unlock that has a "DataBind" call pending.
        /// </summary>
        private void locker_LockedChanged(object sender, LockedChangedEventArgs e) {
            if (!e.Locked && e.PendingCalls.Contains("DataBind")) {
                DataBind();
            }
        }
        /// <summary>
        /// If a RowClick handler sets Handled, the base grid receives an empty argument instead of
        /// the original one.
        /// </summary>
        void IPostBackEventHandler.RaisePostBackEvent(string eventArgument) {
            RowClickEventArgs e = new RowClickEventArgs(eventArgument);
            OnRowClick(e);
            if (e.Handled) {
                base.RaisePostBackEvent(String.Empty);
            } else {
                base.RaisePostBackEvent(eventArgument);
            }
        }
        /// <summary>
        /// Setting this to null also cancels any edit in progress.
        /// </summary>
        public object NewObject {
            get { return newObject; }
            set { 
                newObject = value;
                if(newObject == null) {
                    CancelEdit();
                }
            }
        }
        internal event EventHandler<ScriptBlockRegisteringEventArgs> ScriptBlockRegistering;
        public event EventHandler<RowClickEventArgs> RowClick;
        public event EventHandler<EventArgs> SelectionLoaded;
    }
    /// <summary>
    /// Carries the raw postback argument of a row click. Handled lets handlers suppress it.
    /// </summary>
    public class RowClickEventArgs : HandledEventArgs {
        private string args;
        public string Args {
            get { return args; }
            set { args = value; }
        }
        public RowClickEventArgs(string args) {
            this.args = args;
        }
    }
    public class ScriptBlockRegisteringEventArgs : EventArgs {
        private string script;
        public string Script {
            get { return script; }
            set { script = value; }
        }
    }
}
