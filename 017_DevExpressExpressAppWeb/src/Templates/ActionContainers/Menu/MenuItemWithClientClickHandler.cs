/*
 * Menu item carrying an extra ClientSideClickHandler string, which the property only stores and
 * returns; ClickableMenuActionItem uses this type for its menu items.
 */
using System.Web.UI;
using DevExpress.ExpressApp.Actions;
using DevExpress.Web.ASPxMenu;
using DevExpress.Persistent.Base;
using DevExpress.ExpressApp.Web.Utils;

namespace DevExpress.ExpressApp.Web.Templates.ActionContainers.Menu {
    public class MenuItemWithClientClickHandler : MenuItem {
        private string clientSideClickHandler;

        public string ClientSideClickHandler {
            get { return clientSideClickHandler; }
            set { clientSideClickHandler = value; }
        }
    }
}
