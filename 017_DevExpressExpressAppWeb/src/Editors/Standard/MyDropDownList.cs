/*
 * Declares a drop-down list subclass hidden from the designer toolbox, adding no behavior of its
 * own.
 */
using System.ComponentModel;
using System.Resources;
using System.Web.UI;
using System.Web.UI.WebControls;
using DevExpress.ExpressApp.Utils;
using DevExpress.ExpressApp.DC;
using DevExpress.ExpressApp.Web.TestScripts;

namespace DevExpress.ExpressApp.Web.Editors.Standard
{
    [ToolboxItem(false)]
    public class MyDropDownList : DropDownList
    {
    }
}
