using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Web;
using System.Web.UI;
using DevExpress.Data.Filtering;
using DevExpress.ExpressApp;
using DevExpress.ExpressApp.Security;
using DevExpress.ExpressApp.Web;
using DevExpress.ExpressApp.Web.Templates.ActionContainers;
using DevExpress.Xpo;

namespace WebApp {
	/// <summary>
	/// A user of the site: a name and a password.
	/// </summary>
	public class User : XPObject, IAuthenticationStandardUser {
		private string userName;
		private string password;
		public User(Session session) : base(session) { }
		public string UserName {
			get { return userName; }
			set { SetPropertyValue("UserName", ref userName, value); }
		}
		[Browsable(false)]
		public string Password {
			get { return password; }
			set { SetPropertyValue("Password", ref password, value); }
		}
		public bool ComparePassword(string password) {
			return (this.password ?? string.Empty) == (password ?? string.Empty);
		}
	}
	/// <summary>
	/// Puts the logon window's class (the user name and password asked) into the model, with the
	/// password masked.
	/// </summary>
	public class LogonModule : ModuleBase {
		public LogonModule() {
			AdditionalBusinessClasses.Add(typeof(AuthenticationStandardLogonParameters));
		}
		public override void UpdateModel(Dictionary model) {
			base.UpdateModel(model);
			DictionaryNode view = model.RootNode.FindChildNode("Views").FindChildNode("DetailView", "ID", typeof(AuthenticationStandardLogonParameters).Name + "_DetailView");
			view.SetAttribute("Caption", "Log On");
			view.FindChildNode("Items").FindChildNode("PropertyEditor", "ID", "Password").SetAttribute("IsPassword", true);
		}
	}
	/// <summary>
	/// Turns the security on for each session's application with the site's one user (Admin,
	/// password "admin"), and sends every page request to Logon.aspx until the user has logged on.
	/// Registered in web.config.
	/// </summary>
	public class LogonHttpModule : IHttpModule {
		public const string UserName = "Admin";
		public const string Password = "admin";
		public void Init(HttpApplication context) {
			context.PostAcquireRequestState += delegate {
				WebApplication application = WebApplication.Instance;
				if(application == null || !context.Request.Path.EndsWith(".aspx", StringComparison.OrdinalIgnoreCase)) {
					return;
				}
				if(application.Security == null) {
					TurnOnSecurity(application);
				}
				if(application.IsLogonNeeded && !context.Request.Path.EndsWith("/Logon.aspx", StringComparison.OrdinalIgnoreCase)) {
					context.Response.Redirect("Logon.aspx?ReturnUrl=" + HttpUtility.UrlEncode(context.Request.RawUrl), false);
					context.CompleteRequest();
				}
			};
		}
		public static void TurnOnSecurity(XafApplication application) {
			ObjectSpace objectSpace = application.CreateObjectSpace();
			if(objectSpace.FindObject(typeof(User), new BinaryOperator("UserName", UserName)) == null) {
				User user = objectSpace.CreateObject<User>();
				user.UserName = UserName;
				user.Password = Password;
				objectSpace.CommitChanges();
			}
			application.Security = new SecuritySimple(new AuthenticationStandard(typeof(User), typeof(AuthenticationStandardLogonParameters)));
		}
		public void Dispose() {
		}
	}
	/// <summary>
	/// The logon window: the user name and password, and the Log On button; once the user is
	/// logged on, the page asked for (ReturnUrl), else the main page.
	/// </summary>
	public class LogonPage : WindowPage {
		const string WindowKey = "LogonWindow";
		protected ActionContainerHolder PopupActions;
		protected override WebWindow GetWindow() {
			WebApplication application = WebApplication.Instance;
			if(application == null || !application.IsLogonNeeded) {
				return null;
			}
			WebWindow window = Session[WindowKey] as WebWindow;
			if(window == null) {
				window = (WebWindow)application.CreateLogonWindow();
				Session[WindowKey] = window;
			}
			return window;
		}
		protected override IEnumerable<Control> GetContainerControls() {
			return new Control[] { PopupActions };
		}
		protected override void OnPreRender(EventArgs e) {
			WebApplication application = WebApplication.Instance;
			if(application != null && !application.IsLogonNeeded) {
				Session.Remove(WindowKey);
				string returnUrl = Request.QueryString["ReturnUrl"];
				Response.Redirect(!string.IsNullOrEmpty(returnUrl) && returnUrl.StartsWith("/", StringComparison.Ordinal) ? returnUrl : "Default.aspx", false);
				Context.ApplicationInstance.CompleteRequest();
			}
			base.OnPreRender(e);
		}
	}
}
