/*
 * Drives the project converter end to end on a small solution tree written to a fresh folder:
 * project, resource, license, XAML, model, config and page files referencing assemblies with the
 * old version suffix. Each test starts the main window from parsed command-line arguments, waits
 * on it, then checks the rewritten files, backups, notes box or recent-folder list kept in the
 * user registry. The constructor resets state the converter keeps across runs, the parsed
 * extension version and the stored folders, and Dispose closes any window left open.
 */
using System;
using System.IO;
using System.Text;
using System.Windows.Forms;
using DevExpress.ProjectUpgrade;
using Xunit;
using static Tools.Tests.WinFormsDriver;

namespace Tools.Tests {
	// 030: the converter's window as Main starts it, on a small solution the tests write.
	[Collection("Forms")]
	public class ProjectConverterTests : IDisposable {
		/// <summary>
		/// Assembly-name suffixes for the old references; the second carries a four-part build
		/// number and goes with the ExpressApp family, which /XV versions separately.
		/// </summary>
		const string Token = ", Version=8.2.4.0, Culture=neutral, PublicKeyToken=49d90c14d24271b5";
		const string XafToken = ", Version=8.2.4.4816, Culture=neutral, PublicKeyToken=5377c8e3b72b4073";
		const string StorePath = @"Software\Northwind Tools\ProjectConverter\";
		readonly string dir = NewFolder();
		frmMain form;

		public ProjectConverterTests() {
			// XafVersion is static and set by the /XV switch, so it is cleared before each test.
			ConversionParameters.XafVersion = "";
			// Deleting every stored value empties the recent-folder list before the window reads
			// it.
			using(var key = TestUserRegistry.CurrentUser(StorePath))
				foreach(string name in key.GetValueNames())
					key.DeleteValue(name);
			Directory.CreateDirectory(Path.Combine(dir, "App"));
			Directory.CreateDirectory(Path.Combine(dir, "Web"));
			Directory.CreateDirectory(Path.Combine(dir, "Web/Admin"));
			Write("App/App.csproj", "<Project><PropertyGroup><WarningLevel>0</WarningLevel></PropertyGroup><ItemGroup>\r\n" +
				"<Reference Include=\"DevExpress.Utils.v8.2" + Token + "\" />\r\n" +
				"<Reference Include=\"DevExpress.XtraRichTextEdit.v8.2" + Token + "\" />\r\n" +
				"<Reference Include=\"DevExpress.ExpressApp.v8.2" + XafToken + "\"><Private>True</Private></Reference>\r\n" +
				"<Reference Include=\"DevExpress.Persistent.Validation.v8.2" + XafToken + "\"><Private>True</Private></Reference>\r\n" +
				"<Reference Include=\"DevExpress.Persistent.Validation.Win.v8.2" + XafToken + "\" />\r\n" +
				"<Reference Include=\"DevExpress.Web.ASPxDataControls.v8.2" + Token + "\" />\r\n" +
				"</ItemGroup><ItemGroup><EmbeddedResource Include=\"Form1.resx\" /><EmbeddedResource Include=\"licenses.licx\" />" +
				"<Page Include=\"Window1.xaml\" /><EmbeddedResource Include=\"Model.DesignedDiffs.xml\" /></ItemGroup></Project>");
			Write("App/Form1.resx", "<root><data name=\"a\" type=\"DevExpress.XtraEditors.NavigatorButtons, DevExpress.XtraEditors.v8.2" + Token + "\"><value /></data></root>");
			// The license file alone is UTF-16 with a byte order mark; Write stores the others as
			// ASCII without one.
			File.WriteAllText(Path.Combine(dir, "App/licenses.licx"), "DevExpress.XtraGrid.GridControl, DevExpress.XtraGrid.v8.2" + Token + "\r\nMy.Grid, My\r\n", Encoding.Unicode);
			Write("App/Window1.xaml", "<Window xmlns:g=\"clr-namespace:DevExpress.Wpf.Grid;assembly=DevExpress.Wpf.Grid.v8.2\"><ResourceDictionary Source=\"/DevExpress.Wpf.Core.v8.2;component/a.xaml\" /></Window>");
			Write("App/Model.DesignedDiffs.xml", "<Application />");
			Write("Web/web.config", "<configuration><appSettings><add key=\"Modules\" value=\"DevExpress.ExpressApp.Web.v8.2\" /></appSettings><assemblies>" +
				"<add assembly=\"DevExpress.XtraPivotGrid.v8.2" + Token + "\" /><add assembly=\"DevExpress.ExpressApp.Web.v8.2" + XafToken + "\" />" +
				"</assemblies><httpHandlers>\r\n</httpHandlers></configuration>");
			Write("Web/Admin/web.config", "<configuration><appSettings><add key=\"Modules\" value=\"Northwind.Win;Northwind.Module\"></add></appSettings></configuration>");
			Write("Web/Default.aspx", "<%@ Register Assembly=\"DevExpress.Web.ASPxPivotGrid.v8.2" + Token + "\" Namespace=\"DevExpress.Web.ASPxPivotGrid\" TagPrefix=\"dxwpg\" %>\r\n" +
				"<dxwpg:PivotGridField Name=\"fieldA\" FieldName=\"A\" />");
		}
		public void Dispose() {
			if(form != null)
				form.Dispose();
		}
		void Write(string file, string text) {
			File.WriteAllText(Path.Combine(dir, file), text, Encoding.ASCII);
		}
		string Read(string file) {
			return File.ReadAllText(Path.Combine(dir, file));
		}
		void Start(params string[] args) {
			// form is kept so Dispose can close it even when a test fails before the window closes
			// itself.
			form = new frmMain(ConversionParameters.FromCommandLineArgs(args));
			form.Show();
		}

		[Fact]
		public void StartAndCloseConvertsTheTreeToTheSuitesVersion() {
			Start("/SC", "/K:0123456789abcdef", "/XV:9.1.4.77", dir);
			WaitFor(() => form.IsDisposed);
			string project = Read("App/App.csproj");
			// A Data reference is added although the project had none.
			Assert.Contains("\"DevExpress.Data.v9.1, Version=9.1.4.0, Culture=neutral, PublicKeyToken=0123456789abcdef\"", project);
			Assert.Contains("\"DevExpress.Utils.v9.1, Version=9.1.4.0, Culture=neutral, PublicKeyToken=0123456789abcdef\"", project);
			Assert.Contains("\"DevExpress.XtraRichEdit.v9.1, Version=9.1.4.0", project);
			// RichTextEdit becomes RichEdit, while both Validation references and ASPxDataControls
			// are removed.
			Assert.DoesNotContain("RichTextEdit", project);
			Assert.Contains("\"DevExpress.ExpressApp.v9.1, Version=9.1.4.77, Culture=neutral, PublicKeyToken=0123456789abcdef\"", project);
			Assert.DoesNotContain("Validation", project);
			Assert.DoesNotContain("ASPxDataControls", project);
			Assert.Contains("<WarningLevel>4</WarningLevel>", project);
			// The model file is renamed to .xafml on disk and in the project, and marked as a
			// designer item.
			Assert.Contains("<EmbeddedResource Include=\"Model.DesignedDiffs.xafml\" ><Subtype>Designer</Subtype></EmbeddedResource>", project);
			Assert.True(File.Exists(Path.Combine(dir, "App/Model.DesignedDiffs.xafml")));
			Assert.Contains("DevExpress.XtraEditors.v9.1, Version=9.1.4.0", Read("App/Form1.resx"));
			// Only the converted library's line leaves the license file; line endings are
			// normalized before comparing.
			Assert.Equal("My.Grid, My\r\n", Read("App/licenses.licx").Replace(Environment.NewLine, "\r\n"));
			Assert.Equal("<Window xmlns:g=\"clr-namespace:DevExpress.Wpf.Grid;assembly=DevExpress.Wpf.Grid.v9.1\"><ResourceDictionary Source=\"/DevExpress.Wpf.Core.v9.1;component/a.xaml\" /></Window>", Read("App/Window1.xaml"));
			string config = Read("Web/web.config");
			Assert.Contains("DevExpress.ExpressApp.Web.v9.1, Version=9.1.4.77", config);
			// An ImageResource.axd handler is added to the empty httpHandlers block.
			Assert.Contains("ImageResource.axd", config);
			Assert.DoesNotContain("Export", config);
			// Name on a pivot grid field becomes ID.
			Assert.Contains("<dxwpg:PivotGridField ID=\"fieldA\"", Read("Web/Default.aspx"));
		}

		[Fact]
		public void CommandLineSwitches() {
			// Switches are case-insensitive: /o turns recursion off, /h picks the hint path
			// behavior, and /s starts without closing.
			ConversionParameters p = ConversionParameters.FromCommandLineArgs("/o", "/h:update", "/K:ab", "/s", "/xv:1.2", dir);
			Assert.Equal(new object[] { false, HintPathBehavior.Update, "ab", true, false, "1.2", dir },
				new object[] { p.Recursion, p.HintPathBehavior, p.ForcedPublicKeyToken, p.StartAutomatically, p.StartAndCloseAutomatically, ConversionParameters.XafVersion, p.Path });
			// Two paths in one command line are rejected.
			Assert.Throws<ArgumentException>(() => ConversionParameters.FromCommandLineArgs(dir, dir));
			Start("/H:Update", "/O", dir);
			// The window shows the parsed options: Update is the second hint path choice and
			// recursion is unchecked.
			Assert.Equal(1, Get<ComboBox>(form, "cbHintPath").SelectedIndex);
			Assert.False(Get<CheckBox>(form, "ceRecursion").Checked);
		}

		[Fact]
		public void BackupsKeepTheOriginalAndEachFileKeepsItsEncoding() {
			// Original bytes are read before conversion so the .bak copy can be compared byte for
			// byte.
			byte[] licx = File.ReadAllBytes(Path.Combine(dir, "App/licenses.licx"));
			Start("/SC", "/K:0123456789abcdef", dir);
			WaitFor(() => form.IsDisposed);
			Assert.Equal(licx, File.ReadAllBytes(Path.Combine(dir, "App/licenses.licx.bak")));
			byte[] converted = File.ReadAllBytes(Path.Combine(dir, "App/licenses.licx"));
			// The converted license file keeps its UTF-16 little-endian byte order mark.
			Assert.Equal(new byte[] { 0xFF, 0xFE }, new byte[] { converted[0], converted[1] });
			// Without /XV, ExpressApp references get the suite version 9.1.4.0.
			Assert.Contains("ExpressApp.v9.1, Version=9.1.4.0,", Read("App/App.csproj"));
		}

		[Fact]
		public void NonAsciiFileWithoutDeclaredEncodingIsReportedAndLeftAlone() {
			// UTF-8 without a byte order mark: the first non-ASCII byte sits at offset 48, after
			// the 46-character directive and "Gr".
			File.WriteAllBytes(Path.Combine(dir, "Web/Default.aspx"), Encoding.UTF8.GetBytes("<%@ Register Assembly=\"DevExpress.Web.v8.2\" %>Grüße"));
			Form host = new Form();
			TextBox notes = new TextBox();
			host.Controls.Add(notes);
			host.Show();
			ConversionEventArgs result = null;
			XAFConverter converter = new XAFConverter();
			converter.OnConversionCompleted += delegate(object sender, ConversionEventArgs e) { result = e; };
			// Only the Web folder is processed; completion arrives through OnConversionCompleted,
			// which the wait polls for.
			converter.Process(ConversionParameters.FromCommandLineArgs(Path.Combine(dir, "Web")), notes);
			WaitFor(() => result != null);
			host.Dispose();
			Assert.True(result.WereErrors);
			Assert.Contains("error converting file (byte 48)", notes.Text);
			// No backup is written for the file that failed to convert.
			Assert.False(File.Exists(Path.Combine(dir, "Web/Default.aspx.bak")));
		}

		[Fact]
		public void SuppressedMessagesLeaveTheWindowOpenOnErrors() {
			File.WriteAllBytes(Path.Combine(dir, "Web/Default.aspx"), Encoding.UTF8.GetBytes("<%@ Register Assembly=\"DevExpress.Web.v8.2\" %>Grüße"));
			// /SM suppresses message boxes, so ReadModal returns null; on errors the window stays
			// open even under /SC, and the wait ends once the notes say complete and Process is
			// enabled again.
			Start("/SC", "/SM", dir);
			Assert.Null(ReadModal(delegate { WaitFor(() => Get<TextBox>(form, "teNotes").Text.Contains("Conversion complete.") && Get<Button>(form, "bProcess").Enabled); }));
			Assert.False(form.IsDisposed);
			Assert.Contains("error converting file", Get<TextBox>(form, "teNotes").Text);
		}

		[Fact]
		public void RecentFoldersAreRestoredWithTheGivenPathOnTopAndStoredOnClose() {
			using(var key = TestUserRegistry.CurrentUser(StorePath)) {
				// Stored folders use the names Item0, Item1 and so on; the given path is already
				// stored second.
				key.SetValue("Item0", "/a");
				key.SetValue("Item1", dir);
			}
			Start(dir);
			ComboBox path = Get<ComboBox>(form, "tePath");
			// The given path moves to the top with no duplicate entry.
			Assert.Equal(new object[] { dir, "/a" }, new object[] { path.Items[0], path.Items[1] });
			Assert.Equal(2, path.Items.Count);
			// Exiting writes the list back in the order shown.
			Click(form, "miExit");
			using(var key = TestUserRegistry.CurrentUser(StorePath))
				Assert.Equal(new object[] { dir, "/a" }, new object[] { key.GetValue("Item0"), key.GetValue("Item1") });
		}

		[Fact]
		public void HelpAndAbout() {
			Start(dir);
			// Help opens a dialog whose text begins with "Error"; About shows the suite version.
			Assert.StartsWith("Error", ReadModal(delegate { Click(form, "miHelp"); }));
			Assert.Contains("Project Converter (9.1.4.0)", ReadModal(delegate { Click(form, "miAbout"); }));
		}
	}
}
