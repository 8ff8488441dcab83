/*
 * Runs the startup navigation item in the main window when the current request carries no view
 * shortcut. It finds the ShowNavigationItemController, caches its startup item and tries to
 * execute it at three points: on activation, when the navigation items are initialized again, and
 * when the window creates its page controls. Each attempt needs the navigation action to be active
 * and enabled, and the page-creation attempt also needs a start page request. Without the
 * navigation controller, this controller turns itself off.
 */
using System.Web;
using System.Web.UI;
using DevExpress.ExpressApp.Actions;
using DevExpress.ExpressApp.SystemModule;

namespace DevExpress.ExpressApp.Web.SystemModule {
    public class WebShowStartupNavigationItemController : WindowController {
        /// <summary>
        /// This is refreshed on activation and on each ItemsInitialized, so the attempt made at
        /// page creation uses the latest item.
        /// </summary>
        private ChoiceActionItem startupNavigationItem;
        private ShowNavigationItemController controller;

        public WebShowStartupNavigationItemController() {
            TargetWindowType = DevExpress.ExpressApp.WindowType.Main;
        }
        protected override void OnActivated() {
            base.OnActivated();
            controller = Frame.GetController<ShowNavigationItemController>();
            if(controller != null) {
                ((WebWindow)Window).ControlsCreating += WebShowDefaultNavigationItemController_ControlsCreating;
                controller.ItemsInitialized += controller_ItemsInitialized;
                startupNavigationItem = controller.GetStartupNavigationItem();
                if(WebWindow.GetCurrentRequestShortcut() == ViewShortcut.Empty &&
                    startupNavigationItem != null &&
                    controller.ShowNavigationItemAction.Active &&
                    controller.ShowNavigationItemAction.Enabled)
                    controller.ShowNavigationItemAction.DoExecute(startupNavigationItem);
            }
            else {
                // A false entry in Active turns this controller off when the frame has no
                // ShowNavigationItemController.
                Active.SetItemValue("ShowNavigationItemController is not null", false);
            }
        }

        /// <summary>
        /// Navigation items can be rebuilt after activation, so the startup item is looked up again
        /// and run under the same conditions as on activation.
        /// </summary>
        private void controller_ItemsInitialized(object sender, System.EventArgs e) {
            startupNavigationItem = controller.GetStartupNavigationItem();
            if(WebWindow.GetCurrentRequestShortcut() == ViewShortcut.Empty &&
                startupNavigationItem != null &&
                controller.ShowNavigationItemAction.Active &&
                controller.ShowNavigationItemAction.Enabled) {
                controller.ShowNavigationItemAction.DoExecute(startupNavigationItem);
            }
        }

        protected override void OnDeactivating() {
            ((WebWindow)Window).ControlsCreating -= new System.EventHandler(WebShowDefaultNavigationItemController_ControlsCreating);
            if (controller != null) {
                controller.ItemsInitialized -= new System.EventHandler<System.EventArgs>(controller_ItemsInitialized);
            }
            base.OnDeactivating();
        }

        /// <summary>
        /// A request counts as a start page request only when it is not a postback, its session is
        /// not new, it has no view shortcut, and the window's current object is not a new object.
        /// </summary>
        private bool IsStartPageRequest(Page page, ViewShortcut currentRequestShortcut) {
            if (page.IsPostBack
                || HttpContext.Current.Session.IsNewSession
                || currentRequestShortcut != ViewShortcut.Empty
                || GetType() == typeof(PopupWindow) 
                || (Window.View != null && Window.View.ObjectSpace.IsNewObject(Window.View.CurrentObject))) {
                return false;
            }
            return true;
        }
        private void WebShowDefaultNavigationItemController_ControlsCreating(object sender, System.EventArgs e) {
            WebWindow webWindow = (WebWindow)Window;
            Page page = (Page)sender;
            if (IsStartPageRequest(page, WebWindow.GetCurrentRequestShortcut()) 
                && WebWindow.GetCurrentRequestShortcut() == ViewShortcut.Empty
                && startupNavigationItem != null
                && controller.ShowNavigationItemAction.Active
                && controller.ShowNavigationItemAction.Enabled) {
                    controller.ShowNavigationItemAction.DoExecute(startupNavigationItem);
            }
        }
    }
}
