/*
 * When the window is a popup, this switches off the web new-object controller while this
 * controller is active and switches it back on when this controller deactivates; only child
 * windows are targeted.
 */
using DevExpress.ExpressApp.SystemModule;

namespace DevExpress.ExpressApp.Web.SystemModule {
    public class DisableObjectCreationInPopupWindowContextWindowController : WindowController {
        /// <summary>
        /// This is the key of the Active entry this controller owns, and deactivation reuses it so
        /// that the same entry is reset.
        /// </summary>
        private const string PopupWindowContextKey = "PopupWindowContext";
        private Controller newObjectController;

        protected override void OnActivated() {
            base.OnActivated();
            if (Window.Context == TemplateContext.PopupWindow) {
                newObjectController = ((Frame)Window).GetController<WebNewObjectViewController>();
                if (newObjectController != null)
                    newObjectController.Active[PopupWindowContextKey] = false;
            }
        }
        protected override void OnDeactivating() {
            if (newObjectController != null)
                newObjectController.Active[PopupWindowContextKey] = true;
            base.OnDeactivating();
        }
        public DisableObjectCreationInPopupWindowContextWindowController()
            : base() {
            TargetWindowType = DevExpress.ExpressApp.WindowType.Child;
        }
    }
}
