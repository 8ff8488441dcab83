/*
 * Drives a running web site through Client sessions, which load pages, click menu items, post back
 * with field values, open popup windows and make grid callbacks, and then checks the returned HTML
 * and text. Every test in WebAppJobsTests shares one SiteHost for its class, so objects one test
 * saves stay in the data the others see; Unique gives each test names of its own to find in the
 * pages. Two tests copy the page's framework script into Node through RunNode and print the calls
 * it makes. EmptySiteTests gets its own fixture instance, so its lookup test sees none of those
 * objects.
 */
using System;
using System.Diagnostics;
using System.Text.RegularExpressions;
using Xunit;

namespace ExpressApp.Web.Tests {
	public class WebAppJobsTests : IClassFixture<SiteHost> {
		readonly SiteHost host;
		public WebAppJobsTests(SiteHost host) {
			this.host = host;
		}
		/// <summary>
		/// Writes the script to a temporary file and runs it with the node executable on the PATH,
		/// returning what the script printed. Standard output comes first, then standard error, and
		/// the trimmed result has no trailing newline from the last console.log. The file is
		/// deleted only after the process has exited.
		/// </summary>
		static string RunNode(string script) {
			string file = System.IO.Path.GetTempFileName();
			System.IO.File.WriteAllText(file, script);
			ProcessStartInfo start = new ProcessStartInfo("node", file) { UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true };
			using(Process process = Process.Start(start)) {
				string output = process.StandardOutput.ReadToEnd() + process.StandardError.ReadToEnd();
				process.WaitForExit();
				System.IO.File.Delete(file);
				return output.Trim();
			}
		}
		static string Unique(string prefix) {
			// The "N" format gives 32 hex digits with no hyphens, and six of them are kept, so "A"
			// becomes something like "A" plus six hex characters. This lets an assertion find this
			// test's own row among rows left by the other tests on the shared host.
			return prefix + Guid.NewGuid().ToString("N").Substring(0, 6);
		}
		/// <summary>
		/// Each call starts a new Client, opens the contact list, picks Contact from the New menu
		/// and posts Save with the name/value pairs. The client is left on the saved contact's
		/// detail view, so callers can post further actions on that same object.
		/// </summary>
		Client NewContact(out Client client, params string[] fieldValues) {
			client = new Client(host.Address);
			client.Get("Default.aspx?ViewID=Contact_ListView");
			client.ClickMenuItem("New_Menu", "Contact");
			client.PostBack("Save", "", fieldValues);
			return client;
		}
		[Fact]
		public void ListViewShowsTheObjectsSortsThemAndOpensARow() {
			// The names start with "A" and "B", so sorting by Name puts first before second, and
			// descending order reverses them.
			string first = Unique("A"), second = Unique("B");
			Client client;
			// The second name is saved first, so the order the rows come back in is the sort's
			// doing and not the order of creation.
			NewContact(out client, "Name_Edit", second);
			NewContact(out client, "Name_Edit", first);
			client.Get("Default.aspx?ViewID=Contact_ListView");
			Assert.Contains(first, client.Text);
			Assert.Contains(second, client.Text);
			// Finds the postback target of the Name column header from the sort link's
			// __doPostBack call.
			Match header = Regex.Match(client.Html, "testaction=\"Name\" href=\"javascript:__doPostBack\\(&#39;([^&]*)&#39;");
			client.PostBack(header.Groups[1].Value, "");
			// The header is matched again because the first click returned a new page.
			client.PostBack(Regex.Match(client.Html, "testaction=\"Name\" href=\"javascript:__doPostBack\\(&#39;([^&]*)&#39;").Groups[1].Value, "");
			Assert.True(client.Text.IndexOf(second, StringComparison.Ordinal) < client.Text.IndexOf(first, StringComparison.Ordinal), "descending after the second click");
			// Captures a row's itemClick target and its row index, which are posted back as the
			// event target and argument.
			Match row = Regex.Match(client.Html, "itemClick\\(&#39;([^&]*)&#39;, &#39;(\\d+)&#39;\\)");
			client.PostBack(row.Groups[1].Value, row.Groups[2].Value);
			Assert.Contains("Save", client.Text);
			Assert.Contains("name=\"Name_Edit\"", client.Html);
		}
		[Fact]
		public void FirstRowClickAfterAViewChangeOpensTheObject() {
			Client client;
			NewContact(out client, "Name_Edit", Unique("V"));
			// Switches views through the navigation menu before clicking the first row, which is
			// the case the test name describes.
			client.ClickMenuItem("Navigation", "Contact");
			Match row = Regex.Match(client.Html, "itemClick\\(&#39;([^&]*)&#39;, &#39;(\\d+)&#39;\\)");
			client.PostBack(row.Groups[1].Value, row.Groups[2].Value);
			Assert.Contains("name=\"Name_Edit\"", client.Html);
		}
		[Fact]
		public void DetailViewEditsEachKindOfProperty() {
			string name = Unique("C");
			Client client;
			// Fields are posted as name/value pairs: one field of each kind, with the checkbox
			// sent as "on" and the enum as its text.
			NewContact(out client, "Name_Edit", name, "Birthday_Edit", "1/2/1990", "Rank_Edit", "7", "Salary_Edit", "1200.5",
				"WorkTime_Edit", "08:30:00", "Active_Edit", "on", "Kind_Edit", "Company", "Password_Edit", "secret", "Notes_Edit", "hello");
			client.Get("Default.aspx?ViewID=Contact_ListView");
			string text = client.Text;
			// The list shows the date as 01/02/1990 00:00:00 and the password as asterisks. Notes
			// are not part of the pattern.
			Assert.Matches(name + " 01/02/1990 00:00:00 7 1200.5 08:30:00 True Company \\*+ ", text);
			// The plain password must not appear anywhere in the markup.
			Assert.DoesNotContain("secret", client.Html);
		}
		[Fact]
		public void SavingAnotherFieldKeepsThePassword() {
			string name = Unique("W");
			Client client;
			NewContact(out client, "Name_Edit", name, "Password_Edit", "secret");
			// Only Rank_Edit is posted here, so Password_Edit arrives empty.
			client.PostBack("Save", "", "Rank_Edit", "4");
			client.Get("Default.aspx?ViewID=Contact_ListView");
			// The asterisks after the defaults (0, 00:00:00, False, Person) show that the password
			// survived a save that did not post it.
			Assert.Matches(name + " 4 0 00:00:00 False Person \\*+ ", client.Text);
		}
		[Fact]
		public void SaveAndCloseInTheMainWindowShowsTheViewBefore() {
			string name = Unique("S");
			Client client = new Client(host.Address);
			client.Get("Default.aspx?ViewID=Contact_ListView");
			client.ClickMenuItem("New_Menu", "Contact");
			client.PostBack("SaveAndClose", "", "Name_Edit", name);
			// With the detail view closed there is no Name_Edit input, and the list it returned to
			// shows the new name.
			Assert.DoesNotContain("name=\"Name_Edit\"", client.Html);
			Assert.Contains(name, client.Text);
			client.ClickMenuItem("Navigation", "Department");
			Assert.Contains("<span id=\"ViewCaption\">Department</span>", client.Html);
		}
		[Fact]
		public void EditRejectedByAConversionKeepsTheValue() {
			string name = Unique("D");
			Client client;
			NewContact(out client, "Name_Edit", name, "Rank_Edit", "3");
			// "abc" cannot become Rank, so the save is rejected with a validation message.
			client.PostBack("Save", "", "Rank_Edit", "abc");
			Assert.Contains("The value of 'Rank' is not valid", client.Text);
			client.Get("Default.aspx?ViewID=Contact_ListView");
			// The optional token between the name and 3 allows for a column that may be empty, so
			// only the stored 3 is checked.
			Assert.Matches(name + " \\S* ?3 ", client.Text);
		}
		[Fact]
		public void LookupPicksARelatedObjectFromTheDropDown() {
			string title = Unique("Dept");
			Client client = new Client(host.Address);
			client.Get("Default.aspx?ViewID=Department_ListView");
			client.ClickMenuItem("New_Menu", "Department");
			client.PostBack("Save", "", "Title_Edit", title);
			// The generated detail view keeps the default lookup editor (the tabbed one has the ASPx lookup).
			client.Get("Default.aspx?ViewID=Contact_DetailView");
			// Reads the option index that the Department_Edit select gives the new title. That
			// index, not a key, is what the form posts.
			Match option = Regex.Match(client.Html, "<option value=\"(\\d+)\">" + title + "</option>");
			Assert.True(option.Success);
			string name = Unique("E");
			client.PostBack("Save", "", "Name_Edit", name, "Department_Edit$Select", option.Groups[1].Value);
			client.Get("Default.aspx?ViewID=Contact_ListView");
			// The name and the title appear in that order in the contact list.
			Assert.Matches(name + ".*" + title, client.Text);
		}
		[Fact]
		public void NavigationShowsTheStartupViewAndSwitchesViews() {
			Client client = new Client(host.Address);
			client.Get("Default.aspx");
			Assert.Contains("<span id=\"ViewCaption\">Contact</span>", client.Html);
			client.ClickMenuItem("Navigation", "Department");
			Assert.Contains("<span id=\"ViewCaption\">Department</span>", client.Html);
		}
		[Fact]
		public void NavigationLinksShowTheItemsOfTheModelsGroups() {
			Client client = new Client(host.Address);
			client.Get("Default.aspx");
			Assert.Contains(">Directory<", client.Html);
			client.ClickMenuItem("Navigation", "Directory");
			Assert.Contains("<span id=\"ViewCaption\">Contact</span>", client.Html);
			// Takes the postback target of the Department link inside the NavigationLinks span
			// shown for the Directory group.
			Match link = Regex.Match(client.Html, "<span id=\"NavigationLinks\">.*?__doPostBack\\(&#39;([^&]*)&#39;,&#39;&#39;\\)\">Department</a>");
			client.PostBack(link.Groups[1].Value, "");
			Assert.Contains("<span id=\"ViewCaption\">Department</span>", client.Html);
		}
		[Fact]
		public void RowActionOfTheListRunsOnItsRow() {
			string name = Unique("R");
			Client client;
			NewContact(out client, "Name_Edit", name);
			client.Get("Default.aspx?ViewID=Contact_ListView");
			// Matches from a <tr> up to the contact's name without crossing a </tr>, so the match
			// stays inside that contact's row.
			Match row = Regex.Match(client.Html, "<tr[^>]*>((?!</tr>).)*" + name, RegexOptions.Singleline);
			// The Delete link is searched only within that row, so the postback deletes this
			// contact and not another one.
			Match delete = Regex.Match(row.Value, "testaction=\"Delete\"[^>]*href=\"javascript:__doPostBack\\(&#39;([^&]*)&#39;,&#39;&#39;\\)\">Delete</a>");
			client.PostBack(delete.Groups[1].Value, "");
			Assert.DoesNotContain(name, client.Text);
			client.Get("Default.aspx?ViewID=Contact_ListView");
			// A fresh load of the list shows the deletion was stored and not only hidden on the
			// returned page.
			Assert.DoesNotContain(name, client.Text);
		}
		[Fact]
		public void ASPxLookupPicksTheHeadOfADepartment() {
			string name = Unique("H"), title = Unique("Head");
			Client client;
			NewContact(out client, "Name_Edit", name);
			client.Get("Default.aspx?ViewID=Department_ListView");
			client.ClickMenuItem("New_Menu", "Department");
			// The Head drop-down on the new department lists contacts, and the option index of
			// this test's contact is what Head_Edit$DropDown posts.
			string index = Regex.Match(client.Html, "<option value=\"(\\d+)\"[^>]*>\\s*" + name + "\\s*</option>").Groups[1].Value;
			client.PostBack("Save", "", "Title_Edit", title, "Head_Edit$DropDown", index);
			client.Get("Default.aspx?ViewID=Department_ListView");
			// PAGE|999 is past the end and shows the last page, where this test expects the new
			// department to appear.
			client.PostBack("Grid", "PAGE|999");
			Assert.Contains(name + " " + title, client.Text);
		}
		[Fact]
		public void DeleteInADetailViewIsSavedAtOnce() {
			string name = Unique("F");
			Client client;
			NewContact(out client, "Name_Edit", name);
			client.PostBack("Delete", "");
			// A new Client has its own session, so the missing name shows the delete was committed
			// without any Save.
			client = new Client(host.Address);
			client.Get("Default.aspx?ViewID=Contact_ListView");
			Assert.DoesNotContain(name, client.Text);
		}
		[Fact]
		public void PopupWindowOfTheLookupCreatesAnObject() {
			string name = Unique("Popup"), title = Unique("Dept");
			Client client = DepartmentsGrid();
			client.ClickMenuItem("New_Menu", "Department");
			// Captures the lookup's popup URL and the xafDropDownLookupProcessNewObject(...) call
			// that runs once the popup has closed.
			Match add = Regex.Match(client.Html, "xafShowPopup\\('([^']*)'[^{]*\\{ (xafDropDownLookupProcessNewObject\\([^)]*\\))");
			Client popup = client.OpenWindow();
			popup.Get(add.Groups[1].Value);
			// The popup's detail view has no New menu of its own.
			Assert.DoesNotContain("aspxMIClick(&#39;New_Menu&#39;", popup.Html);
			Assert.Contains("window.xafAcceptClientButtonId = 'PopupActions_DialogOK'", popup.Html);
			popup.PostBack("PopupActions$DialogOK", "", "Name_Edit", name);
			Assert.Contains("xafClosePopup();", popup.Html);
			// The closed popup leaves the new object's key to the opener, whose script (xaf.js, run here in Node with
			// the page's WebForm_DoCallback printing its call) hands it to the lookup's callback.
			Assert.Contains("WebForm_InitCallback", client.Html);
			// The key of the object created in the popup, as the popup leaves it in
			// ddLookupResult.
			string key = Regex.Match(popup.Html, "ddLookupResult = '([^']*)'").Groups[1].Value;
			// Copies the framework's client functions from the marker comment through the
			// itemClick line, for Node to run.
			string xaf = Regex.Match(client.Html, "// The framework's client functions.*?function itemClick[^\n]*", RegexOptions.Singleline).Value;
			// The WebForm_DoCallback stub prints "id|arg", so splitting on '|' gives the callback
			// target at index 0 and its argument at index 1.
			string[] callback = RunNode("var window = globalThis; function WebForm_DoCallback(id, arg) { console.log(id + '|' + arg); }\n" +
				xaf + "\nwindow.ddLookupResult = '" + key + "';\n" + add.Groups[2].Value).Split('|');
			// The part of the callback reply after the first "><" is split into the lookup's items
			// at each '|'.
			string[] items = client.Callback(callback[0], callback[1]).Split(new[] { "><" }, StringSplitOptions.None)[1].Split('|');
			// The item of the new object is the one with at least two '<'. For example, name + "<"
			// + key + "<" splits into name, key and an empty part, three parts in all.
			int chosen = Array.FindIndex(items, item => item.Split('<').Length > 2);
			Assert.Equal(name + "<" + key + "<", items[chosen]);
			// The found item's position is its drop-down index, so it is posted as
			// Head_Edit$DropDown.
			client.PostBack("Save", "", "Title_Edit", title, "Head_Edit$DropDown", chosen.ToString());
			client.Get("Default.aspx?ViewID=Department_ListView");
			client.PostBack("Grid", "PAGE|999");
			Assert.Contains(name + " " + title, client.Text);
		}
		[Fact]
		public void FindDialogOfASearchLookupAcceptsTheClickedOrTickedRow() {
			string title = Unique("Find"), name = Unique("S");
			Client client = DepartmentsGrid(title);
			client.Get("Default.aspx?ViewID=Contact_ListView");
			client.ClickMenuItem("New_Menu", "Contact");
			// Captures the popup URL and the first argument of xafFindLookupProcessFindObject,
			// which is posted back later as the event target.
			Match find = Regex.Match(client.Html, "xafShowPopup\\('([^']*)'[^{]*\\{ xafFindLookupProcessFindObject\\('([^']*)'");
			string key = null;
			// The first pass accepts a row by clicking it, and the second by ticking its checkbox.
			foreach(bool click in new[] { true, false }) {
				Client popup = client.OpenWindow();
				popup.Get(find.Groups[1].Value);
				popup.PostBack("Grid", "PAGE|999");
				// Captures the row index from aspxGVRowClick and the key from the row's Grid$Sel
				// checkbox, for the row holding the department's title.
				Match row = Regex.Match(popup.Html, "aspxGVRowClick\\(&#39;Grid&#39;,(\\d+),event\\);\">\\s*<td><input type=\"checkbox\" name=\"Grid\\$Sel\" value=\"([^\"]*)\"((?!</tr>).)*" + title, RegexOptions.Singleline);
				key = row.Groups[2].Value;
				if(click) {
					popup.PostBack("Grid", "ROWCLICK|" + row.Groups[1].Value);
					// A row click in the find dialog selects the row instead of opening a detail
					// view with Title_Edit.
					Assert.DoesNotContain("name=\"Title_Edit\"", popup.Html);
					popup.PostBack("PopupActions$DialogOK", "");
				}
				else
					popup.PostBack("PopupActions$DialogOK", "", "Grid$Sel", key);
				// In both passes, the key the dialog hands back is the key of the row that was
				// chosen.
				Assert.Equal(key, Regex.Match(popup.Html, "findLookupResult = '([^']*)'").Groups[1].Value);
			}
			// As xafFindLookupProcessFindObject does when the dialog has closed: the key in the hidden field, "found" + key.
			client.PostBack(find.Groups[2].Value, "found" + key, "Department_Edit$Key", key, "Name_Edit", name);
			client.PostBack("Save", "");
			client.Get("Default.aspx?ViewID=Contact_ListView");
			Assert.Matches(name + ".*" + title, client.Text);
		}
		[Fact]
		public void NextAndPreviousRecordMoveBetweenObjects() {
			Client client;
			NewContact(out client, "Name_Edit", Unique("G"));
			NewContact(out client, "Name_Edit", Unique("H"));
			client.Get("Default.aspx?ViewID=Contact_ListView");
			// Opens the row with index 0 and reads the name shown in its Name_Edit input.
			Match row = Regex.Match(client.Html, "itemClick\\(&#39;([^&]*)&#39;, &#39;0&#39;\\)");
			client.PostBack(row.Groups[1].Value, "0");
			string opened = Regex.Match(client.Html, "value=\"([^\"]*)\" name=\"Name_Edit\"").Groups[1].Value;
			client.PostBack("NextObject", "");
			string next = Regex.Match(client.Html, "value=\"([^\"]*)\" name=\"Name_Edit\"").Groups[1].Value;
			// Two contacts were saved just before, so NextObject reaches a different object.
			Assert.NotEqual(opened, next);
			client.PostBack("PreviousObject", "");
			Assert.Contains("value=\"" + opened + "\" name=\"Name_Edit\"", client.Html);
		}
		/// <summary>
		/// Opens the department list and saves one new department for each title through New and
		/// Save, then reloads the list so the grid shows them. With no titles it only opens the
		/// list.
		/// </summary>
		Client DepartmentsGrid(params string[] titles) {
			Client client = new Client(host.Address);
			client.Get("Default.aspx?ViewID=Department_ListView");
			foreach(string title in titles) {
				client.ClickMenuItem("New_Menu", "Department");
				client.PostBack("Save", "", "Title_Edit", title);
			}
			client.Get("Default.aspx?ViewID=Department_ListView");
			return client;
		}
		[Fact]
		public void GridSelectionEnablesTheSelectionActionsAndARowClickOpensTheObject() {
			string title = Unique("Sel");
			Client client = DepartmentsGrid(title);
			// Before any row is selected, the Delete button is rendered disabled.
			Assert.Matches("<button id=\"Delete_B\"[^>]*disabled", client.Html);
			string key = Regex.Match(client.Html, "name=\"Grid\\$Sel\" value=\"([^\"]*)\"").Groups[1].Value;
			// Ticking the row calls the grid back; the grid comes back with the actions' update script.
			string result = client.Callback("Grid", "SELECTION|" + key);
			Assert.Contains("Delete.SetEnabled(true)", result);
			Assert.Matches("name=\"Grid\\$Sel\" value=\"" + key + "\"[^>]*checked", result);
			// Row index 0 on the current page opens its object, shown by the Title_Edit input.
			client.PostBack("Grid", "ROWCLICK|0");
			Assert.Contains("name=\"Title_Edit\"", client.Html);
		}
		[Fact]
		public void RowActionOfTheASPxGridRunsOnItsRow() {
			// Both titles start with "zz", so a descending sort by Title brings them to the first
			// page.
			string title = Unique("zz"), other = Unique("zz");
			Client client = DepartmentsGrid(title, other);
			SortDescending(client);
			Match row = Regex.Match(client.Html, "<tr[^>]*>((?!</tr>).)*" + title, RegexOptions.Singleline);
			// In the grid, the row's Delete link posts to "Grid" with its own argument, which is
			// taken here and posted back.
			Match delete = Regex.Match(row.Value, "testaction=\"Delete\"[^>]*href=\"javascript:__doPostBack\\(&#39;Grid&#39;,&#39;([^&]*)&#39;\\)\">Delete</a>");
			client.PostBack("Grid", delete.Groups[1].Value);
			Assert.DoesNotContain(title, client.Text);
			client.Get("Default.aspx?ViewID=Department_ListView");
			// The list is sorted again after the reload, because SortDescending only acts when the
			// marker it looks for is missing.
			SortDescending(client);
			Assert.DoesNotContain(title, client.Text);
			Assert.Contains(other, client.Text);
		}
		// The user's sorting is kept: sorted descending, the "zz" titles come first.
		static void SortDescending(Client client) {
			// Posts SORT|Title at most twice, stopping once the page shows the marker for a
			// descending sort. If the first click sorts ascending, the second turns it around.
			for(int i = 0; i < 2 && !client.Html.Contains("&#9660;"); i++)
				client.PostBack("Grid", "SORT|Title");
		}
		[Fact]
		public void GridPagesSortsAndAPagePastTheEndShowsTheLastPage() {
			Client client = DepartmentsGrid(Unique("P"), Unique("Q"), Unique("R"));
			int rows = Regex.Matches(client.Html, "class=\"dxgvDataRow").Count;
			// Even with three new departments the first page holds two data rows, so the grid is
			// paging.
			Assert.Equal(2, rows);
			client.PostBack("Grid", "PAGE|999");
			int current = int.Parse(Regex.Match(client.Html, "dxgvCurrentPage\">(\\d+)<").Groups[1].Value);
			foreach(Match page in Regex.Matches(client.Html, "&#39;PAGE\\|(\\d+)&#39;\\)\">\\d+<"))
				Assert.True(int.Parse(page.Groups[1].Value) + 1 < current, "the current page is the last one");
			Assert.True(Regex.Matches(client.Html, "class=\"dxgvDataRow").Count > 0, "the last page has rows");
			client.PostBack("Grid", "SORT|Title");
			// Two sort clicks on Title leave the descending marker on the page.
			client.PostBack("Grid", "SORT|Title");
			Assert.Contains("&#9660;", client.Html);
		}
		[Fact]
		public void ParametrizedBoxAndChoiceComboRunTheirActions() {
			string person = Unique("Pers"), company = Unique("Comp");
			Client client;
			NewContact(out client, "Name_Edit", person, "Kind_Edit", "Person");
			NewContact(out client, "Name_Edit", company, "Kind_Edit", "Company");
			client.Get("Default.aspx?ViewID=Contact_ListView");
			// Typing the company's name into the find box and pressing its button leaves only the
			// matching contact.
			client.PostBack("ParametrizedActionControl_FindContact$Button", "", "ParametrizedActionControl_FindContact$Editor", company);
			Assert.Contains(company, client.Text);
			Assert.DoesNotContain(person, client.Text);
			// An empty find value clears the filter before the kind combo is tried.
			client.PostBack("ParametrizedActionControl_FindContact$Button", "", "ParametrizedActionControl_FindContact$Editor", "");
			string personIndex = Regex.Match(client.Html, "<option value=\"(\\d+)\"[^>]*>\\s*Person\\s*</option>").Groups[1].Value;
			// ContactKind is posted with the Person option's index as both the event target and
			// the field value.
			client.PostBack("ContactKind", "", "ContactKind", personIndex);
			Assert.Contains(person, client.Text);
			Assert.DoesNotContain(company, client.Text);
		}
		[Fact]
		public void LinkAndUnlinkAnObjectInTheNestedList() {
			string name = Unique("L"), title = Unique("Link");
			Client client;
			NewContact(out client, "Name_Edit", name);
			client.Get("Default.aspx?ViewID=Department_ListView");
			client.ClickMenuItem("New_Menu", "Department");
			client.PostBack("Save", "", "Title_Edit", title);
			// Runs the nested list's Link action on the saved department, which renders a popup
			// script.
			client.PostBack("Frame$Link", "");
			Client popup = client.OpenWindow();
			// Takes the Dialog.aspx URL from the xafShowPopup call to load the link dialog in a
			// second window.
			popup.Get(Regex.Match(client.Html, "xafShowPopup\\(.(Dialog\\.aspx\\?\\w+=\\w+)., \\d+, \\d+, null\\)").Groups[1].Value);
			// Finds the itemClick target and index of the grid cell holding the contact's name in
			// the dialog.
			Match row = Regex.Match(popup.Html, "<td class=\"GridItem\"[^>]*onclick=\"if\\(xafClk\\(\\)\\) \\{itemClick\\(&#39;([^&]*)&#39;, &#39;(\\d+)&#39;\\);\\}\"[^>]*>" + name + "<");
			popup.PostBack(row.Groups[1].Value, row.Groups[2].Value);
			popup.PostBack("PopupActions$DialogOK", "");
			Assert.Contains("xafClosePopup();", popup.Html);
			// The closed popup makes its opener post back: the contact's row in the nested list has its Unlink.
			client.PostBack("", "xafPostBackForced");
			// The Unlink link sits in the cell just before the contact's name, which ties it to
			// that row of the nested list.
			Match unlink = Regex.Match(client.Html, "testaction=\"Unlink\" href=\"javascript:__doPostBack\\(&#39;([^&]*)&#39;,&#39;&#39;\\)\">Unlink</a></td><td class=\"GridItem\"[^>]*>" + name + "<");
			Assert.True(unlink.Success);
			client.PostBack(unlink.Groups[1].Value, "");
			client.PostBack("Save", "");
			client.Get("Default.aspx?ViewID=Contact_ListView");
			Assert.Contains(name, client.Text);
			// After unlinking and saving, the contact list shows the contact without the
			// department title.
			Assert.DoesNotContain(title, client.Text);
		}
		[Fact]
		public void NewObjectOfANestedListClosesAfterSaveAndShowsInTheList() {
			string title = Unique("Nest"), name = Unique("N");
			Client client = DepartmentsGrid();
			client.ClickMenuItem("New_Menu", "Department");
			client.PostBack("Save", "", "Title_Edit", title);
			// The nested list's object opens in a popup window, its department already set.
			client.ClickMenuItem("Frame_New_Menu", "Contact");
			Client popup = client.OpenWindow();
			popup.Get(Regex.Match(client.Html, "xafShowPopup\\(.(Dialog\\.aspx\\?Window=\\w+)").Groups[1].Value);
			// The popup's form already carries the department's title, which shows the link was
			// made when the object was created.
			Assert.Contains("value=\"" + title + "\"", popup.Html);
			popup.PostBack("PopupActions$Save", "", "Name_Edit", name);
			Assert.Contains("xafClosePopup();", popup.Html);
			client.PostBack("", "xafPostBackForced");
			// Returned to the opener, the nested list shows the new contact with an Unlink link.
			Assert.Matches(">Unlink</a></td><td class=\"GridItem\"[^>]*>" + name + "<", client.Html);
		}
		[Fact]
		public void FindFiltersANestedListAndTheListOfTheNextRequest() {
			string name = Unique("N");
			Client client = new Client(host.Address);
			client.Get("Default.aspx?ViewID=Department_DetailView");
			client.PostBack("Save", "", "Title_Edit", Unique("Find"));
			client.ClickMenuItem("Frame_New_Menu", "Contact");
			Client popup = client.OpenWindow();
			popup.Get(Regex.Match(client.Html, "xafShowPopup\\(.(Dialog\\.aspx\\?Window=\\w+)").Groups[1].Value);
			popup.PostBack("PopupActions$Save", "", "Name_Edit", name);
			client.PostBack("", "xafPostBackForced");
			Assert.Contains(name, client.Text);
			client.PostBack("Frame$ParametrizedActionControl_FindContact$Button", "", "ParametrizedActionControl_FindContact$Editor", "zzz");
			Assert.DoesNotContain(name, client.Text);
			// A plain postback with no event target is the next request, and the nested list stays
			// filtered.
			client.PostBack("", "");
			Assert.DoesNotContain(name, client.Text);
		}
		[Fact]
		public void LinkButtonsClickHandlerIsAScriptNameOnEveryPageLoad() {
			// Its name holds the button's hash code, which is negative on about half of the page loads.
			Client client = new Client(host.Address);
			// With about half of the loads negative, twelve loads that all miss a negative hash
			// code have odds near 1 in 4096.
			for(int i = 0; i < 12; i++) {
				client.Get("Default.aspx?ViewID=Department_DetailView");
				// The Click handler must be a valid script identifier, so a name holding a minus
				// sign would fail the match.
				Assert.Matches("'Frame_Link',[^\n]*\\{Click:function [A-Za-z_$][\\w$]*\\(", client.Html);
			}
		}
		[Fact]
		public void FindBoxHasItsClientObjectWhichEnablesItsButtonAndEditor() {
			Client client = new Client(host.Address);
			client.Get("Default.aspx?ViewID=Contact_ListView");
			string xaf = Regex.Match(client.Html, "// The framework's client functions.*?function itemClick[^\n]*", RegexOptions.Singleline).Value;
			string box = Regex.Match(client.Html, "window\\.ParametrizedActionControl_FindContact = .*").Value;
			// The page's script makes the box's object, which an action's update script (JSUpdateScriptHelper) enables.
			Assert.Equal("Button false|Editor false", RunNode("var window = globalThis; function Control(name) { return { SetEnabled: function(on) { console.log(name + ' ' + on); } }; }\n" +
				"window.ParametrizedActionControl_FindContact_Button = Control('Button'); window.ParametrizedActionControl_FindContact_Editor = Control('Editor');\n" +
				xaf + "\n" + box + "\nif(window.ParametrizedActionControl_FindContact) ParametrizedActionControl_FindContact.SetEnabled(false);").Replace("\n", "|"));
		}
	}
	/// <summary>
	/// Holds its own SiteHost fixture instance. The test here expects that host to have no
	/// departments.
	/// </summary>
	public class EmptySiteTests : IClassFixture<SiteHost> {
		readonly SiteHost host;
		public EmptySiteTests(SiteHost host) {
			this.host = host;
		}
		[Fact]
		public void LookupWithNoObjectsOffersOnlyTheEmptyValue() {
			Client client = new Client(host.Address);
			client.Get("Default.aspx?ViewID=Contact_DetailView");
			Match select = Regex.Match(client.Html, "<select name=\"Department_Edit\\$Select\"[^>]*>(.*?)</select>", RegexOptions.Singleline);
			// The select holds exactly one option, the N/A entry.
			Assert.Single(Regex.Matches(select.Groups[1].Value, "<option"));
			Assert.Contains(">N/A</option>", select.Groups[1].Value);
		}
	}
}
