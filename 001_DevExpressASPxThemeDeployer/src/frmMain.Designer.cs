using System.ComponentModel;
using System.Windows.Forms;

namespace DevExpress.ASPxThemeDeployer
{
    partial class frmMain {
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
        private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmMain));
            this.lblPath = new System.Windows.Forms.Label();
            this.panel1 = new System.Windows.Forms.Panel();
            this.cbGlobalThemes = new System.Windows.Forms.CheckBox();
            this.cblThemes = new System.Windows.Forms.CheckedListBox();
            this.lblThemes = new System.Windows.Forms.Label();
            this.lblProducts = new System.Windows.Forms.Label();
            this.cblProducts = new System.Windows.Forms.CheckedListBox();
            this.cbOverwrite = new System.Windows.Forms.CheckBox();
            this.btnBrowse = new System.Windows.Forms.Button();
            this.btnExecute = new System.Windows.Forms.Button();
            this.tePath = new System.Windows.Forms.ComboBox();
            this.teNotes = new System.Windows.Forms.TextBox();
            this.mainMenu1 = new System.Windows.Forms.MainMenu(this.components);
            this.miFile = new System.Windows.Forms.MenuItem();
            this.miExit = new System.Windows.Forms.MenuItem();
            this.miHelpSubMenu = new System.Windows.Forms.MenuItem();
            this.miAbout = new System.Windows.Forms.MenuItem();
            this.miHelp = new System.Windows.Forms.MenuItem();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // lblPath
            // 
            this.lblPath.AutoSize = true;
            this.lblPath.Location = new System.Drawing.Point(-3, 3);
            this.lblPath.Name = "lblPath";
            this.lblPath.Size = new System.Drawing.Size(52, 13);
            this.lblPath.TabIndex = 0;
            this.lblPath.Text = "Site path:";
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.cbOverwrite);
            this.panel1.Controls.Add(this.cbGlobalThemes);
            this.panel1.Controls.Add(this.cblThemes);
            this.panel1.Controls.Add(this.lblThemes);
            this.panel1.Controls.Add(this.lblProducts);
            this.panel1.Controls.Add(this.cblProducts);
            this.panel1.Controls.Add(this.btnBrowse);
            this.panel1.Controls.Add(this.btnExecute);
            this.panel1.Controls.Add(this.tePath);
            this.panel1.Controls.Add(this.lblPath);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel1.Location = new System.Drawing.Point(8, 8);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(608, 261);
            this.panel1.TabIndex = 0;
            // 
            // cbGlobalThemes
            // 
            this.cbGlobalThemes.AutoSize = true;
            this.cbGlobalThemes.Location = new System.Drawing.Point(59, 27);
            this.cbGlobalThemes.Name = "cbGlobalThemes";
            this.cbGlobalThemes.Size = new System.Drawing.Size(113, 17);
            this.cbGlobalThemes.TabIndex = 8;
            this.cbGlobalThemes.Text = "Use global themes";
            this.cbGlobalThemes.UseVisualStyleBackColor = true;
            this.cbGlobalThemes.CheckedChanged += new System.EventHandler(this.cbGlobalThemes_CheckedChanged);
            // 
            // cblThemes
            // 
            this.cblThemes.CheckOnClick = true;
            this.cblThemes.FormattingEnabled = true;
            this.cblThemes.Location = new System.Drawing.Point(368, 50);
            this.cblThemes.Name = "cblThemes";
            this.cblThemes.Size = new System.Drawing.Size(240, 169);
            this.cblThemes.TabIndex = 3;
            this.cblThemes.ItemCheck += new System.Windows.Forms.ItemCheckEventHandler(this.cblList_ItemCheck);
            // 
            // lblThemes
            // 
            this.lblThemes.AutoSize = true;
            this.lblThemes.Location = new System.Drawing.Point(314, 50);
            this.lblThemes.Name = "lblThemes";
            this.lblThemes.Size = new System.Drawing.Size(48, 13);
            this.lblThemes.TabIndex = 7;
            this.lblThemes.Text = "Themes:";
            // 
            // lblProducts
            // 
            this.lblProducts.AutoSize = true;
            this.lblProducts.Location = new System.Drawing.Point(-3, 50);
            this.lblProducts.Name = "lblProducts";
            this.lblProducts.Size = new System.Drawing.Size(52, 13);
            this.lblProducts.TabIndex = 6;
            this.lblProducts.Text = "Products:";
            // 
            // cblProducts
            // 
            this.cblProducts.CheckOnClick = true;
            this.cblProducts.FormattingEnabled = true;
            this.cblProducts.Location = new System.Drawing.Point(59, 50);
            this.cblProducts.Name = "cblProducts";
            this.cblProducts.Size = new System.Drawing.Size(240, 169);
            this.cblProducts.TabIndex = 2;
            this.cblProducts.ItemCheck += new System.Windows.Forms.ItemCheckEventHandler(this.cblList_ItemCheck);
            // 
            // cbOverwrite
            // 
            this.cbOverwrite.Checked = true;
            this.cbOverwrite.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cbOverwrite.Location = new System.Drawing.Point(153, 230);
            this.cbOverwrite.Name = "cbOverwrite";
            this.cbOverwrite.Size = new System.Drawing.Size(123, 26);
            this.cbOverwrite.TabIndex = 4;
            this.cbOverwrite.Text = "Overwrite files";
            // 
            // btnBrowse
            // 
            this.btnBrowse.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnBrowse.Location = new System.Drawing.Point(572, 0);
            this.btnBrowse.Name = "btnBrowse";
            this.btnBrowse.Size = new System.Drawing.Size(36, 20);
            this.btnBrowse.TabIndex = 1;
            this.btnBrowse.Text = "...";
            this.btnBrowse.Click += new System.EventHandler(this.btnBrowse_Click);
            // 
            // btnExecute
            // 
            this.btnExecute.Location = new System.Drawing.Point(3, 229);
            this.btnExecute.Name = "btnExecute";
            this.btnExecute.Size = new System.Drawing.Size(144, 26);
            this.btnExecute.TabIndex = 5;
            this.btnExecute.Text = "Copy Files";
            this.btnExecute.Click += new System.EventHandler(this.btnExecute_Click);
            // 
            // tePath
            // 
            this.tePath.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.tePath.Location = new System.Drawing.Point(59, 0);
            this.tePath.MaxDropDownItems = 10;
            this.tePath.Name = "tePath";
            this.tePath.Size = new System.Drawing.Size(505, 21);
            this.tePath.TabIndex = 0;
            // 
            // teNotes
            // 
            this.teNotes.Dock = System.Windows.Forms.DockStyle.Fill;
            this.teNotes.Location = new System.Drawing.Point(8, 269);
            this.teNotes.Multiline = true;
            this.teNotes.Name = "teNotes";
            this.teNotes.ReadOnly = true;
            this.teNotes.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.teNotes.Size = new System.Drawing.Size(608, 146);
            this.teNotes.TabIndex = 6;
            this.teNotes.WordWrap = false;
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
            // frmMain
            // 
            this.AcceptButton = this.btnExecute;
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(624, 423);
            this.Controls.Add(this.teNotes);
            this.Controls.Add(this.panel1);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Menu = this.mainMenu1;
            this.MinimumSize = new System.Drawing.Size(640, 480);
            this.Name = "frmMain";
            this.Padding = new System.Windows.Forms.Padding(8);
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Theme Deployer";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.frmMain_FormClosing);
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
	}
}
