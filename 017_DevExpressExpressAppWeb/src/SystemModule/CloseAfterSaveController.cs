/*
 * Makes a view opened from the current view close after saving when the opening view is nested.
 * CloseAfterSaveController watches the application's ViewShowing event. When this frame opens a
 * view in a Window, and that view's object type is the current type or derives from it, a new
 * CloseAfterSaveInitializer waits for the view's ViewShown. It then sets
 * WebDetailViewController.CloseAfterSave to whether the source view is not root.
 */
using System;
using DevExpress.ExpressApp.Actions;
using DevExpress.ExpressApp.SystemModule;
using DevExpress.ExpressApp.Web.Editors.ASPx;
using DevExpress.ExpressApp.Web.Security;
using System.Web;

namespace DevExpress.ExpressApp.Web.SystemModule {
	public class CloseAfterSaveInitializer {
		private bool isNested;
		Frame frame;
		XafApplication application;
		void Manager_ViewShown(object sender, ViewShownEventArgs e) {
			if(application != null && e.TargetFrame == frame) {
				if(e.TargetFrame.GetController<WebDetailViewController>() != null) {
					e.TargetFrame.GetController<WebDetailViewController>().CloseAfterSave = isNested;
				}
				// Unsubscribing and clearing application make the initializer act only once: later
				// ViewShown events are ignored, and the application drops its reference to it.
				application.ViewShown -= new EventHandler<ViewShownEventArgs>(Manager_ViewShown);
				application = null;
			}
		}
		public void Attach(XafApplication application, Frame frame, bool isNested) {
			this.isNested = isNested;
			this.frame = frame;
			this.application = application;
			this.application.ViewShown += new EventHandler<ViewShownEventArgs>(Manager_ViewShown);
		}
	}
	public class CloseAfterSaveController : ViewController {
		void Manager_ViewShowing(object sender, ViewShowingEventArgs e) {
			if(e.TargetFrame is Window && e.SourceFrame == Frame && Frame.View != null && Frame.View.ObjectTypeInfo.IsAssignableFrom(e.View.ObjectTypeInfo)) {
				new CloseAfterSaveInitializer().Attach(Application, e.TargetFrame, !Frame.View.IsRoot);
			}
		}
		protected override void OnFrameAssigned() {
			base.OnFrameAssigned();
			if(Frame != null && Frame.Application != null) {
				Frame.Application.ViewShowing += new EventHandler<ViewShowingEventArgs>(Manager_ViewShowing);
			}
		}
		/// <summary>
		/// Unsubscribes so the application stops calling this controller once it is disposed.
		/// </summary>
		protected override void Dispose(bool disposing) {
			if(Frame != null && Frame.Application != null) {
				Frame.Application.ViewShowing -= new EventHandler<ViewShowingEventArgs>(Manager_ViewShowing);
			}
			base.Dispose(disposing);
		}
	}
}
