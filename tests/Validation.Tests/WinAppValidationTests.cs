/*
 * Checks validation in the WinForms application by driving its real forms. Each test gets a fresh
 * application, records every frame the application shows, and redirects validation messages into a
 * list, so refused saves and deletes can be asserted without a dialog. Helpers open the main
 * window, click the "Project" navigation item and press bar actions by name. Each click is
 * followed by Application.DoEvents so queued window messages are handled before the asserts run.
 * Dispose closes every open form before it disposes the application.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using DevExpress.ExpressApp;
using DevExpress.ExpressApp.Win;
using DevExpress.ExpressApp.Win.Templates;
using DevExpress.XtraBars;
using WinApp.BusinessObjects;
using Xunit;

namespace Validation.Tests {
	// As a user: a new Project from the navigation, Save refused with the broken rules, then saved;
	// Delete of a project a task points at refused.
	public class WinAppValidationTests : IDisposable {
		readonly WinApplication application = WinApp.Program.CreateApplication();
		readonly List<Frame> shown = new List<Frame>();
		readonly List<string> messages = new List<string>();
		public WinAppValidationTests() {
			// Each shown frame is appended, so the newest entry is the detail frame that New has
			// just opened.
			application.ViewShown += delegate(object sender, ViewShownEventArgs e) { shown.Add(e.TargetFrame); };
			// This is a static hook. Each test's constructor points it at that test's own list, so
			// message counts start at zero.
			WinApp.ValidationSupport.ShowMessage = messages.Add;
		}
		public void Dispose() {
			// Closing forms from Application.OpenForms while enumerating it would change the
			// collection during the foreach, so a copy is iterated instead.
			foreach(Form form in GetOpenForms()) {
				form.Close();
			}
			application.Dispose();
		}
		static List<Form> GetOpenForms() {
			List<Form> result = new List<Form>();
			foreach(Form form in Application.OpenForms) {
				result.Add(form);
			}
			return result;
		}
		/// <summary>
		/// The frame's template must hold a bar manager. The action is found by its item name and
		/// clicked like a user would, then DoEvents flushes the resulting messages.
		/// </summary>
		static void Click(Frame frame, string actionId) {
			((IBarManagerHolder)frame.Template).BarManager.Items.FindByName(actionId).PerformClick();
			Application.DoEvents();
		}
		Window ShowProjects() {
			Window main = application.ShowMainWindow();
			MainForm form = (MainForm)main.Template;
			// The caption lookup is limited to the first navigation group. The click opens the
			// Project list view in the main window, which the tests later read as main.View.
			form.NavigationBar.PerformClick(form.NavigationBar.Groups[0].ItemLinks.Find(delegate(DevExpress.XtraNavBar.NavBarItem link) { return link.Caption == "Project"; }));
			Application.DoEvents();
			return main;
		}
		[Fact]
		public void SaveIsRefusedWhileRulesAreBroken() {
			Window main = ShowProjects();
			((BarSubItem)((IBarManagerHolder)main.Template).BarManager.Items.FindByName("New")).ItemLinks[0].Item.PerformClick();
			// New's first sub-item opened a Project detail view. It is the last frame recorded by
			// the ViewShown handler.
			Frame detail = shown[shown.Count - 1];
			Control layout = (Control)detail.View.Control;
			layout.Controls.Find("Title", true)[0].Text = "Website";
			Click(detail, "Save");
			// The object space still being modified means the save was refused. One message then
			// lists both broken rules together.
			Assert.True(detail.View.ObjectSpace.IsModified);
			Assert.Equal(1, messages.Count);
			Assert.Contains("\"Code\" must not be empty.", messages[0]);
			Assert.Contains("\"Priority\" must satisfy: GreaterThan 0.", messages[0]);
			layout.Controls.Find("Code", true)[0].Text = "AB-1";
			layout.Controls.Find("Priority", true)[0].Text = "2";
			Click(detail, "Save");
			Assert.False(detail.View.ObjectSpace.IsModified);
			// The count is still 1, so the successful save added no message.
			Assert.Equal(1, messages.Count);
			// A fresh object space reads what was committed, not the detail view's in-memory
			// object.
			Assert.Equal("AB-1", ((Project)application.CreateObjectSpace().CreateCollection(typeof(Project))[0]).Code);
		}
		[Fact]
		public void DeleteIsRefusedWhileATaskPointsAtTheProject() {
			ObjectSpace objectSpace = application.CreateObjectSpace();
			Project project = ProjectsTests.CreateValidProject(objectSpace, "AB-1");
			objectSpace.CreateObject<ProjectTask>().Project = project;
			objectSpace.CommitChanges();
			Window main = ShowProjects();
			((DataGridView)((DevExpress.ExpressApp.Win.Editors.GridListEditor)((DevExpress.ExpressApp.ListView)main.View).Editor).Grid).Rows[0].Selected = true;
			// The first grid row (the committed project) is selected and Delete is run directly. A
			// refusal is expected to return false and report the referencing task under the
			// project code.
			Assert.False(main.GetController<DevExpress.ExpressApp.SystemModule.DeleteObjectsViewController>().DeleteAction.DoExecute());
			Assert.Contains("\"AB-1\" is referenced by:", messages[0]);
			// Read through a fresh object space, the stored project count stays at 1.
			Assert.Equal(1, application.CreateObjectSpace().CreateCollection(typeof(Project)).Count);
		}
	}
}
