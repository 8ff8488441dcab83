/*
 * WindowPage is the base: OnInit asks the subclass for a window and lets it build its controls
 * into the page, which serves as the frame template. GetContainers gathers the action containers
 * from the controls each subclass lists, and SetView places a view's control into ViewSite.
 * DefaultPage supplies the application's main window. DialogPage finds a popup window by the
 * address parameter, or creates one for the named action and redirects to its address. On a later
 * request, once that window has closed, it registers the closing script and hides its content.
 */
using System;
using System.Collections.Generic;
using System.Web.UI;
using System.Web.UI.WebControls;
using DevExpress.ExpressApp;
using DevExpress.ExpressApp.Templates;
using DevExpress.ExpressApp.Web;
using DevExpress.ExpressApp.Web.Templates.ActionContainers;
using View = DevExpress.ExpressApp.View;
using ListView = DevExpress.ExpressApp.ListView;

namespace WebApp {
	/// <summary>
	/// A page that is the template of a window: its action containers take the window's actions
	/// and ViewSite shows the view; an error raised while the request was processed is shown in
	/// ErrorInfo.
	/// </summary>
	public abstract class WindowPage : Page, IFrameTemplate {
		protected PlaceHolder ViewSite;
		protected Label ViewCaption;
		protected Label ErrorInfo;
		protected abstract WebWindow GetWindow();
		protected abstract IEnumerable<Control> GetContainerControls();
		protected override void OnInit(EventArgs e) {
			base.OnInit(e);
			WebWindow window = GetWindow();
			if(window != null) {
				// The page is passed twice, as the page to build into and as the template whose
				// containers and view site are used.
				window.CreateControls(this, this);
			}
		}
		protected override void OnPreRender(EventArgs e) {
			base.OnPreRender(e);
			PopupWindow.RegisterMaintenanceScripts(this);
			// Both the error and the ErrorInfo label may be absent. The message is HTML-encoded so
			// that it shows as text.
			Exception error = ErrorHandling.GetPageError();
			if(error != null && ErrorInfo != null) {
				ErrorInfo.Text = Server.HtmlEncode(error.Message);
			}
		}
		/// <summary>
		/// Yields the last container in list order, or null when there is none. For DefaultPage
		/// this is the last container inside Toolbar.
		/// </summary>
		public IActionContainer DefaultContainer {
			get {
				ICollection<IActionContainer> containers = GetContainers();
				IActionContainer result = null;
				foreach(IActionContainer container in containers) {
					result = container;
				}
				return result;
			}
		}
		public ICollection<IActionContainer> GetContainers() {
			List<IActionContainer> result = new List<IActionContainer>();
			// A holder contributes each of its containers, and a control that is itself a
			// container is added as is. A null field matches neither branch and is skipped.
			foreach(Control control in GetContainerControls()) {
				ActionContainerHolder holder = control as ActionContainerHolder;
				if(holder != null) {
					foreach(WebActionContainer container in holder.ActionContainers) {
						result.Add(container);
					}
				}
				else if(control is IActionContainer) {
					result.Add((IActionContainer)control);
				}
			}
			return result;
		}
		public void SetView(View view) {
			// Clearing first removes the previous view's control. A null view leaves the site
			// empty and the caption unchanged.
			ViewSite.Controls.Clear();
			if(view != null) {
				view.CreateControls();
				ViewSite.Controls.Add((Control)view.Control);
				if(ViewCaption != null) {
					ViewCaption.Text = Server.HtmlEncode(view.Caption);
				}
			}
		}
	}
	/// <summary>
	/// The main window: navigation, the toolbar and the view.
	/// </summary>
	public class DefaultPage : WindowPage {
		protected NavigationMenuActionContainer Navigation;
		protected NavigationLinksActionContainer NavigationLinks;
		protected ActionContainerHolder Toolbar;
		protected override WebWindow GetWindow() {
			WebApplication application = WebApplication.Instance;
			// Returns null without an application, and OnInit then builds nothing.
			return application != null ? application.GetMainWindow() : null;
		}
		protected override IEnumerable<Control> GetContainerControls() {
			return new Control[] { Navigation, NavigationLinks, Toolbar };
		}
	}
	/// <summary>
	/// A popup window: the window named by the address (Window=) or the popup of an action
	/// (Action=); when the window closes, the page closes the browser window.
	/// </summary>
	public class DialogPage : WindowPage {
		protected ActionContainerHolder Toolbar;
		protected WebActionContainer PopupActions;
		/// <summary>
		/// Kept from GetWindow so that OnPreRender can test whether the window has closed.
		/// </summary>
		PopupWindow window;
		protected override WebWindow GetWindow() {
			WebApplication application = WebApplication.Instance;
			if(application == null) {
				return null;
			}
			PopupWindowManager manager = application.PopupWindowManager;
			// An existing window named in the address is tried before creating one from an action.
			window = manager.FindWindow(Request.QueryString[PopupWindowManager.WindowParameter]);
			if(window == null) {
				DevExpress.ExpressApp.Actions.PopupWindowShowAction action = manager.FindAction(Request.QueryString[PopupWindowManager.ActionParameter]);
				if(action != null) {
					window = manager.CreatePopupWindow(action);
					// Redirecting with false and then CompleteRequest ends the request without
					// aborting the thread, and the new window is still returned.
					Response.Redirect(manager.GetWindowUrl(window), false);
					Context.ApplicationInstance.CompleteRequest();
				}
			}
			return window;
		}
		protected override IEnumerable<Control> GetContainerControls() {
			return new Control[] { Toolbar, PopupActions };
		}
		protected override void OnPreRender(EventArgs e) {
			base.OnPreRender(e);
			// The window is null when neither parameter matched, and then the page is left as it
			// is.
			if(window != null && window.IsClosed) {
				ClientScript.RegisterStartupScript(typeof(DialogPage), "close", window.GetClosingScript(), true);
				// The closing script is registered first, and then the view and action areas are
				// emptied so that the closed window's content is not rendered.
				ViewSite.Controls.Clear();
				Toolbar.Visible = false;
				PopupActions.Visible = false;
			}
		}
	}
}
