using System;
using System.Text.RegularExpressions;
using Xunit;

namespace ExpressApp.Web2.Tests {
	// The jobs run in the example web application through the web host.
	public class WebSiteTests : IClassFixture<WebSite> {
		readonly WebSite site;
		public WebSiteTests(WebSite site) {
			this.site = site;
		}
		static Browser LogOn(WebSite site, string password) {
			Browser browser = new Browser(site);
			browser.Get("Default.aspx");
			Assert.Equal("/Logon.aspx", browser.Url);
			browser.PostBack("Logon", "UserName_Edit", "Admin", "Password_Edit", password);
			return browser;
		}
		[Fact]
		public void LogOnWithTheSiteUserThenLogOff() {
			using(Browser browser = LogOn(site, "wrong")) {
				Assert.Equal("/Logon.aspx", browser.Url);
				Assert.Contains("Login failed for", browser.Html);
				Assert.Contains("type=\"password\"", browser.Html);
				browser.PostBack("Logon", "UserName_Edit", "Admin", "Password_Edit", "admin");
				Assert.Equal("/Default.aspx", browser.Url);
				Assert.Contains("<span id=\"ViewCaption\">Contact</span>", browser.Html);
				browser.PostBack("Logoff");
				browser.Get("Default.aspx");
				Assert.Equal("/Logon.aspx", browser.Url);
			}
		}
	}
}
