using System;
using System.Drawing;
using System.Windows.Forms;

namespace DevExpress
{
	/// <summary>
	/// About box of a tool: shows the owner's title and the suite's version, modal to the owner.
	/// </summary>
	public class frmAbout : System.Windows.Forms.Form
	{
		public frmAbout(Form owner)
		{
			Label lblInfo = new Label();
			lblInfo.Dock = DockStyle.Fill;
			lblInfo.TextAlign = ContentAlignment.MiddleCenter;
			lblInfo.Text = owner.Text + "\r\n\r\nv2009 vol 1";
			Button btnOK = new Button();
			btnOK.Text = "OK";
			btnOK.Dock = DockStyle.Bottom;
			btnOK.DialogResult = DialogResult.OK;
			Controls.Add(lblInfo);
			Controls.Add(btnOK);
			AcceptButton = btnOK;
			CancelButton = btnOK;
			Text = "About";
			ClientSize = new Size(300, 120);
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = false;
			MinimizeBox = false;
			ShowInTaskbar = false;
			StartPosition = FormStartPosition.CenterParent;
			ShowDialog(owner);
			Dispose();
		}
	}
}
