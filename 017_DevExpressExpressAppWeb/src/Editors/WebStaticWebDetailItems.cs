/*
 * Declares two empty classes that designers hide through Browsable(false). Both are marked
 * Obsolete with the error flag set, so any reference to them fails to compile with a message
 * naming the replacement type.
 */
using System;
using DevExpress.ExpressApp.Editors;
using DevExpress.ExpressApp.Model.NodeGenerators;
using DevExpress.Utils.Design;
using System.ComponentModel;
using System.Web.UI.WebControls;
using DevExpress.ExpressApp.NodeWrappers;

namespace DevExpress.ExpressApp.Web.Editors {
    [Obsolete("Use DevExpress.ExpressApp.Web.Editors.StaticTextDetailItem",true)]
    [Browsable(false)]
    public class WebStaticTextDetailItem {
    }
    [Browsable(false)]
    [Obsolete("Use DevExpress.ExpressApp.Web.Editors.StaticImageDetailItem",true)]
    public class WebStaticImageDetailItem {
    }    
}
