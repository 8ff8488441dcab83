using System;
using System.CodeDom.Compiler;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Xml.Linq;
using Microsoft.CSharp;
using Microsoft.Win32;
using ToolBoxCreator;
using Xunit;

namespace Tools.Tests {
	// Runs the program's Main against the Visual Studio stand-in: VS 2008 is installed (its ProgID and
	// package keys stand in the test registry), VS 2005 is not. The product DLL is compiled here.
	[Collection("Forms")]
	public class ToolBoxCreatorTests {
		const string VS = @"SOFTWARE\Microsoft\VisualStudio\9.0\";
		const string WpfToolbox = VS + @"Packages\{2c298b35-07da-45f1-96a3-be55d91c8d7a}\Toolbox";
		/// <summary>
		/// Reading TestRegistry.Root here runs that class's setup, so MONO_REGISTRY_PATH is set
		/// before any registry call in the static constructor below.
		/// </summary>
		static readonly string Dir = Path.Combine(TestRegistry.Root, "031");
		static readonly string Dlls = Path.Combine(Dir, "dll");
		/// <summary>
		/// Holds the last run's log so that asserts can show it when they fail.
		/// </summary>
		static string log;

		static ToolBoxCreatorTests() {
			Directory.CreateDirectory(Dlls);
			Environment.SetEnvironmentVariable("XDG_DATA_HOME", Path.Combine(Dir, "data"));
			Registry.ClassesRoot.CreateSubKey("VisualStudio.DTE.9.0").Close();
			foreach(string key in new[] { "Packages", "AutoLoadPackages", "Menus" })
				TestRegistry.LocalMachine(VS + key).Close();
			using(RegistryKey key = TestRegistry.LocalMachine(WpfToolbox))
				key.SetValue("Default Items", 3, RegistryValueKind.DWord);
			// The output is named like the product DLL and references the real ToolboxTabName
			// attribute. It declares its own HiddenToolboxItem attribute in the same namespace.
			CompilerParameters parameters = new CompilerParameters(new[] { "System.dll", typeof(DevExpress.Utils.ToolboxTabNameAttribute).Assembly.Location },
				Path.Combine(Dlls, "DevExpress.XtraBars.v9.1.dll"));
			// Six toolbox classes. Going by the first test's expected toolbox, only BarManager and
			// PopupMenu land on the default tab and DockManager on its named tab. The hidden
			// class, the abstract class and the class with only a parameterised constructor are
			// left out.
			CompilerResults results = new CSharpCodeProvider().CompileAssemblyFromSource(parameters, @"
				using System.ComponentModel;
				namespace DevExpress.Utils { public class HiddenToolboxItemAttribute : System.Attribute {} }
				namespace DevExpress.XtraBars {
					[ToolboxItem(true)] public class PopupMenu : Component {}
					[ToolboxItem(true)] public class BarManager : Component {}
					[ToolboxItem(true), DevExpress.Utils.ToolboxTabName(""DX.9.1: Docking"")] public class DockManager : Component {}
					[ToolboxItem(true), DevExpress.Utils.HiddenToolboxItem] public class BarHelper : Component {}
					[ToolboxItem(true)] public abstract class BarItemBase : Component {}
					[ToolboxItem(true)] public class BarLink : Component { public BarLink(int x) {} }
				}");
			Assert.False(results.Errors.HasErrors);
		}
		static int Run(params string[] args) {
			string logFile = Path.Combine(Dir, "run.log");
			MethodInfo main = typeof(toolBoxForm).GetMethod("Main", BindingFlags.Static | BindingFlags.NonPublic);
			// The log file and /Q switches go ahead of the caller's arguments. Main's return value
			// is the exit code: 0 on success, and 1 when errors were logged (see
			// LoggedErrorsGiveExitCodeOne).
			int code = (int)main.Invoke(null, new object[] { new[] { "/LOG:" + logFile, "/Q" }.Concat(args).ToArray() });
			log = File.ReadAllText(logFile);
			return code;
		}
		static string[] Toolbox() {
			string file = VisualStudioStandIn.Toolbox.GetFileName("9.0");
			if(!File.Exists(file))
				return new string[0];
			return XDocument.Load(file).Root.Elements("tab")
				.Select(tab => tab.Attribute("name").Value + ": " + string.Join(", ", tab.Elements("item").Select(i => i.Attribute("name").Value))).ToArray();
		}
		[Fact]
		public void AddsScannedComponentsToTheirTabsThroughTheSessionPackage() {
			// With no version switch, VS 2005 is reported as not found. The package that carries
			// the session must leave no Packages key and no Menus values behind.
			Assert.True(Run("/APP:XtraBars", "/PATH:" + Dlls) == 0, log);
			Assert.Equal(new[] { "DX.9.1: Docking: DockManager", "DX: Win.v9.1: BarManager, PopupMenu" }, Toolbox());
			Assert.Contains("VS 2005 not found", log);
			Assert.Contains("Action - Add on PopupMenu", log);
			Assert.Null(Registry.LocalMachine.OpenSubKey(VS + @"Packages\" + typeof(ToolBoxPackage).GUID.ToString("B")));
			Assert.Empty(Registry.LocalMachine.OpenSubKey(VS + "Menus").GetValueNames());
		}
		[Fact]
		public void RemoveDeletesTheItemsAndTheEmptiedTabs() {
			Assert.Equal(0, Run("/APP:XtraBars", "/90", "/PATH:" + Dlls));
			Assert.Equal(0, Run("/APP:XtraBars", "/90", "/PATH:" + Dlls, "/REMOVE"));
			Assert.Empty(Toolbox());
			Assert.Contains("Action - Delete on BarManager", log);
		}
		[Fact]
		public void RegistersAndRemovesWpfControlsForVS2008() {
			const string grid = VS + @"ToolboxControlsInstaller\DevExpress.Wpf.Grid.v9.1";
			// The add run is expected to raise Default Items by one and the remove run to lower it
			// again. The test compares against the value read here, not the seeded 3, because an
			// earlier test may have changed it.
			int items = (int)Registry.LocalMachine.OpenSubKey(WpfToolbox).GetValue("Default Items");
			Assert.Equal(0, Run("/APP:DXGrid", "/PATH:" + Dlls));
			using(RegistryKey key = Registry.LocalMachine.OpenSubKey(grid)) {
				Assert.Equal("DX: WPF.v9.1", key.GetValue(""));
				Assert.Equal(Dlls + @"\DevExpress.Wpf.Grid.v9.1.dll", key.GetValue("CodeBase"));
			}
			Assert.Equal(items + 1, Registry.LocalMachine.OpenSubKey(WpfToolbox).GetValue("Default Items"));
			Assert.Equal(0, Run("/APP:DXGrid", "/PATH:" + Dlls, "/REMOVE"));
			Assert.Null(Registry.LocalMachine.OpenSubKey(grid));
			Assert.Equal(items, Registry.LocalMachine.OpenSubKey(WpfToolbox).GetValue("Default Items"));
		}
		[Fact]
		public void ShowAppsListsEachProductOnce() {
			// PrintApps fills label2 with one product per line. Sorting and removing duplicates
			// must give back the same list, so the output must already be sorted and free of
			// repeats.
			using(toolBoxForm form = new toolBoxForm(new string[0])) {
				typeof(toolBoxForm).GetMethod("PrintApps", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(form, null);
				string[] lines = ((Label)typeof(toolBoxForm).GetField("label2", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(form))
					.Text.Split(new[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries).Select(s => s.Trim()).ToArray();
				Assert.Equal(lines.OrderBy(s => s).Distinct(), lines);
				Assert.Contains("XtraBars", lines);
				Assert.Contains("DXGrid", lines);
			}
		}
		[Fact]
		public void LoggedErrorsGiveExitCodeOne() {
			// Only the XtraBars DLL was compiled into the folder, so loading the XtraNavBar
			// assembly fails. An unknown product name fails too, and both runs must return 1.
			Assert.Equal(1, Run("/APP:XtraNavBar", "/90", "/PATH:" + Dlls));
			Assert.True(log.Contains("Assembly load failure"), log);
			Assert.Equal(1, Run("/APP:NoSuchProduct"));
			Assert.Contains("Wrong app names", log);
		}
	}
}
