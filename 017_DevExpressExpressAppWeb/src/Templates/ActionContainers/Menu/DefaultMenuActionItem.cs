/*
 * Menu action item for actions that need no click handling of their own; it renders as a plain
 * MenuItem.
 */
using DevExpress.ExpressApp.Actions;
using DevExpress.Web.ASPxMenu;
namespace DevExpress.ExpressApp.Web.Templates.ActionContainers.Menu
{
    public class DefaultMenuActionItem : MenuActionItemBase {
        public DefaultMenuActionItem(ActionBase action) : base(action) { }
        protected override MenuItem CreateMenuItem() {
            return new MenuItem();
        }
    }
}
