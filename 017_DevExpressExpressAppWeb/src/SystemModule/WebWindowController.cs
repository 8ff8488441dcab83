/*
 * Sets UseCurrentShortcut on a web window whenever the current object of its detail view changes.
 * The window's view can be replaced, so the handler is taken off the old detail view on
 * ViewChanging and attached to the new one on ViewChanged, in addition to the detail view present
 * at activation.
 */
using DevExpress.ExpressApp.SystemModule;

namespace DevExpress.ExpressApp.Web.SystemModule {
    public class WebWindowController : WindowController {
        private void detailView_CurrentObjectChanged(object sender, System.EventArgs e) {
            if(Window is WebWindow) {
                ((WebWindow)Window).UseCurrentShortcut = true;
            }
        }
        /// <summary>
        /// Unhooking before the view is swapped stops the outgoing detail view from affecting this
        /// window after it is replaced.
        /// </summary>
        private void Window_ViewChanging(object sender, System.EventArgs e) {
            if(Window.View is DetailView) {
                ((DetailView)Window.View).CurrentObjectChanged -= new System.EventHandler(detailView_CurrentObjectChanged);
            }
        }
        private void Window_ViewChanged(object sender, System.EventArgs e) {
            if(Window.View is DetailView) {
                ((DetailView)Window.View).CurrentObjectChanged += new System.EventHandler(detailView_CurrentObjectChanged);
            }
        }
        protected override void OnActivated() {
            base.OnActivated();
            if(Window is WebWindow) {
                Window.ViewChanging += new System.EventHandler(Window_ViewChanging);
                Window.ViewChanged += new System.EventHandler(Window_ViewChanged);
            }
            if(Window.View is DetailView) {
                ((DetailView)Window.View).CurrentObjectChanged += new System.EventHandler(detailView_CurrentObjectChanged);
            }
        }
        /// <summary>
        /// Undoes the subscriptions made in OnActivated, including the one on the detail view shown
        /// at this point.
        /// </summary>
        protected override void OnDeactivating() {
            base.OnDeactivating();
            if(Window is WebWindow) {
                Window.ViewChanging -= new System.EventHandler(Window_ViewChanging);
                Window.ViewChanged -= new System.EventHandler(Window_ViewChanged);
            }
            if(Window.View is DetailView) {
                ((DetailView)Window.View).CurrentObjectChanged -= new System.EventHandler(detailView_CurrentObjectChanged);
            }
        }
    }
}
