/*
 * A Table whose pre-render step runs once before rendering, even when Render is reached without
 * the page's pre-render phase.
 */
using System;
using System.ComponentModel;
using System.Web.UI.WebControls;
using System.Web.UI;

namespace DevExpress.ExpressApp.Web {
    [ToolboxItem(false)]
    public class TableEx : Table {
        private bool isPrerendered;
        protected override void OnPreRender(EventArgs e) {
            base.OnPreRender(e);
            isPrerendered = true;
        }
        protected override void Render(HtmlTextWriter writer) {
            if(!isPrerendered) {
                // OnPreRender sets isPrerendered, so a later Render does not repeat it.
                OnPreRender(EventArgs.Empty);
            }
            base.Render(writer);
        }
    }
}
