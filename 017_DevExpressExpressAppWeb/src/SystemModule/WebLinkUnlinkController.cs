/*
 * A web link/unlink controller that sets the inherited AutoCommit flag to true once the base
 * constructor has run.
 */
using DevExpress.ExpressApp.SystemModule;
using DevExpress.ExpressApp;
using DevExpress.ExpressApp.Web.Templates;
using DevExpress.ExpressApp.Actions;

namespace DevExpress.ExpressApp.Web.SystemModule {
    public class WebLinkUnlinkController : LinkUnlinkController {
        public WebLinkUnlinkController()
            : base(){
            AutoCommit = true;
        }
    }
}
