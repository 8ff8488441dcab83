using System;
using System.Collections.Generic;
using DevExpress.ExpressApp.Security;
using DevExpress.ExpressApp.Templates;

namespace DevExpress.ExpressApp {
	public abstract partial class XafApplication {
		private ISecurity security;
		// The security the application runs with; it becomes the security system's instance, which
		// each web session keeps for itself.
		public ISecurity Security {
			get { return security; }
			set {
				security = value;
				SecuritySystem.SetInstance(value);
			}
		}
		public bool IsLogonNeeded {
			get { return security != null && security.NeedLogonParameters && !security.IsAuthenticated; }
		}
		// The platform's logon controller: the most derived of those the modules register.
		private List<Controller> CreateLogonControllers() {
			List<Controller> all = CreateControllers();
			List<Controller> result = all.FindAll(delegate(Controller controller) {
				return controller is LogonController && !all.Exists(delegate(Controller other) {
					return other.GetType() != controller.GetType() && controller.GetType().IsAssignableFrom(other.GetType());
				});
			});
			return result;
		}
		// The logon window shows the logon parameters; its logon controller's accept action logs on.
		public Window CreateLogonWindow() {
			Window window = CreateWindow(TemplateContext.LogonWindow, CreateLogonControllers(), false);
			window.SetView(CreateDetailView(CreateObjectSpace(), security.LogonParameters, true));
			return window;
		}
		// Logs on with the logon parameters; a refused logon throws and leaves the user logged off.
		public void Logon(ObjectSpace objectSpace) {
			security.Logon(objectSpace);
		}
	}
}
