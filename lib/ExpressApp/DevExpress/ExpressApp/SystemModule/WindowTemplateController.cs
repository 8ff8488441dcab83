using System;
using System.Collections.Generic;
using DevExpress.ExpressApp.Templates;

namespace DevExpress.ExpressApp.SystemModule {
	// Gives the window's template the caption and status of the current view: the main window's
	// caption adds the application's title; a list view's status counts its records.
	public class WindowTemplateController : WindowController {
		private View view;
		private void UpdateTemplate() {
			IWindowTemplate template = Frame.Template as IWindowTemplate;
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
		private void SetView(View newView) {
			if(view is ListView) {
				((ListView)view).CollectionSource.CollectionChanged -= View_CaptionChanged;
			}
			if(view != null) {
				view.CaptionChanged -= View_CaptionChanged;
			}
			view = newView;
			if(view != null) {
				view.CaptionChanged += View_CaptionChanged;
			}
			// The count follows the list's objects (reloaded after a save or a delete).
			if(view is ListView) {
				((ListView)view).CollectionSource.CollectionChanged += View_CaptionChanged;
			}
			UpdateTemplate();
		}
		private void View_CaptionChanged(object sender, EventArgs e) {
			UpdateTemplate();
		}
		private void Frame_ViewChanged(object sender, EventArgs e) {
			SetView(Frame.View);
		}
		private void Frame_TemplateChanged(object sender, EventArgs e) {
			UpdateTemplate();
		}
		protected override void OnActivated() {
			base.OnActivated();
			Frame.ViewChanged += Frame_ViewChanged;
			Frame.TemplateChanged += Frame_TemplateChanged;
			SetView(Frame.View);
		}
		protected override void OnDeactivating() {
			Frame.ViewChanged -= Frame_ViewChanged;
			Frame.TemplateChanged -= Frame_TemplateChanged;
			SetView(null);
			base.OnDeactivating();
		}
	}
}
