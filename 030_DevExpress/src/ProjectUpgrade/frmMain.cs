/*
 * A Windows form that collects a project folder and conversion options, runs a converter over that
 * folder, and logs progress to a read-only notes box. The constructor restores a
 * most-recently-used path list from a property store and fills the controls from the
 * ConversionParameters it is given; closing the form writes the list back. A one-tick timer
 * started on Load lets the form appear before an automatic start posts a click to the process
 * handler. The converter signals completion through an event, and every status and control update
 * is routed through Invoke onto the form's thread.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace DevExpress.ProjectUpgrade
{
	public class frmMain : System.Windows.Forms.Form
	{
		/// <summary>
		/// start asks for one automatic run after the form is shown, close asks for the form to
		/// close after that run, and suppressMessages hides the error dialog.
		/// </summary>
		bool start, close, suppressMessages;
        string forcedPublicKeyToken;
        private PropertyStoreDesign store;
		private string storePath = @"Software\Northwind Tools\ProjectConverter\";

		private Cursor currentCursor;

		private Converter converter;

        /// <summary>
        /// Fixed number of Item slots read and written; paths beyond the thirtieth combo entry are
        /// not saved.
        /// </summary>
        const int MRUListCount = 30;
       
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.ComboBox tePath;
        private System.Windows.Forms.CheckBox ceRecursion;
        private System.Windows.Forms.TextBox teNotes;
        private System.Windows.Forms.Button bProcess;
        private System.Windows.Forms.Button bOpen;
        private System.Windows.Forms.MainMenu mainMenu1;
        private System.Windows.Forms.CheckBox ceBackup;
        private System.Windows.Forms.MenuItem miFile;
        private System.Windows.Forms.MenuItem miExit;
        private System.Windows.Forms.MenuItem miHelpSubMenu;
        private System.Windows.Forms.MenuItem miAbout;
        private System.Windows.Forms.MenuItem miHelp;
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Timer timer1;
        private System.Windows.Forms.ComboBox cbHintPath;
        private System.Windows.Forms.Label label2;

        public frmMain(ConversionParameters args)
        {
            InitializeComponent();

            store = new PropertyStoreDesign(storePath);
            store.Restore();

            RestoreMRU();

            ceRecursion.Checked = args.Recursion;
            ceBackup.Checked = args.Backup;            
            tePath.Text = AddMRUItem(args.Path);
            // Index 0 is "Remove" and index 1 is "Update", so any behavior other than Remove
            // selects Update.
            cbHintPath.SelectedIndex = (args.HintPathBehavior == HintPathBehavior.Remove) ? 0 : 1;
            forcedPublicKeyToken = args.ForcedPublicKeyToken;

            // Start-and-close also implies start.
            start = args.StartAutomatically || args.StartAndCloseAutomatically;
            close = args.StartAndCloseAutomatically;
            suppressMessages = args.SuppressMessages;

            Text = string.Format("Project Converter ({0})", AssemblyInfo.Version);
        }

        private void RestoreMRU()
        {
            // Reads from the last slot down to Item0 because AddMRUItem inserts at the top, which
            // keeps the saved order. For example, Item0="C:\a" and Item1="C:\b" insert b first and
            // then a, giving the list a, b.
            for (int i = MRUListCount - 1; i >= 0; i--)
            {
                string text = store.RestoreProperty(string.Format("Item{0}", i), string.Empty).ToString();
                if (text != string.Empty)
                    AddMRUItem(text);
            }
        }

        private void StoreMRU()
        {
            for (int i = 0; i < MRUListCount; i++)
            {
                // GetValue returns an empty string past the end of the list, so empty slots are
                // skipped rather than stored.
                string text = GetValue(i).ToString();
                if (text != string.Empty)
                    store.AddProperty(string.Format("Item{0}", i), text);
            }            
            store.Store();
        }

        private object GetValue(int index)
        {
            return tePath.Items.Count > index ? tePath.Items[index] : string.Empty;
        }


        private void bOpen_Click(object sender, System.EventArgs e)
        {
            FolderBrowserDialog f = new FolderBrowserDialog();

            f.ShowNewFolderButton = false;
            f.Description = "Select the project path:";
            f.SelectedPath = tePath.Text;

            if ((f.ShowDialog(this) == DialogResult.OK))
                tePath.Text = AddMRUItem(f.SelectedPath);
        }

        /// <summary>
        /// Removes every entry equal to name, then puts name first. It walks backwards so RemoveAt
        /// never shifts an index still to be checked. An empty name leaves the list unchanged and
        /// is still returned.
        /// </summary>
        private string AddMRUItem(string name)
        {
            if (name != string.Empty)
            {
                for (int i = tePath.Items.Count - 1; i >= 0; i--)
                    if (tePath.Items[i].Equals(name))
                        tePath.Items.RemoveAt(i);
                tePath.Items.Insert(0, name);
            }
            return name;
        }

        private void bProcess_Click(object sender, System.EventArgs e)
        {
            // Clearing start means a pending timer tick will not trigger a second run after a
            // manual click.
            start = false;
            teNotes.Text = "";

            if (tePath.Text.Equals(string.Empty))
            {
                SetNote("Please specify the project path.");
                return;
            }

            if (!Directory.Exists(tePath.Text))
            {
                SetNote("The specified path doesn't exist.");
                return;
            }

            // The button stays disabled until the completion handler re-enables it, so runs cannot
            // overlap.
            bProcess.Enabled = false;
            SetNote("Conversion started.");            

            currentCursor = Cursor.Current;
            Cursor.Current = Cursors.WaitCursor;

            converter = CreateConverter();
            // Subscribing before Process ensures a completion raised during Process is not missed.
            converter.OnConversionCompleted += new Converter.ConverterEventHandler(converter_OnConversionCompleted);
            converter.Process(CollectConversionParams(), teNotes);
        }

        void converter_OnConversionCompleted(object sender, ConversionEventArgs e)
        {
            Cursor.Current = currentCursor;
            SetNote("Conversion complete.");            
            // Detaching works with a fresh delegate instance because delegates compare equal by
            // target and method.
            converter.OnConversionCompleted -= new Converter.ConverterEventHandler(converter_OnConversionCompleted);

            UpdateDelegate d = new UpdateDelegate(delegate
            {
                bProcess.Enabled = true;
                if (e.WereErrors)
                {
                    // Any error cancels the automatic close, so the log stays open for reading.
                    close = false;
                    if (!suppressMessages)
                        MessageBox.Show(this,
                            "There were errors during the conversion process. " +
                            "Please check the conversion log for more information.",
                            "Attention", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }

                if (close)
                    Close();
            });
            // Invoke blocks until the delegate has run on the form's thread.
            this.Invoke(d);
        }

        /// <summary>
        /// Subclasses can override this to supply a different Converter.
        /// </summary>
        protected virtual Converter CreateConverter()
        {
            return new XAFConverter();
        }

        ConversionParameters CollectConversionParams()
        {
            return new ConversionParameters
            {
                Path = tePath.Text,
                Recursion = ceRecursion.Checked,
                Backup = ceBackup.Checked,
                HintPathBehavior = (cbHintPath.SelectedIndex == 0) ? HintPathBehavior.Remove : HintPathBehavior.Update,
                ForcedPublicKeyToken = forcedPublicKeyToken
            };
        }

        void SetNote(string text)
        {
            UpdateDelegate d = new UpdateDelegate(delegate
            {
                teNotes.Text += text += "\r\n";
                // A start position past the end clamps to the end of the text, so ScrollToCaret
                // brings the newest line into view.
                teNotes.SelectionStart = int.MaxValue;
                teNotes.ScrollToCaret();
            });
            // Lets SetNote be called from any thread, including from within the converter's
            // completion handler.
            this.Invoke(d);
        }

        private void miAbout_Click(object sender, System.EventArgs e)
        {
            new frmAbout(this);
        }

        private void miExit_Click(object sender, System.EventArgs e)
        {
            Close();
        }

        private void miHelp_Click(object sender, System.EventArgs e)
        {
            try
            {
                string helpFilePath = Path.Combine(System.Windows.Forms.Application.StartupPath, @"ProjectConverter.chm");
                // A missing help file is raised as an exception so the same catch shows it in the
                // error box.
                if (!File.Exists(helpFilePath)) throw new Exception("Help file not found.");
                System.Windows.Forms.Help.ShowHelp(this, helpFilePath);
            }
            catch (Exception e1)
            {
                MessageBox.Show(this, e1.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void frmMain_Load(object sender, System.EventArgs e)
        {
            // The timer only ticks once the message loop is running, which is after Load has
            // finished.
            timer1.Enabled = true;
        }




        private void timer1_Tick(object sender, System.EventArgs e)
        {
            // Disabled on its first tick, so the timer fires only once.
            timer1.Enabled = false;
            if (start)
            {
                start = false;
                // BeginInvoke queues the click to run after this Tick handler returns, instead of
                // calling the handler directly.
                this.BeginInvoke(new EventHandler(bProcess_Click), new object[] { this, EventArgs.Empty });
            }
        }

        private void frmMain_FormClosing(object sender, System.Windows.Forms.FormClosingEventArgs e)
        {
            // Runs on every close, including the automatic close after a successful run.
            StoreMRU();
        }

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Disposing the components container releases the menu and the timer that were created
			// inside it.
			if( disposing )
			{
				if( components != null )
					components.Dispose();
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmMain));
            this.label1 = new System.Windows.Forms.Label();
            this.panel1 = new System.Windows.Forms.Panel();
            this.cbHintPath = new System.Windows.Forms.ComboBox();
            this.label2 = new System.Windows.Forms.Label();
            this.ceBackup = new System.Windows.Forms.CheckBox();
            this.bOpen = new System.Windows.Forms.Button();
            this.bProcess = new System.Windows.Forms.Button();
            this.ceRecursion = new System.Windows.Forms.CheckBox();
            this.tePath = new System.Windows.Forms.ComboBox();
            this.teNotes = new System.Windows.Forms.TextBox();
            this.mainMenu1 = new System.Windows.Forms.MainMenu(this.components);
            this.miFile = new System.Windows.Forms.MenuItem();
            this.miExit = new System.Windows.Forms.MenuItem();
            this.miHelpSubMenu = new System.Windows.Forms.MenuItem();
            this.miAbout = new System.Windows.Forms.MenuItem();
            this.miHelp = new System.Windows.Forms.MenuItem();
            this.timer1 = new System.Windows.Forms.Timer(this.components);
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(0, 4);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(108, 16);
            this.label1.TabIndex = 0;
            this.label1.Text = "Project Path:";
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.cbHintPath);
            this.panel1.Controls.Add(this.label2);
            this.panel1.Controls.Add(this.ceBackup);
            this.panel1.Controls.Add(this.bOpen);
            this.panel1.Controls.Add(this.bProcess);
            this.panel1.Controls.Add(this.ceRecursion);
            this.panel1.Controls.Add(this.tePath);
            this.panel1.Controls.Add(this.label1);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel1.Location = new System.Drawing.Point(8, 8);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(509, 84);
            this.panel1.TabIndex = 0;
            // 
            // cbHintPath
            // 
            this.cbHintPath.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbHintPath.Items.AddRange(new object[] {
            "Remove",
            "Update"});
            this.cbHintPath.Location = new System.Drawing.Point(374, 26);
            this.cbHintPath.Name = "cbHintPath";
            this.cbHintPath.Size = new System.Drawing.Size(91, 21);
            this.cbHintPath.TabIndex = 6;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(267, 30);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(95, 13);
            this.label2.TabIndex = 5;
            this.label2.Text = "HintPath behavior:";
            // 
            // ceBackup
            // 
            this.ceBackup.Checked = true;
            this.ceBackup.CheckState = System.Windows.Forms.CheckState.Checked;
            this.ceBackup.Location = new System.Drawing.Point(141, 28);
            this.ceBackup.Name = "ceBackup";
            this.ceBackup.Size = new System.Drawing.Size(123, 20);
            this.ceBackup.TabIndex = 3;
            this.ceBackup.Text = "Create backup files";
            // 
            // bOpen
            // 
            this.bOpen.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.bOpen.Location = new System.Drawing.Point(473, 0);
            this.bOpen.Name = "bOpen";
            this.bOpen.Size = new System.Drawing.Size(36, 20);
            this.bOpen.TabIndex = 1;
            this.bOpen.Text = "...";
            this.bOpen.Click += new System.EventHandler(this.bOpen_Click);
            // 
            // bProcess
            // 
            this.bProcess.Location = new System.Drawing.Point(0, 52);
            this.bProcess.Name = "bProcess";
            this.bProcess.Size = new System.Drawing.Size(144, 24);
            this.bProcess.TabIndex = 4;
            this.bProcess.Text = "Upgrade";
            this.bProcess.Click += new System.EventHandler(this.bProcess_Click);
            // 
            // ceRecursion
            // 
            this.ceRecursion.Location = new System.Drawing.Point(0, 28);
            this.ceRecursion.Name = "ceRecursion";
            this.ceRecursion.Size = new System.Drawing.Size(150, 20);
            this.ceRecursion.TabIndex = 2;
            this.ceRecursion.Text = "Process subdirectories";
            // 
            // tePath
            // 
            this.tePath.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right));
            this.tePath.Location = new System.Drawing.Point(80, 0);
            this.tePath.MaxDropDownItems = 10;
            this.tePath.Name = "tePath";
            this.tePath.Size = new System.Drawing.Size(385, 21);
            this.tePath.TabIndex = 0;
            // 
            // teNotes
            // 
            this.teNotes.Dock = System.Windows.Forms.DockStyle.Fill;
            this.teNotes.Location = new System.Drawing.Point(8, 92);
            this.teNotes.Multiline = true;
            this.teNotes.Name = "teNotes";
            this.teNotes.ReadOnly = true;
            this.teNotes.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.teNotes.Size = new System.Drawing.Size(509, 258);
            this.teNotes.TabIndex = 1;
            // 
            // mainMenu1
            // 
            this.mainMenu1.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.miFile,
            this.miHelpSubMenu});
            // 
            // miFile
            // 
            this.miFile.Index = 0;
            this.miFile.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.miExit});
            this.miFile.Text = "&File";
            // 
            // miExit
            // 
            this.miExit.Index = 0;
            this.miExit.Text = "E&xit";
            this.miExit.Click += new System.EventHandler(this.miExit_Click);
            // 
            // miHelpSubMenu
            // 
            this.miHelpSubMenu.Index = 1;
            this.miHelpSubMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.miAbout,
            this.miHelp});
            this.miHelpSubMenu.Text = "&Help";
            // 
            // miAbout
            // 
            this.miAbout.Index = 0;
            this.miAbout.Text = "&About";
            this.miAbout.Click += new System.EventHandler(this.miAbout_Click);
            // 
            // miHelp
            // 
            this.miHelp.Index = 1;
            this.miHelp.Shortcut = System.Windows.Forms.Shortcut.F1;
            this.miHelp.Text = "Help";
            this.miHelp.Click += new System.EventHandler(this.miHelp_Click);
            // 
            // timer1
            // 
            this.timer1.Interval = 1;
            this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
            // 
            // frmMain
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(525, 358);
            this.Controls.Add(this.teNotes);
            this.Controls.Add(this.panel1);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Menu = this.mainMenu1;
            this.Name = "frmMain";
            this.Padding = new System.Windows.Forms.Padding(8);
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Project Converter";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.frmMain_FormClosing);
            this.Load += new System.EventHandler(this.frmMain_Load);
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

		}
		#endregion

        /// <summary>
        /// Parameterless delegate used to wrap UI updates passed to Invoke.
        /// </summary>
        private delegate void UpdateDelegate();
	}
}
