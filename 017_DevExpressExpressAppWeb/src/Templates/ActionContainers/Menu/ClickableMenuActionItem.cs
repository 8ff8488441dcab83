/*
 * Base for menu action items that react to a click: each gets a MenuItemWithClientClickHandler,
 * and OnClick hands the clicked menu item to the subclass's ProcessItemClick.
 */
using DevExpress.ExpressApp.Actions;
using DevExpress.Web.ASPxMenu;
namespace DevExpress.ExpressApp.Web.Templates.ActionContainers.Menu
{
    public abstract class ClickableMenuActionItem : MenuActionItemBase {
        protected abstract void ProcessItemClick(MenuItem menuItem);
        internal void OnClick(MenuItem menuItem) {
            ProcessItemClick(menuItem);
        }
        public ClickableMenuActionItem(ActionBase action) : base(action) { }
        protected override MenuItem CreateMenuItem() {
            return new MenuItemWithClientClickHandler();
        }
    }
}
