// Stand-in for the Silverlight rich-text editor's command bases: a command on a RichEditControl
// whose caption and description come from the editor's string table.
using DevExpress.Utils.Commands;
using DevExpress.XtraRichEdit.Localization;

namespace DevExpress.XtraRichEdit.Commands {
	public abstract class RichEditMenuItemSimpleCommand : Command {
		readonly RichEditControl control;
		protected RichEditMenuItemSimpleCommand(RichEditControl control) {
			this.control = control;
		}
		public RichEditControl Control { get { return control; } }
		protected abstract XtraRichEditStringId MenuCaptionStringId { get; }
		protected abstract XtraRichEditStringId DescriptionStringId { get; }
		public override string MenuCaption { get { return XtraRichEditLocalizer.GetString(MenuCaptionStringId); } }
		public override string Description { get { return XtraRichEditLocalizer.GetString(DescriptionStringId); } }
		public override void ForceExecute(ICommandUIState state) {
			ExecuteCore();
		}
		protected abstract void ExecuteCore();
	}
}
