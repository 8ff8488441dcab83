/*
 * Forces each property editor of a detail view that supports a view edit mode into edit mode once
 * the controller activates.
 */
using DevExpress.ExpressApp;
using DevExpress.Persistent.Validation;
using DevExpress.ExpressApp.Editors;

namespace DevExpress.ExpressApp.Validation.AllContextsView {
	internal class EditModeController : ViewController {
		protected override void OnActivated() {
			base.OnActivated();
			// The cast relies on the constructor restricting this controller to detail views.
			DetailView detailView = (DetailView)View;
			foreach (PropertyEditor editor in detailView.GetItems<PropertyEditor>()) {
				ISupportViewEditMode supportViewEditMode = editor as ISupportViewEditMode;
				if(supportViewEditMode != null) {
					supportViewEditMode.ViewEditMode = ViewEditMode.Edit;
				}
			}			
		}
		public EditModeController()
			: base() {
			TargetViewType = ViewType.DetailView;
		}
	}
}
