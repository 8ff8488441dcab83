using System;
using System.Windows.Forms;
using DevExpress.ExpressApp.Templates;

namespace DevExpress.ExpressApp.Win {
	public partial class WinApplication {
		// A template that stores settings reads them from the model's Templates node of its window
		// context, and writes them back when its form closes.
		private void SetupTemplateSettings(Window window, Form form) {
			ISupportStoreSettings settings = window.Template as ISupportStoreSettings;
			if(settings == null || Model == null) {
				return;
			}
			settings.SetSettings(Model.RootNode.GetChildNodeByPath(string.Format("Templates/Template[@ID='{0}']", window.Context.Name)));
			form.FormClosing += delegate { settings.SaveSettings(); };
		}
	}
}
