using System;
using DevExpress.ExpressApp.Objects;
using DevExpress.ExpressApp.Win;
using DevExpress.Xpo.DB;
using WinApp.BusinessObjects;

namespace WinApp {
	public static class Program {
		// The host's part: the application with the modules that run on WinForms, the business
		// class assembly, the in-memory store, then Setup.
		public static WinApplication CreateApplication(string userModelDiffsFileName = null) {
			WinApplication application = new WinApplication();
			application.UserModelDiffsFileName = userModelDiffsFileName;
			application.ApplicationName = "WinApp";
			application.Modules.Add(new BusinessClassLibraryCustomizationModule(typeof(Contact).Assembly));
			application.DataStore = new InMemoryDataStore();
			application.Setup();
			return application;
		}
		[STAThread]
		public static void Main(string[] args) {
			System.Windows.Forms.Application.EnableVisualStyles();
			CreateApplication(System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Model.User.xml")).Start();
		}
	}
}
