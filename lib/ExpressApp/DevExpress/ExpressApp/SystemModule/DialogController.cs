/*
 * Runs OK and Cancel for popup and lookup windows. Accept first raises Accepting, where a handler
 * can set Cancel to keep the window open; otherwise the popup action executes with this window and
 * then the window closes. Cancel raises Cancelling, which cannot stop it, tells the popup action,
 * and closes. Setting PopupAction may replace both captions.
 */
using System;
using System.ComponentModel;
using DevExpress.ExpressApp.Actions;
using DevExpress.Persistent.Base;

namespace DevExpress.ExpressApp.SystemModule {
	// The OK and Cancel of a popup window: OK runs the popup action's Execute, then closes the
	// window; Cancel closes it.
	public class DialogController : WindowController {
		private readonly SimpleAction acceptAction;
		private readonly SimpleAction cancelAction;
		private PopupWindowShowAction popupAction;
		public DialogController() {
			TargetWindowType = WindowType.Child;
			acceptAction = new SimpleAction(this, "DialogOK", PredefinedCategory.PopupActions);
			acceptAction.Caption = "OK";
			acceptAction.Execute += delegate { Accept(); };
			cancelAction = new SimpleAction(this, "DialogCancel", PredefinedCategory.PopupActions);
			cancelAction.Caption = "Cancel";
			cancelAction.Execute += delegate { Cancel(); };
		}
		public event CancelEventHandler Accepting;
		public event EventHandler Cancelling;
		public PopupWindowShowAction PopupAction {
			get { return popupAction; }
			set {
				popupAction = value;
				// Only non-empty captions replace the current ones; a later popup action without
				// captions keeps whatever the previous one set.
				if(value != null && !string.IsNullOrEmpty(value.AcceptButtonCaption)) {
					acceptAction.Caption = value.AcceptButtonCaption;
				}
				if(value != null && !string.IsNullOrEmpty(value.CancelButtonCaption)) {
					cancelAction.Caption = value.CancelButtonCaption;
				}
			}
		}
		protected override void OnActivated() {
			base.OnActivated();
			// Other child windows get no OK and Cancel from this controller.
			Active["PopupWindow"] = Window.Context == TemplateContext.PopupWindow || Window.Context == TemplateContext.LookupWindow;
		}
		public void Accept() {
			CancelEventArgs args = new CancelEventArgs();
			if(Accepting != null) {
				Accepting(this, args);
			}
			// A cancelled accept runs no popup action and leaves the window open.
			if(args.Cancel) {
				return;
			}
			if(popupAction != null) {
				// The popup window is passed so the action can read its view, such as the selected
				// objects.
				popupAction.DoExecute(Window);
			}
			Window.Close();
		}
		public void Cancel() {
			if(Cancelling != null) {
				Cancelling(this, EventArgs.Empty);
			}
			if(popupAction != null) {
				popupAction.DoCancel();
			}
			Window.Close();
		}
		public SimpleAction AcceptAction {
			get { return acceptAction; }
		}
		public SimpleAction CancelAction {
			get { return cancelAction; }
		}
	}
}
