// Stand-in for the Silverlight rich-text editor: base of the commands that change the document,
// which a read-only editor refuses.
using DevExpress.Utils.Commands;
using DevExpress.XtraRichEdit.Internal;

namespace DevExpress.XtraRichEdit.Commands.Internal {
	public abstract class DeleteCommandBase : RichEditMenuItemSimpleCommand {
		protected DeleteCommandBase(RichEditControl control)
			: base(control) {
		}
		public override void UpdateUIStateCore(ICommandUIState state) {
			state.Enabled = !Control.IsReadOnly;
		}
		protected abstract void ModifyModel();
		protected override void ExecuteCore() {
			ModifyModel();
			Control.Redraw(RefreshAction.Layout);
		}
	}
}
