/*
 * Lists the assemblies matching a file mask in the machine's registered .NET assembly folders and
 * reports duplicates. On load and on each Refresh click, btCollect_Click reads the .NET Framework
 * registry key and takes framework versions from its policy subkey. It then builds the folder list
 * from AssemblyFolders, from each version's AssemblyFoldersEx and from the install root. Each
 * folder is scanned for DLLs, whose version and token are read. It also lists the GAC entries.
 * CheckInstances turns entries with the same name and framework version into warnings. Output
 * builds up in three read-only text boxes, and the send button copies the log to the clipboard and
 * opens a mail link.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Text;
using System.Windows.Forms;
using System.Diagnostics;
using System.Reflection;
using Microsoft.Win32;

namespace VersionChecker {
	public class frmInfo : System.Windows.Forms.Form {
		private System.Windows.Forms.Panel panel2;
		private System.Windows.Forms.Button btCollect;
		private System.Windows.Forms.TabControl tbControl;
		private System.Windows.Forms.TabPage tabPage1;
		private System.Windows.Forms.TabPage tabPage2;
        private System.Windows.Forms.TextBox tbLog;
		private System.Windows.Forms.TextBox tbWarnings;
		private System.Windows.Forms.Button btnSend;
		private System.Windows.Forms.TabPage tabPage3;
		private System.Windows.Forms.TextBox tbGAC;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

        /// <summary>
        /// Set by btCollect_Click from the registry before GetAssemblyFolders runs, which combines
        /// it with each version string.
        /// </summary>
        private string installRoot = "";
        /// <summary>
        /// Each mask is passed to Directory.GetFiles for every folder not flagged as a duplicate.
        /// </summary>
        private string [] dxAssembliesMask = new string [] {"DevExpress.*"};
        /// <summary>
        /// Static and public so Main can replace it with the running assembly's own token before
        /// the form is created.
        /// </summary>
        public static string dxKeyToken = @"79868b8147b5eae4";
		public frmInfo() {
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

            Text += ", Visual Studio 2005 edition";
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing ) {
			if( disposing ) {
				if(components != null) {
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent() {
            this.btCollect = new System.Windows.Forms.Button();
            this.panel2 = new System.Windows.Forms.Panel();
            this.btnSend = new System.Windows.Forms.Button();
            this.tbControl = new System.Windows.Forms.TabControl();
            this.tabPage1 = new System.Windows.Forms.TabPage();
            this.tbLog = new System.Windows.Forms.TextBox();
            this.tabPage2 = new System.Windows.Forms.TabPage();
            this.tbWarnings = new System.Windows.Forms.TextBox();
            this.tabPage3 = new System.Windows.Forms.TabPage();
            this.tbGAC = new System.Windows.Forms.TextBox();
            this.panel2.SuspendLayout();
            this.tbControl.SuspendLayout();
            this.tabPage1.SuspendLayout();
            this.tabPage2.SuspendLayout();
            this.tabPage3.SuspendLayout();
            this.SuspendLayout();
            // 
            // btCollect
            // 
            this.btCollect.Location = new System.Drawing.Point(184, 16);
            this.btCollect.Name = "btCollect";
            this.btCollect.Size = new System.Drawing.Size(96, 23);
            this.btCollect.TabIndex = 0;
            this.btCollect.Text = "Refresh";
            this.btCollect.Click += new System.EventHandler(this.btCollect_Click);
            // 
            // panel2
            // 
            this.panel2.Controls.AddRange(new System.Windows.Forms.Control[] {
                                                                                 this.btnSend,
                                                                                 this.btCollect});
            this.panel2.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panel2.Location = new System.Drawing.Point(0, 430);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(744, 56);
            this.panel2.TabIndex = 3;
            // 
            // btnSend
            // 
            this.btnSend.Location = new System.Drawing.Point(312, 16);
            this.btnSend.Name = "btnSend";
            this.btnSend.Size = new System.Drawing.Size(256, 23);
            this.btnSend.TabIndex = 1;
            this.btnSend.Text = "Copy to ClipBoard and Launch EMail Editor";
            this.btnSend.Click += new System.EventHandler(this.btnSend_Click);
            // 
            // tbControl
            // 
            this.tbControl.Controls.AddRange(new System.Windows.Forms.Control[] {
                                                                                    this.tabPage1,
                                                                                    this.tabPage2,
                                                                                    this.tabPage3});
            this.tbControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tbControl.ItemSize = new System.Drawing.Size(58, 18);
            this.tbControl.Name = "tbControl";
            this.tbControl.SelectedIndex = 0;
            this.tbControl.Size = new System.Drawing.Size(744, 430);
            this.tbControl.TabIndex = 2;
            // 
            // tabPage1
            // 
            this.tabPage1.Controls.AddRange(new System.Windows.Forms.Control[] {
                                                                                    this.tbLog});
            this.tabPage1.Location = new System.Drawing.Point(4, 22);
            this.tabPage1.Name = "tabPage1";
            this.tabPage1.Size = new System.Drawing.Size(736, 404);
            this.tabPage1.TabIndex = 0;
            this.tabPage1.Text = "Information";
            // 
            // tbLog
            // 
            this.tbLog.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tbLog.Font = new System.Drawing.Font("Courier New", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            this.tbLog.Multiline = true;
            this.tbLog.Name = "tbLog";
            this.tbLog.ReadOnly = true;
            this.tbLog.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            this.tbLog.Size = new System.Drawing.Size(736, 404);
            this.tbLog.TabIndex = 1;
            this.tbLog.Text = "";
            this.tbLog.WordWrap = false;
            // 
            // tabPage2
            // 
            this.tabPage2.Controls.AddRange(new System.Windows.Forms.Control[] { this.tbWarnings });
            this.tabPage2.Location = new System.Drawing.Point(4, 22);
            this.tabPage2.Name = "tabPage2";
            this.tabPage2.Size = new System.Drawing.Size(736, 404);
            this.tabPage2.TabIndex = 1;
            this.tabPage2.Text = "Warnings";
            // 
            // tbWarnings
            // 
            this.tbWarnings.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tbWarnings.Font = new System.Drawing.Font("Courier New", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            this.tbWarnings.Multiline = true;
            this.tbWarnings.Name = "tbWarnings";
            this.tbWarnings.ReadOnly = true;
            this.tbWarnings.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            this.tbWarnings.Size = new System.Drawing.Size(736, 404);
            this.tbWarnings.TabIndex = 2;
            this.tbWarnings.Text = "";
            this.tbWarnings.WordWrap = false;
            // 
            // tabPage3
            // 
            this.tabPage3.Controls.AddRange(new System.Windows.Forms.Control[] { this.tbGAC });
            this.tabPage3.Location = new System.Drawing.Point(4, 22);
            this.tabPage3.Name = "tabPage3";
            this.tabPage3.Size = new System.Drawing.Size(736, 404);
            this.tabPage3.TabIndex = 2;
            this.tabPage3.Text = "GAC";
            // 
            // tbGAC
            // 
            this.tbGAC.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tbGAC.Font = new System.Drawing.Font("Courier New", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            this.tbGAC.Multiline = true;
            this.tbGAC.Name = "tbGAC";
            this.tbGAC.ReadOnly = true;
            this.tbGAC.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            this.tbGAC.Size = new System.Drawing.Size(736, 404);
            this.tbGAC.TabIndex = 3;
            this.tbGAC.Text = "";
            this.tbGAC.WordWrap = false;
            // 
            // frmInfo
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(744, 486);
            this.Controls.AddRange(new System.Windows.Forms.Control[] {
                                                                          this.tbControl,
                                                                          this.panel2});
            this.Name = "frmInfo";
            this.Text = "VersionChecker v0.2 [c] by Sample Vendor";
            this.Load += new System.EventHandler(this.frmInfo_Load);
            this.panel2.ResumeLayout(false);
            this.tbControl.ResumeLayout(false);
            this.tabPage1.ResumeLayout(false);
            this.tabPage2.ResumeLayout(false);
            this.tabPage3.ResumeLayout(false);
            this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// The main entry point for the application.
		/// </summary>
		[STAThread]
		static void Main() {
            // Turns the first eight token bytes into lowercase hex, two digits per byte, e.g. byte
            // 0x0A becomes "0a"; an unsigned assembly returns an empty array, so the default token
            // stays.
            StringBuilder sbToken = new StringBuilder();
            byte[] publicKeyTokenRaw = typeof(frmInfo).Assembly.GetName().GetPublicKeyToken();
            if (publicKeyTokenRaw.Length > 0) {
                for (int i = 0; i < 8; i++)
                    sbToken.AppendFormat("{0:x2}", publicKeyTokenRaw[i]);
                dxKeyToken = sbToken.ToString();
            }
			Application.Run(new frmInfo());
		}

        private void btCollect_Click(object sender, System.EventArgs e) {
            // Only the log and warnings are cleared here; the GAC box is overwritten later, after
            // the folder scan.
            tbWarnings.Text = tbLog.Text = "";
            WriteLog(string.Format("{0}", Environment.OSVersion.ToString()));
            RegistryKey subKey = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\.NETFramework");
            RegistryKey policy = (subKey == null) ? null : subKey.OpenSubKey("policy");
            // If either key is missing, the scan stops after logging, leaving the GAC tab as it
            // was.
            if ((subKey == null) || (policy == null)) {
                WriteLog("Framework not installed");
                return;
            }
            installRoot = subKey.GetValue("InstallRoot").ToString();

            // Order matters: versions feed the folder lookup, and folders feed the assembly scan.
            string[] fFolders = GetFrameworkVersions(policy);
            WriteLog("Installed frameworks:");
            foreach (string s in fFolders)
                WriteLog("   " + s);
            AssemblyFolderInfo[] netFolders = GetAssemblyFolders(subKey, fFolders);
            WriteLog(".NET Folders");
            foreach (AssemblyFolderInfo info in netFolders)
                WriteLog(string.Format("  Name: {0}, {1}", info.RegistryShortPath, info.Path));
            AssemblyInfo[] assemblies = GetAssemblies(netFolders);
            WriteLog("DevExpress Assemblies");
            foreach (AssemblyInfo info in assemblies)
                WriteLog(info.ToString());

            tbGAC.Text = "GAC Info\r\n\r\n";
            AssemblyInfo[] gacAssemblies = GAC.AssemblyCache.GetAssemblyInfo();
            foreach (AssemblyInfo info in gacAssemblies)                
                tbGAC.Text += info.ToString() + "\r\n";

            // Disk assemblies and GAC entries are checked separately, so a DLL present in both
            // places is not reported as a duplicate.
            CheckInstances(assemblies, "assemblies");
            CheckInstances(gacAssemblies, "GAC assemblies");
            // Warnings are appended to the log so that the clipboard copy made by btnSend_Click
            // contains them; "Passed." is shown only on the warnings tab.
            if (tbWarnings.Text.Length > 0) 
                tbLog.Text += tbWarnings.Text;
            else {
                tbWarnings.Text = "Passed.";
            }
        }

        /// <summary>
        /// Lets each duplicate group be reported once, by its first entry; entries already in a group are skipped.
        /// </summary>
        private bool CheckDupInfo(AssemblyInfo info, ArrayList dups) {
            // Matches by reference, not by name, so only the exact objects already placed in a
            // group are skipped.
            foreach (DuplicateInfo dupInfo in dups)
                foreach (AssemblyInfo member in dupInfo.Dups)
                    if (object.ReferenceEquals(member, info)) return true;
            return false;
        }
        /// <summary>
        /// Example: entries A, B and a, where A and a share a framework version: at i=0,
        /// CheckInstance groups [A, a]; B matches nothing; at i=2, a is already in a group and is
        /// skipped, so one group is reported.
        /// </summary>
        protected void CheckInstances(AssemblyInfo[] assemblies, string text) {
            ArrayList dups = new ArrayList();
            for (int i = 0; i < assemblies.Length; i++) {
                AssemblyInfo info = assemblies[i];
                if (CheckDupInfo(info, dups)) continue;
                DuplicateInfo dupInfo = CheckInstance(info, assemblies, i);
                if (dupInfo != null) dups.Add(dupInfo);
            }
            // With no groups, no header is written, so the warnings text stays empty and the
            // caller shows "Passed.".
            if (dups.Count == 0) return;
            WriteWarning(string.Format("\r\n*** Duplicate {0} info ***\r\n", text));
            foreach(DuplicateInfo duplInfo in dups) {
                WriteWarning(string.Format("Assembly: {0}", duplInfo.Name));
                foreach (AssemblyInfo info in duplInfo.Dups)
                    WriteWarning(info.ToString());
                WriteWarning("--------------------\r\n");
            }
        }
        protected DuplicateInfo CheckInstance(AssemblyInfo info, AssemblyInfo[] assemblies, int pos) {
            DuplicateInfo duplInfo = null;
            ArrayList dups = new ArrayList();
            // Only later entries are scanned, because any earlier match would already have formed
            // a group containing this entry.
            for (int i = pos + 1; i < assemblies.Length; i++) {
                AssemblyInfo tmpInfo = assemblies[i];
                // Names match ignoring case through ToUpper; framework versions are compared as
                // strings, so two null values count as equal.
                if ((info.Name.ToUpper() == tmpInfo.Name.ToUpper()) &&
                    (info.AssemblyFrameworkVersion == tmpInfo.AssemblyFrameworkVersion)) 
                    dups.Add(tmpInfo);
            }
            if (dups.Count == 0) return duplInfo;
            duplInfo = new DuplicateInfo(info.Name);
            // The entry being checked is put at the head, so the report lists it before its later
            // matches.
            dups.Insert(0, info);
            duplInfo.Dups = dups.ToArray(typeof(AssemblyInfo)) as AssemblyInfo[];
            return duplInfo;
        }
        /// <summary>
        /// Results come out mask by mask and, within a mask, in folder order; DupFolder entries are
        /// skipped so a path registered twice is scanned once.
        /// </summary>
        protected AssemblyInfo[] GetAssemblies(AssemblyFolderInfo[] netFolders) {
            ArrayList list = new ArrayList();
            foreach (string dxAssemblyMask in dxAssembliesMask)
                foreach(AssemblyFolderInfo folderInfo in netFolders) {
                    if (folderInfo.DupFolder) continue;
                    GetAssemblies(folderInfo, dxAssemblyMask, list);
                }
            return list.ToArray(typeof(AssemblyInfo)) as AssemblyInfo[];
        }
        protected void GetAssemblies(AssemblyFolderInfo fInfo, string dxAssemblyMask, ArrayList list) {
            // A registered folder that no longer exists on disk is skipped instead of making
            // GetFiles throw.
            if (!System.IO.Directory.Exists(fInfo.Path)) return;
            string[] devFiles = System.IO.Directory.GetFiles(fInfo.Path, dxAssemblyMask);
            if ((devFiles == null) || (devFiles.Length == 0)) return;
            foreach (string devFile in devFiles) {
                // The mask can match other file types, so only files whose extension is ".DLL" in
                // any letter case are kept.
                if (System.IO.Path.GetExtension(devFile).ToUpper() != ".DLL") continue;
                AssemblyInfo info = new AssemblyInfo(fInfo, System.IO.Path.GetFileName(devFile));
                // Load failures are stored in Error rather than thrown, so the file still appears
                // in the list and in the duplicate check.
                UpdateAssemblyInfo(info);
                list.Add(info);
            }
        }
        protected void UpdateAssemblyInfo(AssemblyInfo info) {
            try {
                // Reads the assembly's identity from the file; a file that is not a valid assembly
                // throws, and the catch records the message.
                AssemblyName assemblyName = AssemblyName.GetAssemblyName(info.FullPath);
                info.Version = assemblyName.Version.ToString();
                info.PublicKey = GetPublicKey(assemblyName.GetPublicKeyToken());
                string fastName = info.GetGACAssemblyFullName();
                // GAC is set only if a file with the same name exists under the GAC root and its
                // full name (name, version, culture, token) matches ignoring case.
                if (System.IO.File.Exists(fastName)) {
                    AssemblyName gacAssemblyName = AssemblyName.GetAssemblyName(fastName);
                    if (gacAssemblyName.FullName.ToUpper() == assemblyName.FullName.ToUpper())
                        info.GAC = true;
                }
            } 
            catch (Exception e) {
                info.Error = "Error load: " + e.Message;
            }
        }
        /// <summary>
        /// Two lowercase hex digits per byte, e.g. { 0x1F, 0xA0 } gives "1fa0".
        /// </summary>
        internal static string GetPublicKey(byte[] key) {
            string keyInfo = "";
            foreach(byte ch in key)
                keyInfo	+= string.Format("{0:x2}", ch);
            return keyInfo;
        }
        protected void GetAssemblyFolders(RegistryKey folders, ArrayList list, bool checkDup) {
            if (folders == null) return;
            string[] names = folders.GetSubKeyNames();
            foreach (string name in names) {
                RegistryKey subKey = folders.OpenSubKey(name);
                if (subKey == null) continue;
                // subKey.Name is the full registry path, and the key's default (unnamed) value is
                // taken as the folder path.
                AssemblyFolderInfo fInfo = new AssemblyFolderInfo(subKey.Name, subKey.GetValue(""));
                if (checkDup)
                    fInfo.DupFolder = CheckDupFolder(list, fInfo);
                list.Add(fInfo);
                subKey.Close();
            }
        }
        private bool CheckDupFolder(ArrayList folders, AssemblyFolderInfo fInfo) {
            foreach (AssemblyFolderInfo f in folders)
                if (f.Path.ToUpper() == fInfo.Path.ToUpper()) return true;
            return false;
        }
        private void GetAssemblyFoldersCore(RegistryKey folders, ArrayList list, bool checkDup) {
            GetAssemblyFolders(folders, list, checkDup);
            // Closes the key it was given, so callers hand over keys they opened and must not use
            // them afterwards.
            if (folders != null) folders.Close();
        }
        protected AssemblyFolderInfo[] GetAssemblyFolders(RegistryKey fWork, string[] versions) {
            ArrayList list = new ArrayList();
            // AssemblyFolders is read first, so its entries win the duplicate check over
            // AssemblyFoldersEx entries that have the same path.
            GetAssemblyFoldersCore(fWork.OpenSubKey("AssemblyFolders"), list, true);
            RegistryKey subKey;
            foreach(string version in versions) {
                // Opened relative to the .NETFramework key; a missing subkey gives null, which
                // GetAssemblyFolders ignores.
                subKey = fWork.OpenSubKey(version + @"\AssemblyFoldersEx");
                GetAssemblyFoldersCore(subKey, list, true);
            }
            foreach (string version in versions) {
                // Install-root folders are added without a duplicate check, so they are never
                // flagged and are always scanned.
                string s = System.IO.Path.Combine(installRoot, version);
                if (System.IO.Directory.Exists(s)) {
                    AssemblyFolderInfo info = new AssemblyFolderInfo("", s);
                    list.Add(info);
                }
            }
            return list.ToArray(typeof(AssemblyFolderInfo)) as AssemblyFolderInfo[];
        }
        protected string[] GetFrameworkVersions(RegistryKey policy) {
            string[] names = policy.GetSubKeyNames();
            ArrayList list = new ArrayList();
            foreach (string name in names) {
                // Only subkeys whose names start with a lowercase "v" are read.
                if (!name.StartsWith("v")) continue;
                RegistryKey subKey = policy.OpenSubKey(name);
                if (subKey == null) continue;
                string[] vNames = subKey.GetValueNames();
                foreach (string vName in vNames) {
                    if (vName == "") continue;
                    // Takes the first non-empty value name as the build, e.g. subkey "v1.1" with
                    // value name "4322" gives "v1.1.4322".
                    string s = name + "." + vName;
                    subKey.Close();
                    list.Add(s);
                    break;
                }
            }
            // A plain string sort, so "v10.x" would come before "v2.x".
            list.Sort();
            return list.ToArray(typeof(string)) as string[];
        }
        protected virtual void WriteLog(string log) {
            // Each call reassigns the whole Text with a CRLF appended; virtual, so a derived form
            // can send output elsewhere.
            tbLog.Text += log + "\r\n";
        }
        protected virtual void WriteWarning(string log) {
            tbWarnings.Text += log + "\r\n";
        }

		private void btnSend_Click(object sender, System.EventArgs e) {
			// Copies only the log box, which already holds any warnings appended at the end of the
			// last scan.
			Clipboard.SetDataObject(tbLog.Text);
			Process p = new Process();
			// The mailto URI is handed to the shell with the Open verb, which starts the
			// registered mail handler.
			p.StartInfo.FileName = "mailto:support@vendor.example?Subject=VersionChecker: LOG&";
			p.StartInfo.Verb = "Open";
			p.StartInfo.WindowStyle = ProcessWindowStyle.Normal;
			p.Start();
		}

		private void frmInfo_Load(object sender, System.EventArgs e) {
			// Runs one scan as soon as the form loads, so the tabs are filled without a click.
			this.btCollect_Click(null, EventArgs.Empty);
		}
	}
}
