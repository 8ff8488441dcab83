/*
 * Hands the ASP.NET page that hosts the frame's template to the list view's editor when that
 * editor implements IPageTaker. The page comes from two sources: from the frame's template, either
 * at once or when the template changes, and from each ControlsCreating event raised by the web
 * application, which carries its own page in the event arguments.
 */
using System.Web.UI;

namespace DevExpress.ExpressApp.Web.SystemModule {
    public class SetPageViewController : ViewController {
        /// <summary>
        /// Views that are not list views, and editors without IPageTaker, are left untouched.
        /// </summary>
        private void SetPageToEditor(Page page) {
            if(View is ListView) {
                IPageTaker taker = ((ListView)View).Editor as IPageTaker;
                if(taker != null) {
                    taker.SetPage(page);
                }
            }
        }
        private void SetPage() {
            Control templateControl = Frame.Template as Control;
            if(templateControl != null)
                SetPageToEditor(templateControl.Page);
        }
        private void Frame_TemplateChanged(object sender, System.EventArgs e) {
            SetPage();
        }
        protected override void OnActivated() {
            base.OnActivated();
            if(WebApplication.Instance != null) {
                WebApplication.Instance.ControlsCreating += new System.EventHandler<ControlsCreatingEventArgs>(Instance_ControlsCreating);
            }
            if(Frame.Template != null) {
                SetPage();
            }
            else {
                // Removing the handler before adding it keeps a single subscription if the
                // controller is activated again before the template arrives.
                Frame.TemplateChanged -= new System.EventHandler(Frame_TemplateChanged);
                Frame.TemplateChanged += new System.EventHandler(Frame_TemplateChanged);
            }
        }
        private void Instance_ControlsCreating(object sender, ControlsCreatingEventArgs e) {
            SetPageToEditor(e.Page);
        }
        protected override void OnDeactivating() {
            if(WebApplication.Instance != null) {
                WebApplication.Instance.ControlsCreating -= new System.EventHandler<ControlsCreatingEventArgs>(Instance_ControlsCreating);
            }
            base.OnDeactivating();
        }
        public SetPageViewController()
            : base() {
            // Activation is limited to list views, since only a list view's editor is given the
            // page.
            TargetViewType = ViewType.ListView;
        }
    }
}
