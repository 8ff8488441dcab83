/*
 * Defines the test user type and tests SecuritySimple with AuthenticationStandard against an
 * in-memory XPO store. Each test instance gets a fresh store holding user Sam with password
 * secret, and installs its security as the static SecuritySystem instance. Dispose removes that
 * instance. The Logon helper fills SecuritySystem's logon parameters object and calls Logon on the
 * object space.
 */
using System;
using DevExpress.ExpressApp;
using DevExpress.ExpressApp.DC;
using DevExpress.ExpressApp.Security;
using DevExpress.Xpo;
using DevExpress.Xpo.DB;
using Xunit;

namespace ExpressApp.Web2.Tests {
	public class TestUser : XPObject, IAuthenticationStandardUser {
		public TestUser(Session session) : base(session) { }
		public string UserName { get; set; }
		public string Password { get; set; }
		/// <summary>
		/// String equality is ordinal and case-sensitive, so "Secret" fails where "secret"
		/// succeeds, which the wrong-password test relies on.
		/// </summary>
		public bool ComparePassword(string password) {
			return Password == password;
		}
	}
	// Logon by name and password and the logoff state the web logoff action follows.
	public class SecurityTests : IDisposable {
		/// <summary>
		/// Each test class instance builds its own in-memory store, so users created in one test
		/// are not seen by another.
		/// </summary>
		readonly ObjectSpace objectSpace = new ObjectSpace(new UnitOfWork(new SimpleDataLayer(new InMemoryDataStore())), XafTypesInfo.Instance);
		readonly SecuritySimple security = new SecuritySimple(new AuthenticationStandard(typeof(TestUser), typeof(AuthenticationStandardLogonParameters)));
		public SecurityTests() {
			TestUser user = objectSpace.CreateObject<TestUser>();
			user.UserName = "Sam";
			user.Password = "secret";
			objectSpace.CommitChanges();
			SecuritySystem.SetInstance(security);
		}
		public void Dispose() {
			SecuritySystem.SetInstance(null);
		}
		void Logon(string userName, string password) {
			// The cast expects the static logon parameters to be the
			// AuthenticationStandardLogonParameters type given to the security object.
			AuthenticationStandardLogonParameters parameters = (AuthenticationStandardLogonParameters)SecuritySystem.LogonParameters;
			parameters.UserName = userName;
			parameters.Password = password;
			security.Logon(objectSpace);
		}
		[Fact]
		public void LogonEnablesLogoffUntilLoggedOff() {
			Assert.False(SecuritySystem.IsLogoffEnabled);
			Logon("Sam", "secret");
			Assert.True(SecuritySystem.IsLogoffEnabled);
			Assert.Equal("Sam", ((TestUser)security.User).UserName);
			security.Logoff();
			Assert.False(SecuritySystem.IsLogoffEnabled);
			// After logoff the logon parameters no longer hold the password.
			Assert.Null(((AuthenticationStandardLogonParameters)SecuritySystem.LogonParameters).Password);
		}
		[Fact]
		public void WrongPasswordOrUnknownUserRefused() {
			Assert.Throws<AuthenticationException>(delegate { Logon("Sam", "Secret"); });
			// An unknown user is refused with the same exception type as a wrong password.
			Assert.Throws<AuthenticationException>(delegate { Logon("Max", "secret"); });
			Assert.False(security.IsAuthenticated);
			Assert.False(SecuritySystem.IsLogoffEnabled);
		}
	}
}
