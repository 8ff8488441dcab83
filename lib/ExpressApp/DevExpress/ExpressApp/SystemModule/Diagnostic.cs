/*
 * Builds the main window's "Diagnostic Info" menu from providers. DiagnosticInfoController owns
 * the single-choice action, and each DiagnosticInfoProviderBase on the same window adds one item
 * while active, with itself as the item's Data, and removes it on deactivation. Choosing an item
 * calls back the provider, which builds a DiagnosticInfoBase object and shows its detail view in a
 * new object space. The info object reports itself as XML through the node it creates.
 */
using System;
using DevExpress.ExpressApp.Actions;
using DevExpress.Persistent.Base;

namespace DevExpress.ExpressApp.SystemModule {
	// A class whose views show no tool bar.
	[AttributeUsage(AttributeTargets.Class, Inherited = true)]
	public class SuppressToolBarAttribute : Attribute { }
	// Information about the running application, given as a model-like node.
	[SuppressToolBar]
	public abstract class DiagnosticInfoBase {
		protected DiagnosticInfoBase() { }
		protected abstract DictionaryNode CreateDiagnosticInfoNode();
		protected abstract object GetInfoObject();
		public object InfoObject {
			// GetInfoObject is called on every read; nothing is cached.
			get { return GetInfoObject(); }
		}
		public string DiagnosticInfo {
			// A new node is built on each read and rendered to XML.
			get { return CreateDiagnosticInfoNode().ToXml(); }
		}
	}
	// The main window's "Diagnostic Info" choices; each provider adds one.
	public class DiagnosticInfoController : WindowController {
		private readonly SingleChoiceAction diagnosticInfoAction;
		public DiagnosticInfoController() {
			TargetWindowType = WindowType.Main;
			diagnosticInfoAction = new SingleChoiceAction(this, "DiagnosticInfo", PredefinedCategory.Diagnostic);
			diagnosticInfoAction.Caption = "Diagnostic Info";
			// While no provider has added an item, the action is deactivated.
			diagnosticInfoAction.EmptyItemsBehavior = EmptyItemsBehavior.Deactivate;
			diagnosticInfoAction.Execute += delegate(object sender, SingleChoiceActionExecuteEventArgs e) {
				((DiagnosticInfoProviderBase)e.SelectedChoiceActionItem.Data).ShowDiagnosticInfo();
			};
		}
		public SingleChoiceAction DiagnosticInfoAction {
			get { return diagnosticInfoAction; }
		}
	}
	// Adds its item to the window's "Diagnostic Info" action; the item shows the info object's
	// detail view.
	public abstract class DiagnosticInfoProviderBase : WindowController {
		private ChoiceActionItem item;
		protected DiagnosticInfoProviderBase() {
			TargetWindowType = WindowType.Main;
		}
		protected abstract string GetActionItemCaption();
		public abstract DiagnosticInfoBase CreateDiagnosticInfoObject();
		protected override void OnActivated() {
			base.OnActivated();
			// Null when the window has no DiagnosticInfoController; the provider then adds
			// nothing.
			DiagnosticInfoController controller = Window.GetController<DiagnosticInfoController>();
			if(controller != null) {
				// The ID is the provider's type name, and Data is the provider itself, which the
				// controller's Execute handler casts back to call ShowDiagnosticInfo.
				item = new ChoiceActionItem(GetType().Name, GetActionItemCaption(), this);
				controller.DiagnosticInfoAction.Items.Add(item);
			}
		}
		protected override void OnDeactivating() {
			DiagnosticInfoController controller = Window.GetController<DiagnosticInfoController>();
			// The item check covers an activation that found no controller and so added nothing.
			if(controller != null && item != null) {
				controller.DiagnosticInfoAction.Items.Remove(item);
			}
			base.OnDeactivating();
		}
		public void ShowDiagnosticInfo() {
			ObjectSpace objectSpace = Application.CreateObjectSpace();
			DetailView view = Application.CreateDetailView(objectSpace, CreateDiagnosticInfoObject(), true);
			Application.ShowView(new ShowViewParameters(view), Window);
		}
	}
}
