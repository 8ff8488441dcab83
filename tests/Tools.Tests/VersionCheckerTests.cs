/*
 * Checks the version checker's report window, which is filled as soon as it is shown. The tests
 * cover the report tab, the cache tab, the warnings box and the Send handler. The static
 * constructor seeds registry keys, folders and environment variables once, before any window is
 * built. Each test reads a private text box by its field name.
 */
using System;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Microsoft.Win32;
using VersionChecker;
using Xunit;

namespace Tools.Tests {
	// The report of frmInfo as it fills on load, over a seeded registry: two registry entries name one
	// folder, a second folder holds the same DLL, and Mono's cache (under MONO_GAC_PREFIX) holds two versions.
	[Collection("Forms")]
	public class VersionCheckerTests : IDisposable {
		/// <summary>
		/// Reading TestRegistry.Root runs its setup first, so the registry writes below go to the
		/// private folder.
		/// </summary>
		static readonly string Dir = Path.Combine(TestRegistry.Root, "032");
		static readonly string Dll = typeof(DevExpress.Utils.ToolboxTabNameAttribute).Assembly.Location;
		readonly frmInfo form;

		static VersionCheckerTests() {
			const string net = @"SOFTWARE\Microsoft\.NETFramework\";
			using(RegistryKey key = TestRegistry.LocalMachine(net))
				key.SetValue("InstallRoot", Path.Combine(Dir, "fw"));
			using(RegistryKey key = TestRegistry.LocalMachine(net + @"policy\v2.0"))
				key.SetValue("50727", "50727-50727");
			// Entries a and b both name folder a, and entry c names folder c. The report must
			// still list folder a's DLL only once.
			foreach(string entry in new[] { @"AssemblyFolders\a", @"AssemblyFolders\b", @"v2.0.50727\AssemblyFoldersEx\c" })
				using(RegistryKey key = TestRegistry.LocalMachine(net + entry))
					key.SetValue("", Path.Combine(Dir, entry.EndsWith("c") ? "c" : "a"));
			foreach(string folder in new[] { "a", "c", "windir", @"gac/lib/mono/gac/DevExpress.Data.v9.1/9.1.3.0__79868b8147b5eae4", @"gac/lib/mono/gac/DevExpress.Data.v9.1/9.1.4.0__79868b8147b5eae4" }) {
				Directory.CreateDirectory(Path.Combine(Dir, folder));
				if(folder != "windir")
					File.Copy(Dll, Path.Combine(Path.Combine(Dir, folder), Path.GetFileName(Dll)));
			}
			Environment.SetEnvironmentVariable("MONO_GAC_PREFIX", Path.Combine(Dir, "gac"));
			Environment.SetEnvironmentVariable("windir", Path.Combine(Dir, "windir"));
		}
		public VersionCheckerTests() {
			form = new frmInfo();
			form.Show();
		}
		public void Dispose() {
			form.Dispose();
		}
		string Text(string box) {
			return ((TextBox)typeof(frmInfo).GetField(box, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(form)).Text;
		}
		[Fact]
		public void ReportListsFrameworksFoldersAndEachFolderAssemblyOnce() {
			string report = Text("tbLog");
			// The report is cut at the duplicate warnings, which end the log, so the counts below
			// cover only the listing.
			report = report.Substring(0, report.IndexOf("*** Duplicate"));
			Assert.Contains("   v2.0.50727\r\n", report);
			Assert.Contains(Path.Combine(Dir, "c") + @"\" + "\r\n", report);
			string line = "Assembly: DevExpress.Data.v9.1.dll, Version: 0.0.0.0, Path: " + Path.Combine(Dir, "a") + @"\DevExpress.Data.v9.1.dll, GAC: False";
			Assert.Equal(report.IndexOf(line), report.LastIndexOf(line));
			Assert.Contains(line.Replace(@"a\Dev", @"c\Dev"), report);
			Assert.DoesNotContain("Error load", report);
		}
		[Fact]
		public void GacTabListsTheSuiteAssembliesOfTheCache() {
			string gac = Text("tbGAC");
			Assert.Contains("Assembly: DevExpress.Data.v9.1.dll, Version: 9.1.3.0, Path: " + Path.Combine(Dir, "gac"), gac);
			Assert.Contains("Assembly: DevExpress.Data.v9.1.dll, Version: 9.1.4.0, Path: " + Path.Combine(Dir, "gac"), gac);
		}
		[Fact]
		public void WarnsAboutTheSameAssemblyInTwoFoldersAndTwiceInTheCache() {
			string warnings = Text("tbWarnings");
			Assert.Contains("*** Duplicate assemblies info ***", warnings);
			Assert.Contains("*** Duplicate GAC assemblies info ***", warnings);
			Assert.EndsWith(warnings, Text("tbLog"));
		}
		[Fact]
		public void SendCopiesTheReportToTheClipboard() {
			try {
				// The handler is invoked directly. A Win32Exception from opening the mail link is
				// tolerated, because the copy to the clipboard has already happened by then.
				typeof(frmInfo).GetMethod("btnSend_Click", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(form, new object[] { null, EventArgs.Empty });
			} catch(TargetInvocationException e) when(e.InnerException is System.ComponentModel.Win32Exception) {
				// Mono 6.8 opens no mailto: link here (its shell handler lookup fails), after the copy.
			}
			Assert.Equal(Text("tbLog"), Clipboard.GetText());
		}
	}
}
