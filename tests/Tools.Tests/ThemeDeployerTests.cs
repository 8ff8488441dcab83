/*
 * Drives the theme deployer's main window the way a user would and checks what lands on disk, in
 * the notes box and in the remembered settings. The constructor builds an Aqua theme source with
 * four products, each with one image and one skin. It points the components key at that source and
 * the IIS key at a fresh web root, wipes the stored settings, then opens a new window. The tests
 * then set controls, press buttons, and reopen the window where a setting must survive a restart.
 */
using System;
using System.IO;
using System.Windows.Forms;
using DevExpress.ASPxThemeDeployer;
using Xunit;
using static Tools.Tests.WinFormsDriver;

namespace Tools.Tests {
	// 001: the window as Main starts it, on a themes source installed under a root that the
	// registry names. The test writes the paths with backslashes as the code forms them, so both
	// meet in the same folders with or without MONO_IOMAP.
	[Collection("Forms")]
	public class ThemeDeployerTests : IDisposable {
		/// <summary>
		/// xUnit builds a new instance for each test, so each test gets its own empty site folder
		/// and IIS root, and copies from one test never show up in another.
		/// </summary>
		readonly string site = NewFolder();
		readonly string iisRoot = NewFolder();
		frmMain form;

		public ThemeDeployerTests() {
			string root = NewFolder();
			string aqua = Path.Combine(root, "Components\\", "Sources\\DevExpress.Web.ASPxAutoFormats", "Aqua");
			// Each product gets a Sub folder holding a.gif, plus a skin whose ImageUrl points at
			// that image through the app-relative ~/App_Themes/Aqua path. The copy later rewrites
			// that path.
			foreach(string product in new string[] { "ASPxperience", "ASPxEditors", "ASPxPivotGrid", "ASPxGridView" }) {
				Directory.CreateDirectory(Path.Combine(aqua, "App_Themes", "Aqua", product, "Sub"));
				File.WriteAllText(Path.Combine(aqua, "App_Themes", "Aqua", product, "Sub", "a.gif"), "GIF");
				File.WriteAllText(Path.Combine(aqua, product + ".skin"), "<x ImageUrl=\"~/App_Themes/Aqua/" + product + "/Sub/a.gif\" />");
			}
			// This key tells the program where the components are installed. The themes source
			// above lies below the root folder stored here.
			using(var key = TestRegistry.LocalMachine(@"SOFTWARE\DevExpress\Components\v9.1"))
				key.SetValue("RootDirectory", root + "/");
			// Mono caches a key's values per path string: keys are written under the code's own.
			using(var key = TestRegistry.LocalMachine(frmMain.IISRegistryPath))
				key.SetValue("PathWWWRoot", iisRoot);
			// Removes every value of the window's settings store, so paths or the global flag
			// saved by an earlier test are not loaded into this one.
			using(var key = TestUserRegistry.CurrentUser(frmMain.StorePath))
				foreach(string name in key.GetValueNames())
					key.DeleteValue(name);
			Start();
		}
		void Start() {
			form = new frmMain();
			form.Show();
		}
		public void Dispose() {
			form.Dispose();
		}
		CheckedListBox Products { get { return Get<CheckedListBox>(form, "cblProducts"); } }
		string Notes { get { return Get<TextBox>(form, "teNotes").Text; } }
		string Copied(string path) {
			return Path.Combine(site, "App_Themes", "Aqua", path);
		}
		/// <summary>
		/// Unchecking the All entry at index 0 clears every item (see
		/// AllEntryChecksTheRestAndFollowsThem). The loop then checks only the item whose text
		/// matches name.
		/// </summary>
		void CheckOnlyProduct(string name) {
			Products.SetItemChecked(0, false);
			for(int i = 1; i < Products.Items.Count; i++)
				if(Products.Items[i].ToString() == name)
					Products.SetItemChecked(i, true);
		}
		/// <summary>
		/// Types the target into the path box and presses Execute, so each copy goes through the
		/// same handler a user's click would reach.
		/// </summary>
		void CopyTo(string path) {
			Get<ComboBox>(form, "tePath").Text = path;
			Click(form, "btnExecute");
		}

		[Fact]
		public void CopiesCheckedProductsWithTheirSubProductsIntoAppThemes() {
			CheckOnlyProduct("ASPxPivotGrid");
			CopyTo(site);
			// Only ASPxPivotGrid was checked, yet ASPxEditors and ASPxperience are expected too,
			// skins and images alike. ASPxGridView, which was not pulled in, must stay out.
			foreach(string product in new string[] { "ASPxPivotGrid", "ASPxEditors", "ASPxperience" }) {
				Assert.True(File.Exists(Copied(product + ".skin")), product);
				Assert.True(File.Exists(Copied(Path.Combine(product, "Sub", "a.gif"))), product);
			}
			Assert.False(File.Exists(Copied("ASPxGridView.skin")));
			Assert.EndsWith("Copying finished.\r\n", Notes);
		}

		[Fact]
		public void PatchesSkinsAndLeavesExistingFilesUnlessOverwrite() {
			Directory.CreateDirectory(Copied(""));
			File.WriteAllText(Copied("ASPxEditors.skin"), "<old ImageUrl=\"~/App_Themes/Aqua/x.gif\" />");
			File.WriteAllText(Copied("ASPxGridView.skin"), "old");
			Get<CheckBox>(form, "cbOverwrite").Checked = false;
			CopyTo(site);
			// With overwrite off, the existing ASPxEditors skin keeps its own element, but its
			// ~/App_Themes/Aqua/ prefix is still cut: ~/App_Themes/Aqua/x.gif becomes x.gif. A
			// newly copied skin gets the same rewrite, for example
			// ~/App_Themes/Aqua/ASPxPivotGrid/Sub/a.gif becomes ASPxPivotGrid/Sub/a.gif.
			// ASPxGridView keeps "old" until overwrite is turned on.
			Assert.Equal("<old ImageUrl=\"x.gif\" />", File.ReadAllText(Copied("ASPxEditors.skin")));
			Assert.Equal("<x ImageUrl=\"ASPxPivotGrid/Sub/a.gif\" />", File.ReadAllText(Copied("ASPxPivotGrid.skin")));
			Get<CheckBox>(form, "cbOverwrite").Checked = true;
			CopyTo(site);
			Assert.Equal("<x ImageUrl=\"ASPxGridView/Sub/a.gif\" />", File.ReadAllText(Copied("ASPxGridView.skin")));
		}

		[Fact]
		public void ListsAndCopiesTheThemesThatTheSourceHolds() {
			// Glass is added beside Aqua and the window is reopened before the list is read. Item
			// 0 is the All entry, and the themes follow it.
			Directory.CreateDirectory(Path.Combine(form.ThemesSourcePath, "Glass"));
			File.WriteAllText(Path.Combine(form.ThemesSourcePath, "Glass", "ASPxGridView.skin"), "glass");
			form.Dispose();
			Start();
			CheckedListBox themes = Get<CheckedListBox>(form, "cblThemes");
			Assert.Equal("All Aqua Glass", string.Join(" ", new object[] { themes.Items[0], themes.Items[1], themes.Items[2] }));
			CopyTo(site);
			Assert.Equal("glass", File.ReadAllText(Path.Combine(site, "App_Themes", "Glass", "ASPxGridView.skin")));
		}

		[Fact]
		public void GlobalModeCopiesIntoTheIisThemesFolderAndIsNotRemembered() {
			// Ticking the global flag should fill the path box with the IIS root's aspnet_client
			// folder. There the themes go under Themes, not App_Themes, and the path is not added
			// to the remembered list.
			string global = Path.Combine(iisRoot, "aspnet_client\\system_web\\2_0_50727");
			Directory.CreateDirectory(global);
			Get<CheckBox>(form, "cbGlobalThemes").Checked = true;
			Assert.Equal(global, Get<ComboBox>(form, "tePath").Text);
			Click(form, "btnExecute");
			Assert.True(File.Exists(Path.Combine(global, "Themes", "Aqua", "ASPxGridView.skin")));
			Assert.Empty(Get<ComboBox>(form, "tePath").Items);
		}

		[Fact]
		public void AllEntryChecksTheRestAndFollowsThem() {
			Products.SetItemChecked(0, false);
			Assert.Empty(Products.CheckedItems);
			for(int i = 1; i < Products.Items.Count; i++)
				Products.SetItemChecked(i, true);
			Assert.True(Products.GetItemChecked(0));
			Products.SetItemChecked(2, false);
			Assert.False(Products.GetItemChecked(0));
			Products.SetItemChecked(0, true);
			Assert.Equal(Products.Items.Count, Products.CheckedItems.Count);
			Products.SetItemChecked(0, false);
			CopyTo(site);
			Assert.StartsWith("Please select at least one product", Notes);
		}

		[Fact]
		public void RemembersLastSitePathsAndGlobalFlagAcrossStarts() {
			// Thirty-two old paths are seeded, but only 30 are expected to load, with the first
			// one shown as the current text. After a copy to site and a restart, site heads the
			// list ahead of /old0 and /old1, and the global flag ticked before closing is still
			// ticked.
			for(int i = 0; i < 32; i++)
				using(var key = TestUserRegistry.CurrentUser(frmMain.StorePath))
					key.SetValue("Item" + i, "/old" + i);
			form.Dispose();
			Start();
			ComboBox path = Get<ComboBox>(form, "tePath");
			Assert.Equal(30, path.Items.Count);
			Assert.Equal("/old0", path.Text);
			CopyTo(site);
			Get<CheckBox>(form, "cbGlobalThemes").Checked = true;
			form.Close();
			Start();
			path = Get<ComboBox>(form, "tePath");
			Assert.Equal(new object[] { site, "/old0", "/old1" }, new object[] { path.Items[0], path.Items[1], path.Items[2] });
			Assert.True(Get<CheckBox>(form, "cbGlobalThemes").Checked);
		}

		[Fact]
		public void BrowseAsksForTheSitePath() {
			Assert.Contains("Select site path:", ReadModal(delegate { Click(form, "btnBrowse"); }));
		}

		[Fact]
		public void StopAbortsTheCopy() {
			// BeginInvoke queues a second Execute click, which is expected to reach the button as
			// Stop while the copy started by CopyTo runs. Nothing is then left in the site, and
			// the button reads Copy Files again.
			form.BeginInvoke(new MethodInvoker(delegate { Click(form, "btnExecute"); }));
			CopyTo(site);
			Assert.EndsWith("Copying aborted.\r\n", Notes);
			Assert.False(Directory.Exists(Copied("")));
			Assert.Equal("Copy Files", Get<Button>(form, "btnExecute").Text);
		}

		[Fact]
		public void HelpAboutAndExit() {
			// Help is expected to fail with a box whose title starts with Error. About names the
			// product. Exit leaves the window not visible.
			Assert.StartsWith("Error", ReadModal(delegate { Click(form, "miHelp"); }));
			Assert.Contains("Theme Deployer (v2009 vol 1)", ReadModal(delegate { Click(form, "miAbout"); }));
			Click(form, "miExit");
			Assert.False(form.Visible);
		}
	}
}
