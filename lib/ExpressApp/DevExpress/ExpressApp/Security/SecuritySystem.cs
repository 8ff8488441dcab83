using System;
using System.ComponentModel;
using DevExpress.Data.Filtering;
using DevExpress.Persistent.Base;

namespace DevExpress.ExpressApp.Security {
	// The security an application runs with: who the user is, how the user logs on and off.
	public interface ISecurity {
		object User { get; }
		// The object the logon window edits (user name and password); null when none is asked.
		object LogonParameters { get; }
		bool NeedLogonParameters { get; }
		bool IsAuthenticated { get; }
		void Logon(ObjectSpace objectSpace);
		void Logoff();
	}
	// The running application's security. Each web session keeps its own instance and user.
	public static class SecuritySystem {
		private static readonly IValueManager<ISecurity> instance = ValueManager.CreateValueManager<ISecurity>();
		public static ISecurity Instance {
			get { return instance.Value; }
		}
		public static void SetInstance(ISecurity security) {
			instance.Value = security;
		}
		public static object LogonParameters {
			get { return Instance != null ? Instance.LogonParameters : null; }
		}
		// A user who logged on through the logon window may log off; with no security, or a
		// security that asks nothing, there is nobody to log off.
		public static bool IsLogoffEnabled {
			get { return Instance != null && Instance.NeedLogonParameters && Instance.IsAuthenticated; }
		}
	}
	public class AuthenticationException : Exception {
		public AuthenticationException(string message)
			: base(message) {
		}
	}
	// A user that logs on with a name and a password.
	public interface IAuthenticationStandardUser {
		bool ComparePassword(string password);
	}
	// What the logon window asks.
	public class AuthenticationStandardLogonParameters {
		public string UserName { get; set; }
		[PasswordPropertyText(true)]
		public string Password { get; set; }
	}
	// How a user is found and checked at logon.
	public abstract class AuthenticationBase {
		public abstract object LogonParameters { get; }
		public abstract bool AskLogonParametersViaUI { get; }
		public abstract object Authenticate(ObjectSpace objectSpace);
		public virtual void Logoff() { }
	}
	// Logon by user name and password: the user is the persistent object of the user type
	// with that name, and it checks the password itself.
	public class AuthenticationStandard : AuthenticationBase {
		private readonly Type userType;
		private readonly Type logonParametersType;
		private AuthenticationStandardLogonParameters logonParameters;
		public AuthenticationStandard(Type userType, Type logonParametersType) {
			this.userType = userType;
			this.logonParametersType = logonParametersType;
		}
		public override object LogonParameters {
			get {
				if(logonParameters == null) {
					logonParameters = (AuthenticationStandardLogonParameters)Activator.CreateInstance(logonParametersType);
				}
				return logonParameters;
			}
		}
		public override bool AskLogonParametersViaUI {
			get { return true; }
		}
		public override object Authenticate(ObjectSpace objectSpace) {
			AuthenticationStandardLogonParameters parameters = (AuthenticationStandardLogonParameters)LogonParameters;
			string userName = parameters.UserName;
			if(string.IsNullOrEmpty(userName)) {
				throw new ArgumentException("The user name must not be empty.");
			}
			IAuthenticationStandardUser user = (IAuthenticationStandardUser)objectSpace.FindObject(userType, new BinaryOperator("UserName", userName));
			// Wrong name and wrong password give one message, so the reply tells nothing of which
			// users exist.
			if(user == null || !user.ComparePassword(parameters.Password)) {
				throw new AuthenticationException("Login failed for '" + userName + "'. Make sure your user name is correct and retype the password in the correct case.");
			}
			return user;
		}
		// The password typed is not kept after logon or logoff.
		public override void Logoff() {
			logonParameters = null;
		}
	}
	// One kind of user with full rights: logon checks who the user is, nothing more.
	public class SecuritySimple : ISecurity {
		private readonly AuthenticationBase authentication;
		private object user;
		public SecuritySimple(AuthenticationBase authentication) {
			this.authentication = authentication;
		}
		public AuthenticationBase Authentication {
			get { return authentication; }
		}
		public object User {
			get { return user; }
		}
		public object LogonParameters {
			get { return authentication.LogonParameters; }
		}
		public bool NeedLogonParameters {
			get { return authentication.AskLogonParametersViaUI; }
		}
		public bool IsAuthenticated {
			get { return user != null; }
		}
		public void Logon(ObjectSpace objectSpace) {
			user = authentication.Authenticate(objectSpace);
		}
		public void Logoff() {
			user = null;
			authentication.Logoff();
		}
	}
}
