/*
 * Copies theme skin files and theme folders from an installed theme source into either a site's
 * App_Themes folder or a global Themes folder under the IIS client path. The constructor restores
 * the saved path list and the global-themes flag, then fills the product and theme check lists. On
 * execute, the inputs are checked and the controls are locked. Copy then walks each checked theme
 * and copies the skin files and folders of the checked products, removing the theme's
 * "~/App_Themes/<theme>/" prefix from each copied skin. Progress lines collect in outputBuffer and
 * are flushed into the notes box. A second button click sets canceled, which each copy loop polls;
 * Application.DoEvents inside the copy steps lets that click get through.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using System.IO;
using Microsoft.Win32;

namespace DevExpress.ASPxThemeDeployer
{
	public partial class frmMain : System.Windows.Forms.Form
	{
		/// <summary>
		/// Key path handed to PropertyStoreDesign; the recent-path entries and the UseGlobalThemes
		/// setting are saved and restored under it.
		/// </summary>
		public const string StorePath = @"Software\Developer Express\ThemesDeployer\";
		/// <summary>
		/// Read from HKEY_LOCAL_MACHINE to find the IIS web root, which is the base of the default
		/// global path.
		/// </summary>
		public const string IISRegistryPath = @"SOFTWARE\Microsoft\InetStp\";
		public const string IISRegistryKeyName = "PathWWWRoot";

		/// <summary>
		/// Appended to the installation folder. When the resulting folder exists, it becomes the
		/// theme source and only public products and themes are listed.
		/// </summary>
		public const string InstallationAutoFormatsReleativePath = @"Sources\DevExpress.Web.ASPxAutoFormats";
		public const string ThemesSubFolder = "App_Themes";
		public const string ClientSubPath = @"aspnet_client\system_web\2_0_50727";
		public const string GlobalThemesSubFolder = "Themes";

		public const string SitePathLabelText = "Site path:";
		public const string GlobalPathLabelText = "Global path:";


		public const string CopyFilesButtonText = "Copy Files";
		public const string StopButtonText = "Stop";

		/// <summary>
		/// Upper bound on recent-path entries, both when restoring (Item0..Item29) and when
		/// storing; items past this count are never saved.
		/// </summary>
		public const int MRUListCount = 30;

		/// <summary>
		/// Starts true so that checks made by FillProducts and FillThemes during construction do
		/// not run the "All" logic in cblList_ItemCheck; it also guards that handler against
		/// re-entry.
		/// </summary>
		private bool checkLocked = true;
		private string installationFolder;
		private string themesSourcePath;
		private PropertyStoreDesign store;
		private bool started;
		/// <summary>
		/// Set by CancelCopying, polled before every file or folder step, and reset in EndCopying
		/// so the next run starts uncancelled.
		/// </summary>
		private bool canceled;
		/// <summary>
		/// Starts null; string concatenation treats null as empty, so the first AddToOutputBuffer
		/// call works without initialization.
		/// </summary>
		string outputBuffer;

		private System.Windows.Forms.Label lblPath;
		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.ComboBox tePath;
		private System.Windows.Forms.TextBox teNotes;
		private System.Windows.Forms.Button btnExecute;
		private System.Windows.Forms.Button btnBrowse;
		private System.Windows.Forms.CheckBox cbOverwrite;
		private System.Windows.Forms.Label lblProducts;
		private System.Windows.Forms.CheckedListBox cblProducts;
		private System.Windows.Forms.CheckedListBox cblThemes;
		private System.Windows.Forms.Label lblThemes;
		private System.Windows.Forms.MainMenu mainMenu1;
		private System.ComponentModel.IContainer components = null;
		private System.Windows.Forms.MenuItem miFile;
		private System.Windows.Forms.MenuItem miExit;
		private System.Windows.Forms.MenuItem miHelpSubMenu;
		private System.Windows.Forms.MenuItem miAbout;
		private System.Windows.Forms.MenuItem miHelp;
		private System.Windows.Forms.CheckBox cbGlobalThemes;

		/// <summary>
		/// Signature shared by GetFoldersList and GetSkinFilesList so that GetProductList can run
		/// either one over every checked product into one dictionary.
		/// </summary>
		public delegate void ProductListDelegate(Product product, Dictionary<string, bool> list);

		public frmMain()
		{
			InitializeComponent();
			store = new PropertyStoreDesign(StorePath);
			// Must follow InitializeComponent because it fills tePath and cbGlobalThemes. Setting
			// cbGlobalThemes.Checked here raises CheckedChanged, which can replace tePath's text
			// with the global path.
			RestoreProperties();
			Text = String.Format("Theme Deployer ({0})", "v2009 vol 1");
			FillProducts();
			FillThemes();
			lblPath.Text = SitePathLabelText;
			btnExecute.Text = CopyFilesButtonText;
			checkLocked = false;
		}

		#region properties
		/// <summary>
		/// Cached on first read. GetInstallationFolder returns an empty string rather than null
		/// when the key is missing, so even that result is cached.
		/// </summary>
		public string InstallationFolder
		{
			get
			{
				if(installationFolder == null)
					installationFolder = GetInstallationFolder();
				return installationFolder;
			}
		}
		public string InstallationThemesFolder
		{
			get { return InstallationFolder + Path.DirectorySeparatorChar + InstallationAutoFormatsReleativePath; }
		}
		public string ThemesDestinationPath
		{
			// Example: with tePath "C:\Site", this gives "C:\Site\App_Themes", or "C:\Site\Themes"
			// when global themes is checked.
			get { return tePath.Text + Path.DirectorySeparatorChar + (UseGlobalThemes ? GlobalThemesSubFolder : ThemesSubFolder); }
		}
		/// <summary>
		/// Cached after the first read. The installation themes folder wins; otherwise the path
		/// comes from the .settings file.
		/// </summary>
		public string ThemesSourcePath
		{
			get 
			{ 
				if(themesSourcePath == null)
					themesSourcePath = GetThemesSourcePath();
				return themesSourcePath;	
			}
		}
		protected string GlobalPath
		{
			get { return WWWRootPath + Path.DirectorySeparatorChar + ClientSubPath; }
		}
		/// <summary>
		/// Reads the registry on every access. It returns "" when the key is absent and null when
		/// the value is absent, and IISInstalled handles both cases.
		/// </summary>
		protected string WWWRootPath
		{
			get
			{
				RegistryKey key = Registry.LocalMachine.OpenSubKey(IISRegistryPath, false);
				if(key == null)
					return "";
				return (string)key.GetValue (IISRegistryKeyName);
			}
		}
		public bool IISInstalled
		{
			get
			{
				return WWWRootPath != null && WWWRootPath != "";
			}
		}
		public bool IsInstallationThemesFolderExist
		{
			get { return InstallationThemesFolder != null && InstallationThemesFolder != "" && Directory.Exists (InstallationThemesFolder); }
		}
		public bool UseGlobalThemes
		{
			get { return cbGlobalThemes.Checked; }
		}
		public bool UseOnlyPablicProductsAndThemes
		{
			get { return IsInstallationThemesFolderExist; }
		}
		#endregion
		/// <summary>
		/// Appends "Components\" to the RootDirectory value of a version-specific DevExpress key;
		/// returns empty when that key is absent.
		/// </summary>
		private string GetInstallationFolder()
		{
			RegistryKey key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\DevExpress\Components\v9.1", false);
			if(key != null)
				return (string)key.GetValue ("RootDirectory") + @"Components\";
			return String.Empty;
		}
		/// <summary>
		/// Fallback path: the whole text of a file named like the executable but with a .settings
		/// extension, trimmed of whitespace.
		/// </summary>
		private string GetThemesSourcePath()
		{
			if(IsInstallationThemesFolderExist)
				return InstallationThemesFolder;
			string settingFile = Path.ChangeExtension(Application.ExecutablePath, ".settings");
			if(File.Exists(settingFile))
			{
				StreamReader sr = File.OpenText(settingFile);
				string text = sr.ReadToEnd();
				sr.Close();
				return text.Trim();
			}
			return String.Empty;
		}
		/// <summary>
		/// Walks from the highest index down to 0 because AddMRUItem inserts at the top; Item0 is
		/// therefore added last, stays first, and becomes tePath's text. Empty entries are skipped.
		/// </summary>
		private void RestoreProperties()
		{
			this.store.Restore ();
			for (int i = MRUListCount - 1;i >= 0; i--)
			{
				string item = store.RestoreProperty(String.Format("Item{0}", i), String.Empty).ToString();
				if(item != String.Empty)
					AddMRUItem(item);
			}
			cbGlobalThemes.Checked = store.RestoreBoolProperty("UseGlobalThemes", cbGlobalThemes.Checked);
		}
		/// <summary>
		/// Saves the items in display order, so Item0 is the most recently used path.
		/// </summary>
		private void StoreProperties()
		{
			for(int i = 0; i < MRUListCount; i++)
				if(tePath.Items.Count > i)
					store.AddProperty(String.Format("Item{0}", i), tePath.Items[i]);
			store.AddProperty("UseGlobalThemes", cbGlobalThemes.Checked);
			store.Store();
		}
		/// <summary>
		/// Moves name to the top of the list, removing any equal earlier entries so it appears
		/// once. Does nothing in global mode or for an empty name, so global paths never enter the
		/// list.
		/// </summary>
		private void AddMRUItem(string name)
		{
			if(UseGlobalThemes || String.IsNullOrEmpty (name))
				return;
			for(int i = tePath.Items.Count - 1; i >= 0; i--)
				if(tePath.Items[i].Equals(name))
					tePath.Items.RemoveAt(i);
			tePath.Items.Insert(0, name);
			tePath.Text = name;
		}
		/// <summary>
		/// Index 0 is the string "All", not a Product. Real entries start at index 1 and all begin
		/// checked; filtering to public products applies only when the installation themes folder
		/// exists.
		/// </summary>
		private void FillProducts()
		{
			cblProducts.Items.Add("All");
			cblProducts.SetItemChecked(0, true);
			Product[] list = Products.GetList();
			for (int i = 0; i < list.Length; i++)
				if(!UseOnlyPablicProductsAndThemes || list[i].Public)
				{
					cblProducts.Items.Add(list[i]);
					cblProducts.SetItemChecked (cblProducts.Items.Count - 1, true);
				}
		}
		private void FillThemes()
		{
			cblThemes.Items.Add("All");
			cblThemes.SetItemChecked(0, true);
			Theme[] list = Themes.GetList(ThemesSourcePath);
			for (int i = 0; i < list.Length; i++)
				if (!UseOnlyPablicProductsAndThemes || list[i].Public)
				{
					cblThemes.Items.Add(list[i]);
					cblThemes.SetItemChecked(cblThemes.Items.Count - 1, true);
				}
		}
		/// <summary>
		/// Appends text and moves the caret past the end so the box scrolls to the newest line.
		/// </summary>
		private void SetNote(string text)
		{
			teNotes.Text = teNotes.Text + text;
			this.teNotes.SelectionStart = Int32.MaxValue;
			this.teNotes.ScrollToCaret();
		}
		protected void AddToOutputBuffer(string text)
		{
			this.outputBuffer = this.outputBuffer + text;
		}
		protected void FlushOutputBuffer()
		{
			this.SetNote(this.outputBuffer);
			this.outputBuffer = "";
		}

		/// <summary>
		/// Collects the folders of the product and all its sub-products recursively; the dictionary
		/// acts as a set, so a folder shared by several products is added once.
		/// </summary>
		protected virtual void GetFoldersList(Product product, Dictionary<string, bool> folders)
		{
			for(int i = 0; i < product.Folders.Length; i++)
				if(!folders.ContainsKey(product.Folders[i]))
					folders.Add(product.Folders[i], true);
			for(int j = 0; j < product.SubProducts.Length; j++)
				this.GetFoldersList(product.SubProducts[j], folders);
		}
		protected virtual void GetSkinFilesList(Product product, Dictionary<string, bool> skinFiles)
		{
			for(int i = 0; i < product.SkinFiles.Length; i++)
				if(!skinFiles.ContainsKey(product.SkinFiles[i]))
					skinFiles.Add(product.SkinFiles[i], true);
			for(int j = 0; j < product.SubProducts.Length; j++)
				this.GetSkinFilesList(product.SubProducts[j], skinFiles);
		}
		/// <summary>
		/// Reduces the list to distinct strings by using them as dictionary keys and rebuilding the
		/// list from those keys.
		/// </summary>
		private void RemoveDublicates(List<string> list)
		{
			Dictionary<string, bool> distinctList = new Dictionary<string, bool>();
			for (int i = 0; i < list.Count; i++)
				distinctList[list[i]] = true;
			list.Clear();
			foreach(string item in distinctList.Keys)
				list.Add(item);
		}
		/// <summary>
		/// The "All" entry fails the Product cast and is skipped. All checked products feed one
		/// dictionary, so the returned array has no duplicates across products.
		/// </summary>
		private string[] GetProductList(ProductListDelegate method)
		{
			Dictionary<string, bool> folders = new Dictionary<string, bool>();
			for(int i = 0; i < this.cblProducts.Items.Count; i++)
			{
				if(this.cblProducts.GetItemChecked(i))
				{
					Product product = this.cblProducts.Items[i] as Product;
					if(product != null)
						method(product, folders);
				}
			}
			List<string> props = new List<string>();
			foreach(string folder in folders.Keys)
				props.Add(folder);
			return props.ToArray();
		}
		protected string[] GetFolders()
		{
			return this.GetProductList(new ProductListDelegate(this.GetFoldersList));
		}
		protected string[] GetSkinFiles()
		{
			return this.GetProductList(new ProductListDelegate(this.GetSkinFilesList));
		}
		/// <summary>
		/// Checks run in order and the first failure writes its note and stops. Source existence is
		/// checked first, so a missing installation is reported before a missing site path.
		/// </summary>
		protected bool CheckParameters()
		{
			if(string.IsNullOrEmpty(ThemesSourcePath) || !Directory.Exists(ThemesSourcePath))
			{
				this.SetNote("DXperience v2009 vol 1 isn't installed on this machine.\r\n");
				return false;
			}
			if(string.IsNullOrEmpty(this.tePath.Text))
			{
				this.SetNote("Please specify a site path.\r\n");
				return false;
			}
			if(this.cblProducts.CheckedItems.Count == 0 || this.cblThemes.CheckedItems.Count == 0)
			{
				this.SetNote("Please select at least one product and at least one theme.\r\n");
				return false;
			}
			if(!Directory.Exists(this.tePath.Text))
			{
				this.SetNote("The specified path doesn't exist.\r\n");
				return false;
			}
			return true;
		}
		/// <summary>
		/// Every input is disabled except btnExecute, which is relabelled Stop so a click during
		/// copying reaches CancelCopying.
		/// </summary>
		protected void StartCopying()
		{
			this.tePath.Enabled = false;
			this.btnBrowse.Enabled = false;
			this.cbGlobalThemes.Enabled = false;
			this.cblThemes.Enabled = false;
			this.cblProducts.Enabled = false;
			this.cbOverwrite.Enabled = false;
			this.btnExecute.Text = StopButtonText;
			this.SetNote("Copying started.\r\n");
			this.started = true;
		}
		protected void EndCopying()
		{
			this.started = false;
			this.tePath.Enabled = true;
			this.btnBrowse.Enabled = true;
			this.cbGlobalThemes.Enabled = true;
			this.cblThemes.Enabled = true;
			this.cblProducts.Enabled = true;
			this.cbOverwrite.Enabled = true;
			this.btnExecute.Text = CopyFilesButtonText;
			string text = this.canceled ? "Copying aborted.\r\n" : "Copying finished.\r\n";
			this.SetNote(text);
			this.canceled = false;
		}
		protected void CancelCopying()
		{
			this.canceled = true;
		}
		protected bool CheckThemesFolderCreated()
		{
			return this.CheckFolderCreated(this.ThemesDestinationPath);
		}
		/// <summary>
		/// Records the path in the recent list before copying. The loop starts at 1 to skip "All".
		/// If the themes folder cannot be created, no theme is copied, but the flush still shows
		/// the failure note.
		/// </summary>
		protected void Copy()
		{
			this.AddMRUItem(this.tePath.Text);
			if(this.CheckThemesFolderCreated())
				for (int i = 1; i < cblThemes.Items.Count; i++)
				{
					if (this.canceled)
						break;
					if (cblThemes.GetItemChecked(i))
						this.CopyTheme(((Theme)cblThemes.Items[i]).Folder);
				}
			this.FlushOutputBuffer();
		}
		protected void CopyTheme(string themeName)
		{
			this.CopyThemeSkinFiles(themeName);
			this.CopyThemeFolders(themeName);
		}
		protected bool CheckThemeFolderCreated(string themeName)
		{
			string destFilePath = ThemesDestinationPath + Path.DirectorySeparatorChar + themeName;
			return this.CheckFolderCreated(destFilePath);
		}
		/// <summary>
		/// The checked products' skin-file list is rebuilt for each theme. Missing source files are
		/// skipped, the theme folder is created only when the first existing file is found, and a
		/// failure to create it ends this theme.
		/// </summary>
		protected void CopyThemeSkinFiles(string themeName)
		{
			string[] skinFiles = this.GetSkinFiles();
			for(int j = 0; j < skinFiles.Length; j++)
			{
				if(this.canceled)
					break;
				// Example: source "D:\Src", theme "Aqua" and skin "GridView.skin" give
				// "D:\Src\Aqua\GridView.skin".
				string sourceFilePath = this.ThemesSourcePath + Path.DirectorySeparatorChar + themeName + Path.DirectorySeparatorChar + skinFiles[j];
				if(!File.Exists(sourceFilePath))
					continue;
				if(!this.CheckThemeFolderCreated(themeName))
					break;
				string destFilePath = this.ThemesDestinationPath + Path.DirectorySeparatorChar + themeName + Path.DirectorySeparatorChar + Path.GetFileName(sourceFilePath);
				this.CopyFile(sourceFilePath, destFilePath);
				this.PatchSkinFile(themeName, destFilePath);
			}
			this.FlushOutputBuffer();
		}
		/// <summary>
		/// Strips "~/App_Themes/&lt;theme&gt;/" so that paths become relative to the skin's own
		/// folder, for example "~/App_Themes/Aqua/Web/x.gif" becomes "Web/x.gif". The file is
		/// rewritten only if something was replaced.
		/// </summary>
		protected void PatchSkinFile(string themeName, string filePath)
		{
			StreamReader sr = File.OpenText(filePath);
			string text = sr.ReadToEnd();
			sr.Close();
			string newText = text.Replace("~/App_Themes/" + themeName + "/", "");
			if(text != newText)
			{
				StreamWriter sw = File.CreateText(filePath);
				try
				{
					sw.Write(newText);
				}
				finally
				{
					sw.Close();
				}
			}
		}
		protected void CopyThemeFolders(string themeName)
		{
			string[] folders = this.GetFolders();
			for(int j = 0; j < folders.Length; j++)
			{
				if(this.canceled)
					break;
				// Example: "D:\Src\Aqua\App_Themes\Aqua\Web" is copied to
				// "<destination>\Aqua\Web".
				string sourcePath = this.ThemesSourcePath + Path.DirectorySeparatorChar + themeName + Path.DirectorySeparatorChar + ThemesSubFolder + Path.DirectorySeparatorChar + themeName + Path.DirectorySeparatorChar + folders[j];
				if(!Directory.Exists(sourcePath))
					continue;
				if(!this.CheckThemeFolderCreated(themeName))
					break;
				string destinationPath = this.ThemesDestinationPath + Path.DirectorySeparatorChar + themeName + Path.DirectorySeparatorChar + folders[j];
				this.CopyFolder(sourcePath, destinationPath);
				this.FlushOutputBuffer();
			}
			this.FlushOutputBuffer();
		}
		/// <summary>
		/// Recursive: files first, then each subfolder, with cancellation checked before every
		/// step. If the destination folder cannot be created, this branch is abandoned.
		/// </summary>
		protected void CopyFolder(string sourceFolderPath, string destinationFolderPath)
		{
			if(!this.CheckFolderCreated(destinationFolderPath))
				return;
			string[] files = Directory.GetFiles(sourceFolderPath);
			for(int j = 0; j < files.Length; j++)
			{
				if(canceled)
					break;
				this.CopyFile(files[j], destinationFolderPath + Path.DirectorySeparatorChar + Path.GetFileName(files[j]));
			}
			string[] folders = Directory.GetDirectories(sourceFolderPath);
			for(int j = 0; j < folders.Length; j++)
			{
				if (this.canceled)
					break;
				this.CopyFolder(folders[j], destinationFolderPath + Path.DirectorySeparatorChar + Path.GetFileName(folders[j]));
			}
		}
		/// <summary>
		/// An existing file with overwrite off is skipped without a note. Attributes are set to
		/// Normal before overwriting and again after copying, so a read-only attribute cannot block
		/// this or a later run. Any exception is recorded as a failure, and DoEvents keeps the form
		/// responsive.
		/// </summary>
		protected void CopyFile(string sourceFilePath, string destinationFilePath)
		{
			bool existing = File.Exists(destinationFilePath);
			if(existing && !this.cbOverwrite.Checked)
				return;
			bool failed = false;
			try
			{
				if(existing)
				{
					File.SetAttributes(destinationFilePath, FileAttributes.Normal);
					File.Copy(sourceFilePath, destinationFilePath, true);
				}
				else
					File.Copy(sourceFilePath, destinationFilePath);
				File.SetAttributes(destinationFilePath, FileAttributes.Normal);
			}
			catch
			{
				failed = true;
			}
			this.SetFileNote(destinationFilePath, failed);
			Application.DoEvents();
		}
		/// <summary>
		/// Returns true without a note when the folder already exists; otherwise tries to create it
		/// and notes the result.
		/// </summary>
		protected bool CheckFolderCreated(string path)
		{
			if(Directory.Exists(path))
				return true;
			bool failed = false;
			try
			{
				Directory.CreateDirectory(path);
			}
			catch
			{
				failed = true;
			}
			this.SetFolderNote(path, failed);
			Application.DoEvents();
			return !failed;
		}
		/// <summary>
		/// Shows the path from the themes subfolder onward, for example
		/// "C:\Site\App_Themes\Aqua\a.skin" gives "# Copying ..\App_Themes\Aqua\a.skin - OK". No
		/// line is added if the subfolder name is not in the path.
		/// </summary>
		protected void SetItemNote(string path, bool failed, string action)
		{
			string str = UseGlobalThemes ? GlobalThemesSubFolder : ThemesSubFolder;
			int index = path.IndexOf(str);
			if(index > -1)
			{
				string text = path.Substring(index);
				this.AddToOutputBuffer("# " + action + " ..\\" + text + " - " + (failed ? "Failed" : "OK") + "\r\n");
			}
		}
		protected void SetFileNote(string path, bool failed)
		{
			this.SetItemNote(path, failed, "Copying");
		}
		protected void SetFolderNote(string path, bool failed)
		{
			this.SetItemNote(path, failed, "Creating");
		}
		private void btnBrowse_Click(object sender, System.EventArgs e)
		{
			FolderBrowserDialog dlg = new FolderBrowserDialog();
			dlg.ShowNewFolderButton = false;
			dlg.Description = "Select site path:";
			dlg.SelectedPath = tePath.Text;
			dlg.ShowNewFolderButton = true;
			if(dlg.ShowDialog(this) == DialogResult.OK)
				tePath.Text = dlg.SelectedPath;
		}
		/// <summary>
		/// A click while copying only cancels. Otherwise the notes are cleared, and finally
		/// restores the controls even if Copy throws.
		/// </summary>
		private void btnExecute_Click(object sender, System.EventArgs e)
		{
			if(started)
			{
				CancelCopying();
				return;
			}
			teNotes.Text = "";
			if(CheckParameters())
			{
				StartCopying();
				try
				{
					Copy();
				}
				finally
				{
					EndCopying();
				}
			}
		}
		/// <summary>
		/// Checking or unchecking "All" (index 0) applies to every item. For any other item, index
		/// 0 becomes checked only if every item is checked. The clicked item's state is taken from
		/// e.NewValue because GetItemChecked still reports the old state during ItemCheck.
		/// checkLocked stops the SetItemChecked calls from re-entering this handler.
		/// </summary>
		private void cblList_ItemCheck(object sender, System.Windows.Forms.ItemCheckEventArgs e)
		{
			if(checkLocked)
				return;
			checkLocked = true;
			try
			{
				CheckedListBox senderBox = (CheckedListBox)sender;
				if(e.Index == 0)
				{
					for(int i = 1; i < senderBox.Items.Count; i++)
						senderBox.SetItemChecked(i, e.NewValue == CheckState.Checked);
				}
				else
				{
					bool general = e.NewValue == CheckState.Checked;
					if(general)
						for(int i = 1; i < senderBox.Items.Count; i++)
							if(e.Index != i)
								if(!senderBox.GetItemChecked(i))
								{
									general = false;
									break;
								}
					senderBox.SetItemChecked(0, general);
				}
			}
			finally
			{
				checkLocked = false;
			}
		}

		private void miAbout_Click(object sender, System.EventArgs e)
		{
			new frmAbout(this);
		}

		private void miExit_Click(object sender, System.EventArgs e)
		{
			this.Close();
		}

		/// <summary>
		/// A missing help file is thrown and shown through the same error box as any other failure.
		/// </summary>
		private void miHelp_Click(object sender, System.EventArgs e)
		{
			try
			{
				string path = Path.Combine(Application.StartupPath, "ASPxThemeDeployer.chm");
				if(!File.Exists(path))
					throw new Exception("Help file not found.");
				Help.ShowHelp(this, path);
			}
			catch(Exception exception)
			{	
				MessageBox.Show(this, exception.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Hand);
			}
		}

		/// <summary>
		/// Switching to global mode fills in the IIS client path when IIS is found; switching back
		/// only restores the label, not the path.
		/// </summary>
		private void cbGlobalThemes_CheckedChanged(object sender, System.EventArgs e)
		{
			if(UseGlobalThemes)
			{
				lblPath.Text = GlobalPathLabelText;
				if(IISInstalled)
					tePath.Text = GlobalPath;
			}
			else
				lblPath.Text = SitePathLabelText;
		}

		/// <summary>
		/// Saves the recent paths and the global flag every time the form closes.
		/// </summary>
		private void frmMain_FormClosing(object sender, System.Windows.Forms.FormClosingEventArgs e)
		{
			StoreProperties();
		}
	}
}
