/*
 * Keeps the next and previous record navigation actions active only in detail views, using a
 * "DetailView" entry in each action's Active list.
 */
using DevExpress.ExpressApp.SystemModule;

namespace DevExpress.ExpressApp.Web.SystemModule {
    public class WebRecordsNavigationController : RecordsNavigationController {
        protected override void OnActivated() {
            base.OnActivated();
            NextObjectAction.Active["DetailView"] = View is DetailView;
            PreviousObjectAction.Active["DetailView"] = View is DetailView;
        }
    }
}
