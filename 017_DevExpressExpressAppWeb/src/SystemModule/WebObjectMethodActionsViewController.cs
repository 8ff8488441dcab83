/*
 * Widens the base rule for committing changes before an object method action runs: a detail view
 * in View edit mode also needs a commit.
 */
using DevExpress.ExpressApp.Editors;
using DevExpress.ExpressApp.SystemModule;

namespace DevExpress.ExpressApp.Web.SystemModule {
    public class WebObjectMethodActionsViewController : ObjectMethodActionsViewController {
        protected override bool NeedCommitChanges() {
            return base.NeedCommitChanges() || 
                (View is DetailView && ((DetailView)View).ViewEditMode == DevExpress.ExpressApp.Editors.ViewEditMode.View);
        }
    }
}
