/*
 * Drives the web application's logon window through WebLogonController. A wrong password throws
 * and leaves logon needed, while the right one clears IsLogonNeeded. The logoff action of a view
 * window then follows the security state. The constructor sets the application up with a module
 * registering the logon parameters type, installs SecuritySimple and stores one user. Dispose
 * clears the static security instance.
 */
using System;
using DevExpress.ExpressApp;
using DevExpress.ExpressApp.Security;
using DevExpress.ExpressApp.Web;
using DevExpress.ExpressApp.Web.SystemModule;
using Xunit;

namespace ExpressApp.Web2.Tests {
	/// <summary>
	/// Registers the logon parameters type as a business class, so the logon window's view can show
	/// an object of that type.
	/// </summary>
	public class LogonTestModule : ModuleBase {
		public LogonTestModule() {
			AdditionalBusinessClasses.Add(typeof(AuthenticationStandardLogonParameters));
		}
	}
	// Log on in the web application's logon window, then log off from a view.
	public class LogonTests : IDisposable {
		readonly WebApplication application = new WebApplication();
		public LogonTests() {
			application.Modules.Add(new SystemAspNetModule());
			application.Modules.Add(new LogonTestModule());
			application.Setup();
			// Security is assigned after Setup and before any object space is created for the test
			// user.
			application.Security = new SecuritySimple(new AuthenticationStandard(typeof(TestUser), typeof(AuthenticationStandardLogonParameters)));
			ObjectSpace objectSpace = application.CreateObjectSpace();
			TestUser user = objectSpace.CreateObject<TestUser>();
			user.UserName = "Sam";
			user.Password = "secret";
			objectSpace.CommitChanges();
		}
		public void Dispose() {
			// SecuritySystem's instance is static, so it is cleared here to keep this test's logon
			// from reaching later tests.
			SecuritySystem.SetInstance(null);
			application.Dispose();
		}
		[Fact]
		public void LogonWindowLogsOnAndLogoffFollowsIt() {
			Assert.True(application.IsLogonNeeded);
			Window logonWindow = application.CreateLogonWindow();
			WebLogonController logonController = logonWindow.GetController<WebLogonController>();
			// The web logon window shows no active Cancel action.
			Assert.False(logonController.CancelAction.Active);
			AuthenticationStandardLogonParameters parameters = (AuthenticationStandardLogonParameters)logonWindow.View.CurrentObject;
			parameters.UserName = "Sam";
			parameters.Password = "wrong";
			// A failed accept throws AuthenticationException, and the application still needs
			// logon afterwards.
			Assert.Throws<AuthenticationException>(delegate { logonController.AcceptAction.DoExecute(); });
			Assert.True(application.IsLogonNeeded);
			parameters.Password = "secret";
			logonController.AcceptAction.DoExecute();
			Assert.False(application.IsLogonNeeded);
			Window window = application.CreateWindow(TemplateContext.View, null, false);
			window.SetView(application.CreateListView(application.CreateObjectSpace(), typeof(TestUser), true));
			Assert.True(window.GetController<LogoffController>().LogoffAction.Active);
			// A new view is set after Logoff, and the logoff action's state is read only after
			// that SetView.
			application.Security.Logoff();
			window.SetView(application.CreateListView(application.CreateObjectSpace(), typeof(TestUser), true));
			Assert.False(window.GetController<LogoffController>().LogoffAction.Active);
		}
	}
}
