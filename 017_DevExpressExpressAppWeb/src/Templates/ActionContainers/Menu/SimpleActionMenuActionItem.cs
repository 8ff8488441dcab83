/*
 * Menu item for a SimpleAction: a click runs the action without a parameter, and the unit-test
 * interface reports the menu item's visibility, enabled state, text, tooltip and image.
 */
using System;
using DevExpress.ExpressApp.Actions;
using DevExpress.ExpressApp.UnitTesting;
using DevExpress.Web.ASPxMenu;

namespace DevExpress.ExpressApp.Web.Templates.ActionContainers.Menu
{
    public class SimpleActionMenuActionItem : ClickableMenuActionItem, ISimpleActionItemUnitTestable {
        public new SimpleAction Action {
            get { return (SimpleAction)base.Action; }
        }
        public SimpleActionMenuActionItem(SimpleAction action) : base(action) { }
        /// <summary>
        /// The clicked menuItem argument is not used; every click goes to Action.DoExecute.
        /// </summary>
        protected override void ProcessItemClick(MenuItem menuItem) {
            Action.DoExecute();
        }
        #region IActionBaseItemUnitTestable Members
        bool IActionBaseItemUnitTestable.ControlVisible {
            get { return this.MenuItem.Visible; }
        }
        bool IActionBaseItemUnitTestable.ControlEnabled {
            get { return this.MenuItem.ClientEnabled; }
        }
        string IActionBaseItemUnitTestable.ControlCaption {
            get { return this.MenuItem.Text; }
        }
        string IActionBaseItemUnitTestable.ControlToolTip {
            get { return this.MenuItem.ToolTip; }
        }
        /// <summary>
        /// Counts the image as visible whenever Url is non-null, so an empty Url still reports
        /// true.
        /// </summary>
        bool IActionBaseItemUnitTestable.ImageVisible {
            get { return this.MenuItem.Image.Url != null; }
        }
        bool IActionBaseItemUnitTestable.CaptionVisible {
            get { return !String.IsNullOrEmpty(this.MenuItem.Text); }
        }
        #endregion
    }
}
