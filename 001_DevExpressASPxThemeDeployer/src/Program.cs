/*
 * Starts the WinForms application with visual styles and the main form.
 */
using System;
using System.Windows.Forms;

namespace DevExpress.ASPxThemeDeployer
{
	static class Program
	{
		[STAThread]
		static void Main()
		{
			Application.EnableVisualStyles();
			Application.Run(new frmMain());
		}
	}
}
