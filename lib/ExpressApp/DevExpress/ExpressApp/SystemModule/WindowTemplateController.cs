using System;
using System.Collections.Generic;
using DevExpress.ExpressApp.Templates;

namespace DevExpress.ExpressApp.SystemModule {
	// Gives the window's template the caption and status of the current view: the main window's
	// caption adds the application's title; a list view's status counts its records.
	public class WindowTemplateController : WindowController {
		private void UpdateTemplate() {
			IWindowTemplate template = Frame.Template as IWindowTemplate;
			View view = Frame.View;
			if(template == null || view == null) {
				return;
			}
			template.SetCaption(Frame.IsMain && Application != null ? view.Caption + " - " + Application.Title : view.Caption);
			List<string> status = new List<string>();
			ListView listView = view as ListView;
			if(listView != null) {
				status.Add("Records: " + listView.CollectionSource.Collection.Count);
			}
			template.SetStatus(status);
		}
		private void Frame_Changed(object sender, EventArgs e) {
			UpdateTemplate();
		}
		protected override void OnActivated() {
			base.OnActivated();
			Frame.ViewChanged += Frame_Changed;
			Frame.TemplateChanged += Frame_Changed;
			UpdateTemplate();
		}
		protected override void OnDeactivating() {
			Frame.ViewChanged -= Frame_Changed;
			Frame.TemplateChanged -= Frame_Changed;
			base.OnDeactivating();
		}
	}
}
