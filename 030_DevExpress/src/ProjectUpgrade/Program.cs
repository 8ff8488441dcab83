/*
 * Opens the main form, set up from the command-line arguments, with visual styles on.
 */
using System;
using System.Windows.Forms;

namespace DevExpress.ProjectUpgrade {
	static class Program {
		[STAThread]
		static void Main(string[] args) {
			Application.EnableVisualStyles();
			Application.Run(new frmMain(ConversionParameters.FromCommandLineArgs(args)));
		}
	}
}
