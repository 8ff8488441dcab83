namespace DevExpress.ExpressApp.RibbonUI.Win.Templates {
	partial class RibbonMainForm {
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing) {
			if(disposing && (components != null)) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent() {
			this.ribbonControl = new DevExpress.XtraBars.Ribbon.RibbonControl();
			this.ribbonStatusBar = new DevExpress.XtraBars.Ribbon.RibbonStatusBar();
			this.splitContainer = new System.Windows.Forms.SplitContainer();
			this.navBarControl = new DevExpress.XtraNavBar.NavBarControl();
			this.viewSitePanel = new DevExpress.XtraEditors.PanelControl();
			((System.ComponentModel.ISupportInitialize)(this.viewSitePanel)).BeginInit();
			this.splitContainer.Panel1.SuspendLayout();
			this.splitContainer.Panel2.SuspendLayout();
			this.splitContainer.SuspendLayout();
			this.SuspendLayout();
			// 
			// ribbonControl
			// 
			this.ribbonControl.ApplicationButtonKeyTip = "";
			this.ribbonControl.ApplicationIcon = null;
			this.ribbonControl.Location = new System.Drawing.Point(0, 0);
			this.ribbonControl.Name = "ribbon";
			this.ribbonControl.Size = new System.Drawing.Size(792, 124);
			this.ribbonControl.StatusBar = this.ribbonStatusBar;
			// 
			// ribbonStatusBar
			// 
			this.ribbonStatusBar.Location = new System.Drawing.Point(0, 541);
			this.ribbonStatusBar.Name = "ribbonStatusBar";
			this.ribbonStatusBar.Ribbon = this.ribbonControl;
			this.ribbonStatusBar.Size = new System.Drawing.Size(792, 25);
			// 
			// splitContainer
			// 
			this.splitContainer.Dock = System.Windows.Forms.DockStyle.Fill;
			this.splitContainer.Location = new System.Drawing.Point(0, 124);
			this.splitContainer.Name = "splitContainer";
			this.splitContainer.Panel1.Controls.Add(this.navBarControl);
			this.splitContainer.Panel2.Controls.Add(this.viewSitePanel);
			this.splitContainer.Size = new System.Drawing.Size(792, 417);
			this.splitContainer.SplitterDistance = 170;
			// 
			// navBarControl
			// 
			this.navBarControl.Dock = System.Windows.Forms.DockStyle.Fill;
			this.navBarControl.Name = "navBarControl";
			// 
			// viewSitePanel
			// 
			this.viewSitePanel.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
			this.viewSitePanel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.viewSitePanel.Name = "viewSitePanel";
			// 
			// RibbonMainForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(792, 566);
			this.Controls.Add(this.splitContainer);
			this.Controls.Add(this.ribbonStatusBar);
			this.Controls.Add(this.ribbonControl);
			this.Name = "RibbonMainForm";
			this.Ribbon = this.ribbonControl;
			this.StatusBar = this.ribbonStatusBar;
			this.Text = "RibbonMainForm";
			((System.ComponentModel.ISupportInitialize)(this.viewSitePanel)).EndInit();
			this.splitContainer.Panel1.ResumeLayout(false);
			this.splitContainer.Panel2.ResumeLayout(false);
			this.splitContainer.ResumeLayout(false);
			this.ResumeLayout(false);

		}

		#endregion
	}
}
