using System;
using System.ComponentModel;

namespace DevExpress.ExpressApp.Win.SystemModule {
	// The WinForms application's own module: it brings the WinForms layer's controllers.
	[ToolboxItem(false)]
	public sealed class SystemWindowsFormsModule : ModuleBase {
		public SystemWindowsFormsModule() { }
	}
}
namespace DevExpress.ExpressApp.Win.SystemModule {
	using DevExpress.ExpressApp.Actions;
	using DevExpress.ExpressApp.SystemModule;
	// The main window opens with the start-up navigation item's view, once it has its template:
	// by then every controller of the window is active.
	public class WinShowStartupNavigationItemController : WindowController {
		private ShowNavigationItemController controller;
		public WinShowStartupNavigationItemController() {
			TargetWindowType = WindowType.Main;
		}
		private void ShowStartupItem() {
			ChoiceActionItem startupItem = controller.GetStartupNavigationItem();
			if(Window.View == null && startupItem != null && controller.ShowNavigationItemAction.Active && controller.ShowNavigationItemAction.Enabled) {
				controller.ShowNavigationItemAction.DoExecute(startupItem);
			}
		}
		private void Controller_ItemsInitialized(object sender, EventArgs e) {
			ShowStartupItem();
		}
		private void Window_TemplateChanged(object sender, EventArgs e) {
			ShowStartupItem();
		}
		protected override void OnActivated() {
			base.OnActivated();
			controller = Window.GetController<ShowNavigationItemController>();
			if(controller == null) {
				Active.SetItemValue("ShowNavigationItemController is not null", false);
				return;
			}
			controller.ItemsInitialized += Controller_ItemsInitialized;
			Window.TemplateChanged += Window_TemplateChanged;
		}
		protected override void OnDeactivating() {
			Window.TemplateChanged -= Window_TemplateChanged;
			if(controller != null) {
				controller.ItemsInitialized -= Controller_ItemsInitialized;
			}
			base.OnDeactivating();
		}
	}
}
