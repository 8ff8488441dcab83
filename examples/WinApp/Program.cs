/*
 * Builds a WinForms application that adds three fixed modules, then any modules the caller passes,
 * then validation. It reads model differences from an embedded Model.xml and keeps its data in an
 * in-memory store, so nothing outlives the process. Main starts it with the ribbon module added.
 */
using System;
using DevExpress.ExpressApp.Objects;
using DevExpress.ExpressApp.Win;
using DevExpress.Xpo.DB;
using WinApp.BusinessObjects;

namespace WinApp {
	public static class Program {
		// The host's part: the application with the modules that run on WinForms, the business
		// class assembly, the in-memory store, then Setup.
		public static WinApplication CreateApplication(string userModelDiffsFileName = null, params DevExpress.ExpressApp.ModuleBase[] modules) {
			WinApplication application = new WinApplication();
			application.UserModelDiffsFileName = userModelDiffsFileName;
			application.ApplicationName = "WinApp";
			application.Modules.Add(new BusinessClassLibraryCustomizationModule(typeof(Contact).Assembly));
			application.Modules.Add(new DevExpress.ExpressApp.ViewVariantsModule.ViewVariantsModule());
			application.Modules.Add(new DevExpress.ExpressApp.ConditionalFormatting.ConditionalFormattingModule());
			// Caller modules, such as the ribbon module from Main, are added after the fixed three
			// and before validation.
			application.Modules.AddRange(modules);
			application.ApplicationDiffs = new DevExpress.ExpressApp.Dictionary(new DevExpress.ExpressApp.DictionaryXmlReader().ReadFromResource(typeof(Program).Assembly, "Model.xml"));
			// CreateModule subscribes to SetupComplete, so this call has to come before Setup
			// below; otherwise the rule set would not be initialized.
			application.Modules.Add(ValidationSupport.CreateModule(application));
			application.DataStore = new InMemoryDataStore();
			application.Setup();
			return application;
		}
		[STAThread]
		public static void Main(string[] args) {
			System.Windows.Forms.Application.EnableVisualStyles();
			// The user's model differences are kept in Model.User.xml beside the executable.
			CreateApplication(System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Model.User.xml"), new DevExpress.ExpressApp.RibbonUI.Win.RibbonUIWindowsFormsModule()).Start();
		}
	}
}
