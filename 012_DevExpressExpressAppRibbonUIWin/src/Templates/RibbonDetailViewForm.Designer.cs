namespace DevExpress.ExpressApp.RibbonUI.Win.Templates {
	partial class RibbonDetailViewForm {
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
			this.viewSitePanel = new DevExpress.XtraEditors.PanelControl();
			((System.ComponentModel.ISupportInitialize)(this.viewSitePanel)).BeginInit();
			this.SuspendLayout();
			// 
			// ribbonControl
			// 
			this.ribbonControl.ApplicationButtonKeyTip = "";
			this.ribbonControl.ApplicationIcon = null;
			this.ribbonControl.Location = new System.Drawing.Point(0, 0);
			this.ribbonControl.Name = "ribbon";
			this.ribbonControl.Size = new System.Drawing.Size(442, 48);
			this.ribbonControl.StatusBar = this.ribbonStatusBar;
			// 
			// ribbonStatusBar
			// 
			this.ribbonStatusBar.Location = new System.Drawing.Point(0, 424);
			this.ribbonStatusBar.Name = "ribbonStatusBar";
			this.ribbonStatusBar.Ribbon = this.ribbonControl;
			this.ribbonStatusBar.Size = new System.Drawing.Size(442, 25);
			// 
			// viewSitePanel
			// 
			this.viewSitePanel.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
			this.viewSitePanel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.viewSitePanel.Location = new System.Drawing.Point(0, 48);
			this.viewSitePanel.Name = "clientPanel";
			this.viewSitePanel.Size = new System.Drawing.Size(442, 376);
			this.viewSitePanel.TabIndex = 2;
			// 
			// RibbonDetailViewForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(442, 449);
			this.Controls.Add(this.viewSitePanel);
			this.Controls.Add(this.ribbonStatusBar);
			this.Controls.Add(this.ribbonControl);
			this.Name = "RibbonDetailViewForm";
			this.Ribbon = this.ribbonControl;
			this.StatusBar = this.ribbonStatusBar;
			this.Text = "RibbonDetailViewForm";
			((System.ComponentModel.ISupportInitialize)(this.viewSitePanel)).EndInit();
			this.ResumeLayout(false);

		}

		#endregion
	}
}
