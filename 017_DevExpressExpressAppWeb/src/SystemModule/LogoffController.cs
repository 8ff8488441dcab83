/*
 * Provides a Log Off action that calls WebApplication.LogOff. The action is active only while
 * SecuritySystem.IsLogoffEnabled is true, which is checked again on each activation. It is placed
 * in the Tools or Security category depending on WebApplication.OldStyleLayout.
 */
using DevExpress.ExpressApp.Actions;
using DevExpress.Xpo;
using DevExpress.ExpressApp.DC;
using DevExpress.ExpressApp.Security;
using System.Resources;
using DevExpress.ExpressApp.Localization;
using System.ComponentModel;
using DevExpress.ExpressApp.Xpo;
using DevExpress.ExpressApp.SystemModule;
namespace DevExpress.ExpressApp.Web.SystemModule {
	public class LogoffController : ViewController {
		private SimpleAction logoffAction;
		private IContainer components;
		public LogoffController() {
			InitializeComponent();
			RegisterActions(components);
		}
		protected override void OnActivated() {
			base.OnActivated();
			logoffAction.Active.SetItemValue("IsLogoffEnabled", SecuritySystem.IsLogoffEnabled);
		}
		private void InitializeComponent() {
			this.components = new System.ComponentModel.Container();
			this.logoffAction = new DevExpress.ExpressApp.Actions.SimpleAction(this.components);
			// 
			// logoffAction
			// 
			this.logoffAction.Caption = "Log Off";
			this.logoffAction.Category = WebApplication.OldStyleLayout ? "Tools" : "Security";
			this.logoffAction.Id = "Logoff";
			this.logoffAction.ImageName = "Logoff";
			this.logoffAction.Execute += new DevExpress.ExpressApp.Actions.SimpleActionExecuteEventHandler(logoutAction_Execute);
		}
		private void logoutAction_Execute(object sender, DevExpress.ExpressApp.Actions.SimpleActionExecuteEventArgs e) {
			Logoff();
		}
		/// <summary>
		/// Virtual so subclasses can change the logoff step. The cast throws if Application is not
		/// a WebApplication.
		/// </summary>
		protected virtual void Logoff() {
			((WebApplication)Application).LogOff();
		}
		public SimpleAction LogoffAction {
			get { return logoffAction; }
		}
	}
}
