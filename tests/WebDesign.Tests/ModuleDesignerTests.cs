/*
 * Tests what a web module's designer writes into a web project when its component is created on a
 * design surface. Each test instance builds its own solution folder under a unique temp path.
 * DropModule then copies the fixture's compiled assemblies into a bin folder and writes a minimal
 * project file, or none for a web site. It opens the project in a DevelopmentEnvironment and
 * creates the module component through a DesignerHost, and the asserts read the files left in the
 * project folder. The class fixture compiles the bin assemblies once for all tests, and Dispose
 * removes the per-test solution folder.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using VisualStudioStandIn;
using VisualStudioStandIn.Designers;
using Xunit;

namespace WebDesign.Tests {
	// Each test drops a web module component on the designer of a web project opened in the Visual Studio
	// stand-in; the module's designer copies its templates into the project folder.
	public class ModuleDesignerTests : IClassFixture<WebProjectFixture>, IDisposable {
		readonly WebProjectFixture fixture;
		/// <summary>
		/// A new Guid per test instance keeps each test's solution folder separate.
		/// </summary>
		readonly string solutionFolder = Path.Combine(Path.GetTempPath(), "WebDesignSolution" + Guid.NewGuid().ToString("N"));
		public ModuleDesignerTests(WebProjectFixture fixture) {
			this.fixture = fixture;
		}
		// project: "X.csproj", "X.vbproj" or a web site's folder name.
		string DropModule(string module, string project, Action<string> prepare = null) {
			// The project folder takes the project's name without extension. For example,
			// "WebApp.csproj" gives …\WebApp, and "WebSite" gives …\WebSite.
			string folder = Path.Combine(solutionFolder, Path.GetFileNameWithoutExtension(project));
			// The module assembly and the control assemblies it references are loaded from this
			// bin copy, not from the fixture's folder.
			Directory.CreateDirectory(Path.Combine(folder, "bin"));
			foreach(string file in Directory.GetFiles(fixture.BinFolder))
				File.Copy(file, Path.Combine(folder, "bin", Path.GetFileName(file)));
			string fullName = folder;
			// Only a project file name has an extension. For a web site, fullName stays the folder
			// itself, and that folder is what AddFromFile opens.
			if(Path.HasExtension(project))
				File.WriteAllText(fullName = Path.Combine(folder, project), "<Project />");
			// An empty WebApplication.cs exists only to be the project item the designer host is
			// opened on.
			File.WriteAllText(Path.Combine(folder, "WebApplication.cs"), "");
			// prepare runs after the bin copy and before the environment opens, so any files it
			// writes are already present when the module's designer runs.
			if(prepare != null)
				prepare(folder);
			DevelopmentEnvironment environment = new DevelopmentEnvironment("VisualStudio.DTE.9.0");
			environment.Solution.Create(solutionFolder, "Solution1");
			Project webProject = environment.Solution.AddFromFile(fullName, false);
			// Disposing the host ends the design session after the component is created. The
			// module type is looked up by its plain name because the fixture declares the modules
			// in the global namespace.
			using(DesignerHost host = new DesignerHost(new ProjectItem(webProject, Path.Combine(folder, "WebApplication.cs"))))
				host.CreateComponent(Assembly.LoadFrom(Path.Combine(folder, "bin", "Modules.dll")).GetType(module));
			return folder;
		}
		string Reference(string assembly) {
			AssemblyName name = AssemblyName.GetAssemblyName(Path.Combine(fixture.BinFolder, assembly + ".dll"));
			return assembly + ", Version=9.1.4.0, Culture=neutral, PublicKeyToken=" + BitConverter.ToString(name.GetPublicKeyToken()).Replace("-", "").ToLowerInvariant();
		}
		static string[] Files(string folder) {
			// An ordinal sort makes array equality independent of directory order. For example,
			// "InsertImageForm.ascx.designer.vb" sorts before "InsertImageForm.ascx.vb" because
			// 'd' < 'v'.
			return Directory.GetFiles(folder).Select(Path.GetFileName).OrderBy(f => f, StringComparer.Ordinal).ToArray();
		}
		[Fact]
		public void HtmlPropertyEditorModuleCopiesSkinsAndConvertedEditorForms() {
			string folder = DropModule("HtmlPropertyEditorAspNetModule", "WebApp.csproj");
			Assert.Contains("dxhe:ASPxHtmlEditor", File.ReadAllText(Path.Combine(folder, "App_Themes", "XafDefault", "ASPxHtmlEditor.skin")));
			string forms = Path.Combine(folder, "DevExpress", "ASPxHtmlEditorForms");
			// In a C# project, every form is expected to get its markup, its code-behind and a
			// designer file. This includes InsertImageForm, whose template has no designer
			// resource.
			Assert.Equal(new[] { "InsertImageForm.ascx", "InsertImageForm.ascx.cs", "InsertImageForm.ascx.designer.cs", "TableColumnForm.ascx", "TableColumnForm.ascx.cs", "TableColumnForm.ascx.designer.cs" }, Files(forms));
			string markup = File.ReadAllText(Path.Combine(forms, "TableColumnForm.ascx"));
			// In a project, the template's CodeFile is expected to become CodeBehind. The older
			// assembly named in the template's Register directive is expected to be replaced by
			// the compiled one.
			Assert.Contains("CodeBehind=\"TableColumnForm.ascx.cs\"", markup);
			Assert.Contains("Assembly=\"" + Reference("DevExpress.Web.ASPxHtmlEditor.v9.1") + "\"", markup);
			// The designer file is expected to declare the "main" control with the type from the
			// Register directive's namespace.
			Assert.Contains("protected global::DevExpress.Web.ASPxHtmlEditor.Control main;", File.ReadAllText(Path.Combine(forms, "TableColumnForm.ascx.designer.cs")));
		}
		[Fact]
		public void SchedulerModuleCopiesThemeAndConvertedForms() {
			string folder = DropModule("SchedulerAspNetModule", "WebApp.csproj");
			Assert.Contains("dxwschs:ASPxScheduler", File.ReadAllText(Path.Combine(folder, "App_Themes", "XafDefault", "ASPxScheduler.skin")));
			string forms = Path.Combine(folder, "DevExpress", "ASPxSchedulerForms");
			Assert.Equal(new[] { "AppointmentForm.ascx", "AppointmentForm.ascx.cs", "AppointmentForm.ascx.designer.cs" }, Files(forms));
			string markup = File.ReadAllText(Path.Combine(forms, "AppointmentForm.ascx"));
			Assert.Contains("CodeBehind=\"AppointmentForm.ascx.cs\"", markup);
			Assert.Contains("Assembly=\"" + Reference("DevExpress.Web.ASPxScheduler.v9.1") + "\"", markup);
			Assert.Contains("protected global::DevExpress.Web.ASPxScheduler.Control main;", File.ReadAllText(Path.Combine(forms, "AppointmentForm.ascx.designer.cs")));
		}
		[Fact]
		public void WebSiteKeepsCodeFileForms() {
			// A web site has no project file, so forms are expected to keep CodeFile and get no
			// designer file.
			string folder = DropModule("SchedulerAspNetModule", "WebSite");
			string forms = Path.Combine(folder, "DevExpress", "ASPxSchedulerForms");
			Assert.Equal(new[] { "AppointmentForm.ascx", "AppointmentForm.ascx.cs" }, Files(forms));
			string markup = File.ReadAllText(Path.Combine(forms, "AppointmentForm.ascx"));
			Assert.Contains("CodeFile=\"AppointmentForm.ascx.cs\"", markup);
			Assert.Contains("Assembly=\"" + Reference("DevExpress.Web.ASPxScheduler.v9.1") + "\"", markup);
		}
		[Fact]
		public void VisualBasicProjectGetsVisualBasicForms() {
			string folder = DropModule("HtmlPropertyEditorAspNetModule", "WebApp.vbproj");
			string forms = Path.Combine(folder, "DevExpress", "ASPxHtmlEditorForms");
			// Only VB templates are used in a VB project. The HTML editor assembly embeds just
			// InsertImageForm for VB, so TableColumnForm is absent here.
			Assert.Equal(new[] { "InsertImageForm.ascx", "InsertImageForm.ascx.designer.vb", "InsertImageForm.ascx.vb" }, Files(forms));
			Assert.Contains("Protected WithEvents main As Global.DevExpress.Web.ASPxHtmlEditor.Control", File.ReadAllText(Path.Combine(forms, "InsertImageForm.ascx.designer.vb")));
		}
		[Fact]
		public void FilesAlreadyPresentStayAsTheyAre() {
			string forms = null;
			// The forms folder and both files are written before the designer runs. The asserts
			// then check that their contents are unchanged and that no designer file was added.
			string folder = DropModule("SchedulerAspNetModule", "WebApp.csproj", delegate(string projectFolder) {
				forms = Path.Combine(projectFolder, "DevExpress", "ASPxSchedulerForms");
				Directory.CreateDirectory(forms);
				File.WriteAllText(Path.Combine(forms, "AppointmentForm.ascx"), "<%@ Control CodeFile=\"AppointmentForm.ascx.cs\" Inherits=\"Mine\" %>");
				File.WriteAllText(Path.Combine(forms, "AppointmentForm.ascx.cs"), "mine");
			});
			Assert.Equal(new[] { "AppointmentForm.ascx", "AppointmentForm.ascx.cs" }, Files(forms));
			Assert.Equal("<%@ Control CodeFile=\"AppointmentForm.ascx.cs\" Inherits=\"Mine\" %>", File.ReadAllText(Path.Combine(forms, "AppointmentForm.ascx")));
			Assert.Equal("mine", File.ReadAllText(Path.Combine(forms, "AppointmentForm.ascx.cs")));
		}
		public void Dispose() {
			// The folder is only created once DropModule runs, so a test that fails earlier leaves
			// nothing to delete.
			if(Directory.Exists(solutionFolder))
				Directory.Delete(solutionFolder, true);
		}
	}
}
