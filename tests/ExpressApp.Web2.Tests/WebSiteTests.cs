/*
 * End-to-end tests against the example site, shared through an xUnit class fixture so that one
 * server serves every test in the class. Each test logs on with a new Browser through LogOn. It
 * then drives pages by Get and PostBack, using the criteria editor's callbacks, menu clicks whose
 * item ids are read from the rendered menu, and grid sort events. The asserts check the returned
 * HTML, content headers and cookies.
 */
using System;
using System.Net;
using System.Text.RegularExpressions;
using Xunit;

namespace ExpressApp.Web2.Tests {
	// The jobs run in the example web application through the web host.
	public class WebSiteTests : IClassFixture<WebSite> {
		readonly WebSite site;
		public WebSiteTests(WebSite site) {
			this.site = site;
		}
		/// <summary>
		/// Cookies are re-added with name and value only, so the container files them under the
		/// site's address and their other settings are dropped. The browser is returned even when
		/// the logon fails, which the first test uses with "wrong".
		/// </summary>
		static Browser LogOn(WebSite site, string password, params Cookie[] cookies) {
			Browser browser = new Browser(site);
			foreach(Cookie cookie in cookies) {
				browser.Cookies.Add(new Uri(site.Address), new Cookie(cookie.Name, cookie.Value));
			}
			browser.Get("Default.aspx");
			Assert.StartsWith("/Logon.aspx", browser.Url);
			browser.PostBack("Logon", "UserName_Edit", "Admin", "Password_Edit", password);
			return browser;
		}
		[Fact]
		public void LogOnWithTheSiteUserThenLogOff() {
			using(Browser browser = LogOn(site, "wrong")) {
				Assert.StartsWith("/Logon.aspx", browser.Url);
				// A failed logon stays on the logon page with the message and a password input.
				Assert.Contains("Login failed for", browser.Html);
				Assert.Contains("type=\"password\"", browser.Html);
				browser.PostBack("Logon", "UserName_Edit", "Admin", "Password_Edit", "admin");
				Assert.Equal("/Default.aspx", browser.Url);
				Assert.Contains("<span id=\"ViewCaption\">Contact</span>", browser.Html);
				// After the logoff postback, a new request for Default.aspx is sent back to the
				// logon page.
				browser.PostBack("Logoff");
				browser.Get("Default.aspx");
				Assert.StartsWith("/Logon.aspx", browser.Url);
			}
		}
		[Fact]
		public void PageCarriesTheTestScriptsOfItsControlsInTestMode() {
			using(Browser browser = LogOn(site, "admin")) {
				string html = browser.Get("Default.aspx?ViewID=Department_DetailView");
				Assert.Contains("function ASPxSimpleLookup(id, caption", html);
				Assert.Contains("function DefaultControl(id, caption", html);
			}
		}
		[Fact]
		public void CriteriaEditorTakesAParameterAndTheFilterIsSaved() {
			using(Browser browser = LogOn(site, "admin")) {
				browser.Get("Default.aspx?ViewID=ContactFilter_DetailView");
				// The editor's callbacks, as aspxFCAddCondition, aspxFCChangeValue and the Remove link send them.
				browser.PostBack("", "", new string[] { "__CALLBACKID", "Criteria_Edit", "__CALLBACKPARAM", "AddCondition|-1|Name|Like" });
				browser.PostBack("", "", new string[] { "__CALLBACKID", "Criteria_Edit", "__CALLBACKPARAM", "AddCondition|-1|Salary|Greater" });
				// Salary's column is its property editor's: the value is shown in the editor's format.
				Assert.Contains("<td>Salary</td><td>Greater</td><td><input type=\"text\" value=\"" + string.Format("{0:c}", 0m), browser.Html);
				// Conditions are indexed from 0 in the order they were added: 1 is the Salary
				// condition, and removing 0 drops the Name one. That leaves only the Salary
				// criterion asserted next, with its quotes HTML-encoded.
				browser.PostBack("", "", new string[] { "__CALLBACKID", "Criteria_Edit", "__CALLBACKPARAM", "ChangeValue|1|0|@MinSalary" });
				browser.PostBack("", "", new string[] { "__CALLBACKID", "Criteria_Edit", "__CALLBACKPARAM", "Remove|0" });
				Assert.Contains("value=\"[Salary] > &#39;@MinSalary&#39;\"", browser.Html);
				browser.Get("Default.aspx?ViewID=ContactFilter_DetailView");
				browser.PostBack("Save", "Name_Edit", "Rich");
				string html = browser.Get("Default.aspx?ViewID=ContactFilter_ListView");
				Assert.Contains(">Rich</td>", html);
				// The list shows the saved criterion as HTML-encoded text.
				Assert.Contains(">[Salary] &gt; &#39;@MinSalary&#39;</td>", html);
			}
		}
		[Fact]
		public void SavedFilterWithAParameterIsAppliedToTheContacts() {
			using(Browser browser = LogOn(site, "admin")) {
				// Two contacts with salaries 10 and 60 lie on either side of the 50 that
				// @MinSalary stands for.
				foreach(string[] contact in new string[][] { new string[] { "Poor", "10" }, new string[] { "Well", "60" } }) {
					browser.Get("Default.aspx?ViewID=Contact_DetailView");
					browser.PostBack("Save", "Name_Edit", contact[0], "Salary_Edit", contact[1]);
				}
				browser.Get("Default.aspx?ViewID=ContactFilter_DetailView");
				browser.PostBack("", "", new string[] { "__CALLBACKID", "Criteria_Edit", "__CALLBACKPARAM", "AddCondition|-1|Salary|Greater" });
				// Here the Salary condition is the only one, so its index is 0.
				browser.PostBack("", "", new string[] { "__CALLBACKID", "Criteria_Edit", "__CALLBACKPARAM", "ChangeValue|0|0|@MinSalary" });
				browser.PostBack("Save", "Name_Edit", "Paid");
				string html = browser.Get("Default.aspx?ViewID=Contact_ListView");
				Assert.Contains(">Poor<", html);
				// The filter is applied from the list's Filter action; @MinSalary is the site's setting, 50.
				Match item = Regex.Match(html, "aspxMIClick\\(&#39;ApplyContactFilter_Menu&#39;,&#39;([^&]*)&#39;,event\\);return false;\">Paid<");
				// The menu item id read from the rendered menu is posted as "CLICK|id". With
				// MinSalary 50, 60 > 50 keeps Well and 10 drops Poor.
				html = browser.PostBack("ApplyContactFilter$Menu", "CLICK|" + item.Groups[1].Value, new string[0]);
				Assert.Contains(">Well<", html);
				Assert.DoesNotContain(">Poor<", html);
			}
		}
		[Fact]
		public void ReferenceConditionKeepsTheChosenObjectsKey() {
			using(Browser browser = LogOn(site, "admin")) {
				browser.Get("Default.aspx?ViewID=Department_DetailView");
				browser.PostBack("Save", "Title_Edit", "Audit");
				foreach(string name in new string[] { "Auditor", "Outsider" }) {
					// The department's key is read from the Contact detail view's lookup options.
					// Outsider is saved with an empty selection, so it has no department.
					string key = Regex.Match(browser.Get("Default.aspx?ViewID=Contact_DetailView"), "<option value=\"(\\d+)\">Audit<").Groups[1].Value;
					browser.PostBack("Save", "Name_Edit", name, "Department_Edit$Select", name == "Auditor" ? key : "");
				}
				// The tabbed contact view has the ASPx lookup, so the filter's Department column offers the departments.
				browser.Get("Default.aspx?ViewID=ContactFilter_DetailView");
				browser.PostBack("", "", new string[] { "__CALLBACKID", "Criteria_Edit", "__CALLBACKPARAM", "AddCondition|-1|Department|Equal" });
				// The option text may be surrounded by whitespace in the filter's value editor,
				// hence the \s* around Audit.
				string audit = Regex.Match(browser.Html, "<option value=\"(\\d+)\">\\s*Audit\\s*<").Groups[1].Value;
				browser.PostBack("", "", new string[] { "__CALLBACKID", "Criteria_Edit", "__CALLBACKPARAM", "ChangeValue|0|0|" + audit });
				// The criterion holds the department's key, not its title.
				Assert.Contains("value=\"[Department] = " + audit + "\"", browser.Html);
				browser.Get("Default.aspx?ViewID=ContactFilter_DetailView");
				browser.PostBack("Save", "Name_Edit", "Audit only");
				string html = browser.Get("Default.aspx?ViewID=Contact_ListView");
				Match item = Regex.Match(html, "aspxMIClick\\(&#39;ApplyContactFilter_Menu&#39;,&#39;([^&]*)&#39;,event\\);return false;\">Audit only<");
				html = browser.PostBack("ApplyContactFilter$Menu", "CLICK|" + item.Groups[1].Value, new string[0]);
				Assert.Contains(">Auditor<", html);
				Assert.DoesNotContain(">Outsider<", html);
			}
		}
		[Fact]
		public void PivotGridOfTheContactsDownloadsAsText() {
			using(Browser browser = LogOn(site, "admin")) {
				// Salaries by kind: Person 100 + 5 = 105 and Company 40, for a grand total of 145;
				// these are the rows checked below.
				foreach(string[] contact in new string[][] { new string[] { "Person", "3", "100" }, new string[] { "Company", "3", "40" }, new string[] { "Person", "3", "5" } }) {
					browser.Get("Default.aspx?ViewID=Contact_DetailView");
					browser.PostBack("Save", "Name_Edit", "C", "Kind_Edit", contact[0], "Rank_Edit", contact[1], "Salary_Edit", contact[2]);
				}
				// Each download is the file alone, never followed by the page.
				for(int i = 0; i < 20; i++) {
					browser.Get("Default.aspx?ViewID=ContactAnalysis_DetailView");
					Match txt = Regex.Match(browser.Html, "aspxMIClick\\(&#39;ExportPivotGrid_Menu&#39;,&#39;([^&]*)&#39;,event\\);return false;\">Txt<");
					string text = browser.PostBack("ExportPivotGrid$Menu", "CLICK|" + txt.Groups[1].Value, new string[0]);
					// The postback's response is the exported file itself, sent as a text/plain
					// attachment named PivotGrid.txt. EndsWith skips any lines before the data
					// rows.
					Assert.Equal("text/plain", browser.ContentHeader("Content-Type"));
					Assert.Equal("attachment; filename=PivotGrid.txt", browser.ContentHeader("Content-Disposition"));
					Assert.EndsWith("Person\t105\t105\r\nCompany\t40\t40\r\nGrand Total\t145\t145\r\n", text);
				}
			}
		}
		[Fact]
		public void GridSortingKeptForTheUsersNextRequests() {
			using(Browser browser = LogOn(site, "admin")) {
				foreach(string title in new string[] { "Alpha", "Beta" }) {
					browser.Get("Default.aspx?ViewID=Department_DetailView");
					browser.PostBack("Save", "Title_Edit", title);
				}
				browser.Get("Default.aspx?ViewID=Department_ListView");
				// Two sort events on Title: the asserts expect the second to leave the grid
				// descending, shown by the ▼ (&#9660;) mark and Beta listed before Alpha.
				browser.PostBack("Grid", "SORT|Title", new string[0]);
				browser.PostBack("Grid", "SORT|Title", new string[0]);
				// Visiting another view and coming back shows that the sort was kept across
				// requests.
				browser.Get("Default.aspx?ViewID=Contact_ListView");
				string html = browser.Get("Default.aspx?ViewID=Department_ListView");
				Assert.Contains("&#9660;", html);
				Assert.True(html.IndexOf(">Beta<") < html.IndexOf(">Alpha<"), "sorted descending");
				// The settings are also kept for 30 days in a cookie, which a new session reads.
				Cookie cookie = browser.Cookies.GetCookies(new Uri(site.Address))["Department_ListView_Settings"];
				// The cookie's expiry must fall within five minutes either side of now plus 30
				// days.
				Assert.InRange(cookie.Expires, DateTime.Now.AddDays(30).AddMinutes(-5), DateTime.Now.AddDays(30).AddMinutes(5));
				// A new browser carrying only this cookie gets the descending sort in its own
				// session.
				using(Browser next = LogOn(site, "admin", cookie)) {
					Assert.Contains("&#9660;", next.Get("Default.aspx?ViewID=Department_ListView"));
				}
			}
		}
		[Fact]
		public void StoredSettingsOfAColumnNoLongerInTheModelAreIgnored() {
			// The cookie value is URL-encoded XML sorting by a column named Gone, which the model
			// does not have.
			Cookie cookie = new Cookie("Department_ListView_Settings", WebUtility.UrlEncode("<ListView ID=\"Department_ListView\"><Columns><ColumnInfo ID=\"Gone\" SortIndex=\"0\" SortOrder=\"Descending\" /></Columns></ListView>"));
			using(Browser browser = LogOn(site, "admin", cookie)) {
				string html = browser.Get("Default.aspx?ViewID=Department_ListView");
				// The grid still renders, with Title's sort link and no trace of the unknown
				// column.
				Assert.Contains("SORT|Title", html);
				Assert.DoesNotContain("Gone", html);
			}
		}
	}
}
