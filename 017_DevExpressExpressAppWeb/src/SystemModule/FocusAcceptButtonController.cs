/*
 * Focuses the Accept action's button in popup action bars. While the controller is active, it
 * watches the frame's template. On each template change, every web action container with id
 * "PopupActions" gets a PreRender handler. That handler focuses each ASPxButton bound to an Accept
 * action, and once per page it registers a script that sets window.xafAcceptClientButtonId to the
 * button's client id.
 */
using System;
using DevExpress.Web.ASPxEditors;
using DevExpress.ExpressApp.Web.Templates.ActionContainers;
using DevExpress.ExpressApp.Actions;
using DevExpress.ExpressApp.Templates;
using System.Web.UI;
using DevExpress.ExpressApp.Web.Templates;
namespace DevExpress.ExpressApp.Web.SystemModule {
	public class FocusAcceptButtonController : ViewController {
		private void Frame_TemplateChanged(object sender, EventArgs e) {
			if(Frame.Template != null) {
				foreach(IActionContainer container in Frame.Template.GetContainers()) {
					WebActionContainer actionContainer = container as WebActionContainer;
					// The id check and the cast must both pass, so a non-web container with this
					// id is skipped.
					if(container.ContainerId == "PopupActions" && actionContainer != null) {
						actionContainer.PreRender += new EventHandler(horizontalActionContainer_PreRender);
					}
					
				}
			}
		}
		private void horizontalActionContainer_PreRender(object sender, EventArgs e) {
			WebActionContainer webActionContainer = (WebActionContainer)sender;
			foreach(ActionItem item in webActionContainer.ActionItems) {
				ControlActionItem actionItem = item as ControlActionItem;
				if(actionItem != null && actionItem.Action.ActionMeaning == ActionMeaning.Accept && actionItem.Control is ASPxButton) {
					ASPxButton button = (ASPxButton)actionItem.Control;
					button.PreRender+=new EventHandler(button_PreRender);
					button.Focus();
					// The registration key is fixed, so with two Accept buttons both are focused,
					// but only the first button's client id is written to the script.
					if(!webActionContainer.Page.ClientScript.IsClientScriptBlockRegistered("FocusAcceptButtonController")) {
						webActionContainer.Page.ClientScript.RegisterClientScriptBlock(this.GetType(), "FocusAcceptButtonController", "\r\n\t\t\t\t\t\t\twindow.xafAcceptClientButtonId = '" + button.ClientID + "';\r\n\t\t\t\t\t\t", true);
					}
				}
			}
		}
		private void button_PreRender(object sender, EventArgs e) {
			ASPxButton button = (ASPxButton)sender;
		}
		protected override void OnActivated() {
			base.OnActivated();
			Frame.TemplateChanged += new EventHandler(Frame_TemplateChanged);
		}
		/// <summary>
		/// Removing the handler stops template changes from hooking containers after deactivation.
		/// </summary>
		protected override void OnDeactivating() {
			Frame.TemplateChanged -= new EventHandler(Frame_TemplateChanged);
			base.OnDeactivating();
		}
	}
}
