/*
 * Application_Start creates one in-memory data store in a static field. Session_Start then builds
 * a WebApplication for each session through CreateApplication, reading that shared store, and
 * stores the application in the session. Session_End disposes it. CreateApplication therefore
 * depends on Application_Start having run first.
 */
using System;
using System.IO;
using System.Web;
using DevExpress.ExpressApp;
using DevExpress.ExpressApp.Objects;
using DevExpress.ExpressApp.Web;
using DevExpress.ExpressApp.Web.SystemModule;
using DevExpress.Xpo.DB;
using WebApp.BusinessObjects;

namespace WebApp {
	/// <summary>
	/// The host's part: one data store for the site, and per session a WebApplication with the
	/// ASP.NET system module, the business class library module with this site's classes, and the
	/// model differences of Model.xafml.
	/// </summary>
	public class Global : HttpApplication {
		/// <summary>
		/// Shared by every session's application; data lives only in memory and is lost when the
		/// site restarts.
		/// </summary>
		static IDataStore dataStore;
		public static WebApplication CreateApplication(string siteFolder) {
			WebApplication application = new WebApplication();
			application.ApplicationName = "WebApp";
			application.Modules.Add(new SystemAspNetModule());
			application.Modules.Add(new BusinessClassLibraryCustomizationModule(typeof(Contact).Assembly));
			application.Modules.Add(new WebAppModule());
			application.Modules.Add(new DevExpress.ExpressApp.Reports.Web.ReportsAspNetModule());
			application.Modules.Add(new DevExpress.ExpressApp.PivotChart.Web.PivotChartAspNetModule());
			application.Modules.Add(new LogonModule());
			application.DataStore = dataStore;
			// The model differences file is optional and looked up in the site's root folder.
			string diffsFile = Path.Combine(siteFolder, "Model.xafml");
			if(File.Exists(diffsFile)) {
				application.ApplicationDiffs = new Dictionary(new DictionaryXmlReader().ReadFromString(File.ReadAllText(diffsFile)));
			}
			// Setup runs last, after the modules, data store and differences are in place.
			application.Setup();
			return application;
		}
		protected void Application_Start(object sender, EventArgs e) {
			dataStore = new InMemoryDataStore();
			// Only the exact string "true" enables test scripts; "True" or a missing setting
			// leaves them off.
			WebApplication.EnableTestScripts = System.Web.Configuration.WebConfigurationManager.AppSettings["EnableTestScripts"] == "true";
		}
		protected void Session_Start(object sender, EventArgs e) {
			// Server.MapPath("~") gives the physical root folder in which CreateApplication looks
			// for Model.xafml.
			WebApplication.SetInstance(Session, CreateApplication(Server.MapPath("~")));
		}
		protected void Session_End(object sender, EventArgs e) {
			WebApplication application = (WebApplication)Session[WebApplication.SessionKey];
			// The check covers a session that ended without an application stored.
			if(application != null) {
				application.Dispose();
			}
		}
	}
}
