/*
 * An action container that differs from its base only by setting a vertical orientation when it is
 * constructed. It is marked obsolete in favour of setting the orientation directly, and it is
 * hidden from the toolbox.
 */
using System;
using System.Web.UI;
using DevExpress.ExpressApp.Actions;
using DevExpress.ExpressApp.Templates;
using System.Web.UI.WebControls;
using DevExpress.Utils;
using System.Drawing;
using System.ComponentModel;
using DevExpress.Persistent.Base;

namespace DevExpress.ExpressApp.Web.Templates.ActionContainers{
    [System.Obsolete("Use WebActionContainer with the 'Orientation' property set to the 'Vertical' value instead.")]
    [ToolboxTabName("DX.9.1: XAF Action Containers")]
    [ToolboxBitmap(typeof(WebApplication), "Resources.ActionContainers.VerticalActionContainer.bmp")]
    [ToolboxItem(false)]
    public class VerticalActionContainer : ActionContainerBase{
        public VerticalActionContainer() {
            Orientation = ActionContainerOrientation.Vertical;
        }
    }
}
