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
			application.ApplicationDiffs = new Dictionary(new DictionaryXmlReader().ReadFromString(
				@"<Application><Localization>
					<LocalizationGroup Name=""ASPxControls""><LocalizationGroup Name=""ASPxGridView"">
						<LocalizationItem Name=""PopupMenuColumnChooserItem"" Value=""Spaltenauswahl"" />
					</LocalizationGroup></LocalizationGroup>
					<LocalizationGroup Name=""ASPxGridViewControl""><LocalizationItem Name=""PageSizeCaption"" Value=""Zeilen:"" /></LocalizationGroup>
				</Localization></Application>"));
			application.Setup();
			Assert.Equal("Spaltenauswahl", ASPxGridViewLocalizer.GetString(ASPxGridViewStringId.PopupMenuColumnChooserItem));
			Assert.Equal("Prev", ASPxGridViewLocalizer.GetString(ASPxGridViewStringId.Pager_PrevPage));
			Assert.Equal("Zeilen:", ASPxGridViewControlLocalizer.Active.GetLocalizedString("PageSizeCaption"));
			Assert.Equal("All", ASPxGridViewControlLocalizer.Active.GetLocalizedString("PageSizeAllRecords"));
		}
	}
}
