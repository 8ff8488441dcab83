/*
 * Keeps a Settings choice action on the main window in sync with a frame template that can show or
 * hide a navigation bar. Setup runs on activation and again on every template change: it enables
 * the action only for supporting templates, rewires the visibility-change subscription and selects
 * the matching item. Choosing an item pushes its boolean to the template, and template-side
 * changes flow back into the selection.
 */
using System;
using DevExpress.ExpressApp.Actions;

namespace DevExpress.ExpressApp.RibbonUI.Win {
	public class NavBarVisibilityController : WindowController {
		private SingleChoiceAction navigationBarAction;
		private INavigationBarVisibilitySupport formWithNavBar;
		public NavBarVisibilityController() {
			TargetWindowType = WindowType.Main;
			navigationBarAction = new SingleChoiceAction(this, "NavigationBar", "Settings");
			// Item order matters: index 0 carries true (show) and index 1 carries false (hide).
			// Both Setup and the change handler select items by these positions.
			navigationBarAction.Items.Add(new ChoiceActionItem("Show Navigation Bar", true));
			navigationBarAction.Items.Add(new ChoiceActionItem("Hide Navigation Bar", false));
			navigationBarAction.ItemType = SingleChoiceActionItemType.ItemIsMode;
			navigationBarAction.ImageName = "MenuBar_NavigationBar";
			navigationBarAction.Execute += new SingleChoiceActionExecuteEventHandler(isNavBarVisibleAction_Execute);
			RegisterActions(navigationBarAction);
		}
		protected void Setup() { 
			navigationBarAction.Active.SetItemValue("INavBarVisibilitySupport", Frame.Template is INavigationBarVisibilitySupport);
			if(formWithNavBar != null) {
				// Unhooking the previous template first stops a replaced template from still
				// driving this action's selection.
				formWithNavBar.NavigationBarVisibleChanged -= new EventHandler(formWithNavBar_NavigationBarVisibleChanged);
				formWithNavBar = null;
			}
			if(Frame.Template != null && navigationBarAction.Active == true) {
				formWithNavBar = (INavigationBarVisibilitySupport)Frame.Template;
				formWithNavBar.NavigationBarVisibleChanged += new EventHandler(formWithNavBar_NavigationBarVisibleChanged);
				navigationBarAction.SelectedItem = (formWithNavBar.NavigationBarVisible) ? navigationBarAction.Items[0] : navigationBarAction.Items[1];
			}
		}
		private void formWithNavBar_NavigationBarVisibleChanged(object sender, EventArgs e) {
			if(((INavigationBarVisibilitySupport)sender).NavigationBarVisible) {
				navigationBarAction.SelectedItem = navigationBarAction.Items[0];
			} else {
				navigationBarAction.SelectedItem = navigationBarAction.Items[1];
			}
		}
		protected override void OnActivated() {
			base.OnActivated();
			Setup();
			Frame.TemplateChanged += new EventHandler(Frame_TemplateChanged);
		}
		protected override void OnDeactivating() {
			base.OnDeactivating();
			Frame.TemplateChanged -= new EventHandler(Frame_TemplateChanged);
		}
		private void Frame_TemplateChanged(object sender, EventArgs e) {
			Setup();
		}
		private void isNavBarVisibleAction_Execute(object sender, SingleChoiceActionExecuteEventArgs e) {
			// Data is the boolean stored on the chosen item, so picking "Hide Navigation Bar" sets
			// the template's property to false.
			formWithNavBar.NavigationBarVisible = (bool)e.SelectedChoiceActionItem.Data;
		}
	}
}
