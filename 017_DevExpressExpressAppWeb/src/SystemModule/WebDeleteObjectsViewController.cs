/*
 * A web delete-objects controller whose constructor sets the inherited AutoCommit flag to true
 * after the base constructor has finished running.
 */
using DevExpress.ExpressApp.SystemModule;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using DevExpress.ExpressApp.Actions;
using DevExpress.ExpressApp.DC;

namespace DevExpress.ExpressApp.Web.SystemModule {
    public class WebDeleteObjectsViewController : DeleteObjectsViewController {
        public WebDeleteObjectsViewController()
            : base() {
            AutoCommit = true;
        }
    }
}
