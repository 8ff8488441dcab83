using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Web;
using System.Web.UI;
using DevExpress.ExpressApp.Actions;
using DevExpress.ExpressApp.SystemModule;
using DevExpress.ExpressApp.Templates;
using DevExpress.ExpressApp.Web.TestScripts;
using DevExpress.Web.ASPxClasses.Internal;

namespace DevExpress.ExpressApp.Web {
	/// <summary>
	/// A window shown in a web page. The page is its template: on every request the page calls
	/// CreateControls, which makes the view's controls anew and puts the actions into the page's
	/// containers.
	/// </summary>
	public class WebWindow : Window {
		public const string ViewIdParameter = "ViewID";
		public const string ObjectKeyParameter = "ObjectKey";
		Page page;
		ViewShortcut previousShortcut = ViewShortcut.Empty;
		/// <summary>
		/// A closed main window (Save and Close) sends its page to the view shown before (or the
		/// start-up view), which the session's next main window shows.
		/// </summary>
		public WebWindow(XafApplication application, TemplateContext context, ICollection<Controller> controllers, bool isMain)
			: base(application, context, controllers, isMain) {
			ViewChanging += delegate { previousShortcut = CurrentShortcut; };
			Closed += delegate {
				if(IsMain && page != null) {
					page.Response.Redirect(GetShortcutUrl(page.Request.Path, previousShortcut), false);
					HttpContext.Current.ApplicationInstance.CompleteRequest();
				}
			};
		}
		public event EventHandler ControlsCreating;
		public event EventHandler PagePreRender;
		public bool UseCurrentShortcut { get; set; }
		public Page Page {
			get { return page; }
		}
		/// <summary>
		/// The view the request's address names (ViewID and ObjectKey); Empty when it names none.
		/// </summary>
		public static ViewShortcut GetCurrentRequestShortcut() {
			HttpContext context = HttpContext.Current;
			string viewId = context != null ? context.Request.QueryString[ViewIdParameter] : null;
			if(string.IsNullOrEmpty(viewId)) {
				return ViewShortcut.Empty;
			}
			return new ViewShortcut(viewId, context.Request.QueryString[ObjectKeyParameter]);
		}
		/// <summary>
		/// The shortcut of the shown view: its ID and, for a detail view, its object's key.
		/// </summary>
		public ViewShortcut CurrentShortcut {
			get {
				if(View == null) {
					return ViewShortcut.Empty;
				}
				string key = View is DetailView && View.CurrentObject != null && !View.ObjectSpace.IsNewObject(View.CurrentObject) ? View.ObjectSpace.GetKeyValueAsString(View.CurrentObject) : null;
				return new ViewShortcut(View.Id, key);
			}
		}
		public string GetShortcutUrl(string pagePath) {
			return GetShortcutUrl(pagePath, CurrentShortcut);
		}
		static string GetShortcutUrl(string pagePath, ViewShortcut shortcut) {
			if(shortcut == ViewShortcut.Empty) {
				return pagePath;
			}
			return pagePath + "?" + ViewIdParameter + "=" + HttpUtility.UrlEncode(shortcut.ViewId) + (string.IsNullOrEmpty(shortcut.ObjectKey) ? "" : "&" + ObjectKeyParameter + "=" + HttpUtility.UrlEncode(shortcut.ObjectKey));
		}
		/// <summary>
		/// Builds the page: the request's shortcut (on a first request of the page) chooses the
		/// view, the view's controls are made anew and the page becomes the template.
		/// </summary>
		public virtual void CreateControls(Page page, IFrameTemplate template) {
			this.page = page;
			if(Template != null) {
				SetTemplate(null);
			}
			ViewShortcut requested = GetCurrentRequestShortcut();
			if(!page.IsPostBack && requested != ViewShortcut.Empty && requested != CurrentShortcut) {
				SetView(Application.ProcessShortcut(requested));
			}
			if(ControlsCreating != null) {
				ControlsCreating(page, EventArgs.Empty);
			}
			WebApplication application = Application as WebApplication;
			if(application != null) {
				application.RaiseControlsCreating(page);
			}
			if(View != null) {
				View.BreakLinksToControls();
			}
			SetTemplate(template);
			page.PreRender += Page_PreRender;
		}
		void Page_PreRender(object sender, EventArgs e) {
			// A closed popup makes its opener post back: the view shows what the popup changed.
			if(PopupWindow.GetIsPostBackForced(page) && View != null) {
				View.Refresh();
			}
			if(PagePreRender != null) {
				PagePreRender(this, EventArgs.Empty);
			}
			WebApplication application = Application as WebApplication;
			if(application != null) {
				application.PopupWindowManager.RegisterPendingPopups(page);
			}
			Exception error = ErrorHandling.GetPageError();
			if(error != null) {
				page.ClientScript.RegisterStartupScript(typeof(WebWindow), "error", "xafShowError(" + RenderUtils.ToJSString(error.Message) + ");", true);
			}
			if(WebApplication.EnableTestScripts) {
				List<ITestable> testables = new List<ITestable>();
				if(View is DetailView) {
					testables.AddRange(((DetailView)View).GetItems<ITestable>());
				}
				if(View is ListView && ((ListView)View).Editor is ITestable) {
					testables.Add((ITestable)((ListView)View).Editor);
				}
				CollectTestables(page, testables);
				foreach(ITestable testable in testables) {
					IJScriptTestControl testControl = testable.TestControl;
					if(testControl != null && !page.ClientScript.IsClientScriptBlockRegistered(typeof(IJScriptTestControl), testControl.JScriptClassName)) {
						page.ClientScript.RegisterClientScriptBlock(typeof(IJScriptTestControl), testControl.JScriptClassName, testControl.ScriptsDeclaration.GetJScript(testControl.JScriptClassName), true);
					}
				}
			}
		}
		// The page's testable controls and the items of its action containers.
		static void CollectTestables(Control control, List<ITestable> testables) {
			if(control is ITestable) {
				testables.Add((ITestable)control);
			}
			if(control is ITestableContainer) {
				testables.AddRange(((ITestableContainer)control).GetTestableControls());
			}
			foreach(Control child in control.Controls) {
				CollectTestables(child, testables);
			}
		}
	}
	/// <summary>
	/// A window opened by a popup action or a modal view (Dialog.aspx); when it closes, its page
	/// writes ClosureScript and closes the browser window.
	/// </summary>
	public class PopupWindow : WebWindow {
		const string PostBackForcedKey = "xafPostBackForced";
		public PopupWindow(XafApplication application, TemplateContext context, ICollection<Controller> controllers)
			: base(application, context, controllers, false) {
			Closed += delegate { IsClosed = true; };
		}
		public string Id { get; internal set; }
		public string ClosureScript { get; set; }
		public bool IsClosed { get; private set; }
		public PopupWindowShowAction Action { get; internal set; }
		/// <summary>
		/// The script a closed popup's page writes: the closure script, a postback of the opener
		/// so that it shows the changes, and the closing of the popup.
		/// </summary>
		public string GetClosingScript() {
			return (ClosureScript ?? "") + "xafClosePopup();";
		}
		/// <summary>
		/// Whether the request is the opener's postback forced by a closed popup.
		/// </summary>
		public static bool GetIsPostBackForced(Page page) {
			return page != null && page.IsPostBack && page.Request.Form["__EVENTARGUMENT"] == PostBackForcedKey;
		}
		/// <summary>
		/// Puts the popup helper functions into the page.
		/// </summary>
		public static void RegisterMaintenanceScripts(Page page) {
			if(page == null) {
				return;
			}
			page.ClientScript.GetPostBackEventReference(page, PostBackForcedKey);
			if(!page.ClientScript.IsClientScriptBlockRegistered(typeof(PopupWindow), "xaf")) {
				page.ClientScript.RegisterClientScriptBlock(typeof(PopupWindow), "xaf", XafScripts.Text, true);
			}
		}
	}
	/// <summary>
	/// Opens popup windows: keeps the popup actions a page may open and the windows opened,
	/// and writes the scripts that open them (Dialog.aspx with the popup's or action's key).
	/// </summary>
	public class PopupWindowManager {
		public const string DialogPage = "Dialog.aspx";
		public const string ActionParameter = "Action";
		public const string WindowParameter = "Window";
		readonly WebApplication application;
		readonly Dictionary<string, PopupWindowShowAction> actions = new Dictionary<string, PopupWindowShowAction>();
		readonly Dictionary<string, PopupWindow> windows = new Dictionary<string, PopupWindow>();
		readonly List<string> pending = new List<string>();
		int lastId;
		public PopupWindowManager(WebApplication application) {
			this.application = application;
		}
		string RegisterAction(PopupWindowShowAction action) {
			foreach(KeyValuePair<string, PopupWindowShowAction> pair in actions) {
				if(pair.Value == action) {
					return pair.Key;
				}
			}
			string key = "a" + (++lastId).ToString(CultureInfo.InvariantCulture);
			actions[key] = action;
			return key;
		}
		public PopupWindowShowAction FindAction(string key) {
			PopupWindowShowAction result;
			return key != null && actions.TryGetValue(key, out result) ? result : null;
		}
		public PopupWindow FindWindow(string key) {
			PopupWindow result;
			return key != null && windows.TryGetValue(key, out result) ? result : null;
		}
		public string GetActionUrl(PopupWindowShowAction action) {
			return DialogPage + "?" + ActionParameter + "=" + RegisterAction(action);
		}
		public string GetWindowUrl(PopupWindow window) {
			return DialogPage + "?" + WindowParameter + "=" + window.Id;
		}
		/// <summary>
		/// A popup window showing the view; with a dialog controller, its Accept runs the action.
		/// </summary>
		public PopupWindow CreatePopupWindow(View view, PopupWindowShowAction action, DialogController dialog) {
			List<Controller> controllers = application.CreateControllers();
			controllers.RemoveAll(delegate(Controller controller) { return controller is DialogController; });
			if(dialog != null) {
				dialog.AcceptAction.ActionMeaning = ActionMeaning.Accept;
				dialog.CancelAction.ActionMeaning = ActionMeaning.Cancel;
				dialog.PopupAction = action;
				if(action != null) {
					if(!string.IsNullOrEmpty(action.AcceptButtonCaption)) {
						dialog.AcceptAction.Caption = action.AcceptButtonCaption;
					}
					if(!string.IsNullOrEmpty(action.CancelButtonCaption)) {
						dialog.CancelAction.Caption = action.CancelButtonCaption;
					}
				}
				controllers.Add(dialog);
			}
			// A lookup's find dialog is a lookup window: the row chosen in its list is what OK accepts.
			PopupWindow result = (PopupWindow)application.CreateWindow(dialog is FindLookupDialogController ? TemplateContext.LookupWindow : TemplateContext.PopupWindow, controllers, false);
			result.Id = "w" + (++lastId).ToString(CultureInfo.InvariantCulture);
			result.Action = action;
			result.SetView(view);
			windows[result.Id] = result;
			result.Closed += delegate { windows.Remove(result.Id); };
			return result;
		}
		/// <summary>
		/// The popup window of the action: the view its CustomizePopupWindowParams gives, with
		/// the dialog controller it names (a plain one otherwise).
		/// </summary>
		public PopupWindow CreatePopupWindow(PopupWindowShowAction action) {
			CustomizePopupWindowParamsEventArgs args = action.GetPopupWindowParams();
			return CreatePopupWindow(args.View, action, args.DialogController ?? new DialogController());
		}
		/// <summary>
		/// The popup opens when the page that is being built is shown.
		/// </summary>
		public void ShowPopup(PopupWindow window) {
			pending.Add(GetWindowUrl(window));
		}
		internal void RegisterPendingPopups(Page page) {
			if(pending.Count == 0) {
				return;
			}
			PopupWindow.RegisterMaintenanceScripts(page);
			StringBuilder script = new StringBuilder();
			foreach(string url in pending) {
				script.Append("xafShowPopup(").Append(RenderUtils.ToJSString(url)).Append(", 800, 600, null);");
			}
			pending.Clear();
			page.ClientScript.RegisterStartupScript(typeof(PopupWindowManager), "popups", script.ToString(), true);
		}
		public void RegisterStartupPopupWindowShowActionScript(System.Web.UI.WebControls.WebControl control, PopupWindowShowAction action) {
			pending.Add(GetActionUrl(action));
		}
		public string GenerateOpeningScript(Control control, PopupWindowShowAction action) {
			return GenerateOpeningScript(control, action, false, null);
		}
		public string GenerateOpeningScript(Control control, PopupWindowShowAction action, bool isModal, string parameters) {
			string url = GetActionUrl(action) + (string.IsNullOrEmpty(parameters) ? "" : "&" + parameters);
			return "xafShowPopup(" + RenderUtils.ToJSString(url) + ", 800, 600, null)";
		}
		/// <summary>
		/// Opens the action's popup; when it closes, callbackScript runs in the opener.
		/// </summary>
		public string GenerateModalOpeningScript(Control control, PopupWindowShowAction action, int width, int height, bool isSizeable, string callbackScript) {
			return "xafShowPopup(" + RenderUtils.ToJSString(GetActionUrl(action)) + ", " + width.ToString(CultureInfo.InvariantCulture) + ", " + height.ToString(CultureInfo.InvariantCulture) + ", function() { " + (callbackScript ?? "") + " })";
		}
	}
}
