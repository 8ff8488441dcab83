/*
 * Checks that the web module's grid and filter-control localizers take their texts from the
 * Localization groups of the application model. Items the model does not name keep their built-in
 * defaults. One test builds a WebApplication in memory from XML diffs. The other copies the
 * example site to a temporary folder, patches its Model.xafml, and drives a browser through logon
 * and a criteria-editor callback.
 */
using System.IO;
using DevExpress.ExpressApp;
using DevExpress.ExpressApp.Web;
using DevExpress.ExpressApp.Web.Localization;
using DevExpress.ExpressApp.Web.SystemModule;
using DevExpress.Web.ASPxGridView.Localization;
using Xunit;

// The applications set up by the tests share the framework's static localizers and security instance.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ExpressApp.Web2.Tests {
	// The web module's localizers give the grid the texts of the application model.
	public class LocalizationTests {
		[Fact]
		public void GridTextsComeFromTheModelElseTheDefaults() {
			WebApplication application = new WebApplication();
			application.Modules.Add(new SystemAspNetModule());
			// The model names only one item in each of the two groups, so the "Prev" and "All"
			// asserts below check the defaults that unnamed items fall back to.
			application.ApplicationDiffs = new Dictionary(new DictionaryXmlReader().ReadFromString(
				@"<Application><Localization>
					<LocalizationGroup Name=""ASPxControls""><LocalizationGroup Name=""ASPxGridView"">
						<LocalizationItem Name=""PopupMenuColumnChooserItem"" Value=""Spaltenauswahl"" />
					</LocalizationGroup></LocalizationGroup>
					<LocalizationGroup Name=""ASPxGridViewControl""><LocalizationItem Name=""PageSizeCaption"" Value=""Zeilen:"" /></LocalizationGroup>
				</Localization></Application>"));
			// Setup runs after the modules and diffs are in place, because the asserts that follow
			// read the localizers it configured.
			application.Setup();
			Assert.Equal("Spaltenauswahl", ASPxGridViewLocalizer.GetString(ASPxGridViewStringId.PopupMenuColumnChooserItem));
			Assert.Equal("Prev", ASPxGridViewLocalizer.GetString(ASPxGridViewStringId.Pager_PrevPage));
			Assert.Equal("Zeilen:", ASPxGridViewControlLocalizer.Active.GetLocalizedString("PageSizeCaption"));
			Assert.Equal("All", ASPxGridViewControlLocalizer.Active.GetLocalizedString("PageSizeAllRecords"));
		}
		// The example site with its model translating the filter control's texts.
		[Fact]
		public void FilterControlTextsComeFromTheModel() {
			// A fresh, uniquely named folder keeps the example site itself unchanged and keeps
			// runs from sharing files.
			string folder = Path.Combine(Path.GetTempPath(), "webapp-" + System.Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(Path.Combine(folder, "bin"));
			foreach(string file in Directory.GetFiles(WebSite.ExampleFolder)) {
				File.Copy(file, Path.Combine(folder, Path.GetFileName(file)));
			}
			foreach(string file in Directory.GetFiles(Path.Combine(WebSite.ExampleFolder, "bin"))) {
				File.Copy(file, Path.Combine(folder, "bin", Path.GetFileName(file)));
			}
			// The Localization element is spliced in just before the closing Application tag of
			// the copied model, so the rest of the example model stays as it was.
			File.WriteAllText(Path.Combine(folder, "Model.xafml"), File.ReadAllText(Path.Combine(folder, "Model.xafml")).Replace("</Application>",
				@"<Localization><LocalizationGroup Name=""ASPxControls""><LocalizationGroup Name=""ASPxEditors"">
					<LocalizationItem Name=""FilterControl_AddCondition"" Value=""Neue Bedingung"" /><LocalizationItem Name=""FilterControl_Remove"" Value=""Entfernen"" />
				</LocalizationGroup></LocalizationGroup></Localization></Application>"));
			// The finally deletes the copy even when the site fails to start or an assertion
			// fails.
			try {
				using(WebSite site = new WebSite(folder))
				using(Browser browser = new Browser(site)) {
					browser.Get("Default.aspx?ViewID=ContactFilter_DetailView");
					browser.PostBack("Logon", "UserName_Edit", "Admin", "Password_Edit", "admin");
					// Adding a condition makes the filter control render its links, and those
					// links carry the translated Remove and add-condition captions checked below.
					browser.PostBack("", "", new string[] { "__CALLBACKID", "Criteria_Edit", "__CALLBACKPARAM", "AddCondition|-1|Name|Like" });
					Assert.Contains("return false;\">Entfernen</a>", browser.Html);
					Assert.Contains("return false;\">Neue Bedingung</a>", browser.Html);
				}
			} finally {
				Directory.Delete(folder, true);
			}
		}
	}
}
