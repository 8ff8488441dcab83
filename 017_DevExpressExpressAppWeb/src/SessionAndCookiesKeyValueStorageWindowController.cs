/*
 * Writes queued session values to cookies during each pre-render of a web window, so the cookies
 * are set before the page renders.
 */
using System;
namespace DevExpress.ExpressApp.Web {
    public class SessionAndCookiesKeyValueStorageWindowController : WindowController {
        private void webWindow_PagePreRender(object sender, EventArgs e) {
            SessionAndCookiesKeyValueStorage.Instance.PostStateToCookies();
        }
        protected override void OnActivated() {
            base.OnActivated();
            if(Frame is WebWindow) {
                ((WebWindow)Frame).PagePreRender += new EventHandler(webWindow_PagePreRender);
            }
        }
        /// <summary>
        /// Detaching here pairs with the subscription in OnActivated, so the handler runs only
        /// while the controller is active.
        /// </summary>
        protected override void OnDeactivating() {
            base.OnDeactivating();
            if(Frame is WebWindow) {
                ((WebWindow)Frame).PagePreRender -= new EventHandler(webWindow_PagePreRender);
            }
        }
    }
}
