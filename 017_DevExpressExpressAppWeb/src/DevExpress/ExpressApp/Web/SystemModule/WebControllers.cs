using System;
using DevExpress.ExpressApp.Actions;
using DevExpress.ExpressApp.Editors;
using DevExpress.ExpressApp.SystemModule;

namespace DevExpress.ExpressApp.Web.SystemModule {
	/// <summary>
	/// Save in a web detail view; with CloseAfterSave (a nested or popup view) the window closes
	/// once the object is saved.
	/// </summary>
	public class WebDetailViewController : DetailViewController {
		public WebDetailViewController() {
			SaveAction.Executed += SaveAction_Executed;
		}
		public bool CloseAfterSave { get; set; }
		// A browser sends its edits with the postback that saves them: Save doesn't wait for changes
		// that the server can't see before then.
		protected override void UpdateEnabled() {
		}
		void SaveAction_Executed(object sender, ActionBaseEventArgs e) {
			Window window = Frame as Window;
			if(CloseAfterSave && window != null && !window.IsMain) {
				window.Close();
			}
		}
	}
	/// <summary>
	/// New in a web view; the new object's detail view replaces the current view.
	/// </summary>
	public class WebNewObjectViewController : NewObjectViewController {
	}
	/// <summary>
	/// The list view behaviour of web pages: a list view has no edit mode of its own.
	/// </summary>
	public class ListViewController : ViewController {
		public ListViewController() {
			TargetViewType = ViewType.ListView;
		}
	}
}
namespace DevExpress.ExpressApp.Web {
	/// <summary>
	/// The find dialog of a lookup: a list of the lookup's objects; OK takes the one selected.
	/// </summary>
	public class FindLookupDialogController : DialogController {
		LookupEditorHelper helper;
		public void Initialize(LookupEditorHelper helper) {
			this.helper = helper;
		}
		public LookupEditorHelper Helper {
			get { return helper; }
		}
		protected override void OnActivated() {
			base.OnActivated();
			AcceptAction.Enabled["Has current object"] = Window.View == null || Window.View.CurrentObject != null || Window.View.SelectedObjects.Count > 0;
		}
	}

	[Obsolete("Use DevExpress.ExpressApp.Web.SystemModule.WebDeleteObjectsViewController")]
	public abstract class WebDeleteObjectsViewController : SystemModule.WebDeleteObjectsViewController {
	}
	[Obsolete("Use DevExpress.ExpressApp.Web.SystemModule.WebLinkUnlinkController")]
	public abstract class WebLinkUnlinkController : SystemModule.WebLinkUnlinkController {
	}
}
