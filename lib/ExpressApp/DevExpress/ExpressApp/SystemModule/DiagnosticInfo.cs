using System;
using DevExpress.ExpressApp.Actions;
using DevExpress.Persistent.Base;

namespace DevExpress.ExpressApp.SystemModule {
	// A piece of diagnostic information: a model node (shown as XML) and the object it describes.
	public abstract class DiagnosticInfoBase {
		protected DiagnosticInfoBase() { }
		protected abstract DictionaryNode CreateDiagnosticInfoNode();
		protected abstract object GetInfoObject();
		public object InfoObject {
			get { return GetInfoObject(); }
		}
		public string GetXml() {
			return CreateDiagnosticInfoNode().ToXml();
		}
	}
	// Adds its item to the main window's "Diagnostic Info" action; choosing it makes the
	// information and raises DiagnosticInfoCreated for the platform to show it.
	public abstract class DiagnosticInfoProviderBase : WindowController {
		private readonly SingleChoiceAction diagnosticInfoAction;
		protected DiagnosticInfoProviderBase() {
			diagnosticInfoAction = new SingleChoiceAction(this, GetType().Name + "_DiagnosticInfo", PredefinedCategory.Diagnostic);
			diagnosticInfoAction.Caption = "Diagnostic Info";
			diagnosticInfoAction.Items.Add(new ChoiceActionItem(GetActionItemCaption(), null));
			diagnosticInfoAction.Execute += delegate(object sender, SingleChoiceActionExecuteEventArgs e) {
				LastDiagnosticInfo = CreateDiagnosticInfoObject();
				if(DiagnosticInfoCreated != null) {
					DiagnosticInfoCreated(this, EventArgs.Empty);
				}
			};
		}
		protected abstract string GetActionItemCaption();
		public abstract DiagnosticInfoBase CreateDiagnosticInfoObject();
		public SingleChoiceAction DiagnosticInfoAction {
			get { return diagnosticInfoAction; }
		}
		public DiagnosticInfoBase LastDiagnosticInfo { get; private set; }
		public event EventHandler DiagnosticInfoCreated;
	}
}
