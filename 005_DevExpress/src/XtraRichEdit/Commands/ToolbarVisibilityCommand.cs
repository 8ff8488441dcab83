/*
 * Toggles the visibility of one toolbar of a RichEdit and reports that visibility as the command's
 * checked state. The base class returns null for Bar, and both UpdateUIStateCore and ExecuteCore
 * read Bar.Visibility. So only the subclasses that override Bar, one per toolbar, are usable.
 */
using DevExpress.AgMenu;
using DevExpress.AgRichEdit.Extensions;
using DevExpress.Utils.Commands;
using DevExpress.XtraRichEdit;
using DevExpress.XtraRichEdit.Commands;
using DevExpress.XtraRichEdit.Localization;

namespace DevExpress.XtraRichEdit.Commands {
    public class ToolbarVisibilityCommand : RichEditMenuItemSimpleCommand {
        /// <summary>
        /// Keeps the RichEdit wrapper so subclasses can reach its menus; the base command receives
        /// only its RichControl.
        /// </summary>
        public RichEdit Rich { get; private set; }
        public ToolbarVisibilityCommand(RichEdit control)
            : base(control.RichControl) {
                Rich = control;
        }

        public override void UpdateUIStateCore(ICommandUIState state) {
            state.Checked = Bar.Visibility == System.Windows.Visibility.Visible;
        }
        
        protected override XtraRichEditStringId DescriptionStringId { get { return XtraRichEditStringId.BarVisibilityDescription; } }
        protected override XtraRichEditStringId MenuCaptionStringId { get { return XtraRichEditStringId.BarVisibilityMenuCaption; } }
        protected internal virtual AgMenuBase Bar { get { return null; } }
        protected override void ExecuteCore() {
            // Collapsed becomes Visible and any other value becomes Collapsed, so the checked
            // state flips with each run.
            if (Bar.Visibility == System.Windows.Visibility.Collapsed)
                Bar.Visibility = System.Windows.Visibility.Visible;
            else
                Bar.Visibility = System.Windows.Visibility.Collapsed;
        }
    }

    public class StandardToolbarVisibilityCommand : ToolbarVisibilityCommand {
        public StandardToolbarVisibilityCommand(RichEdit control)
            : base(control) {
        }
        /// <summary>
        /// Targets ToolBarMenu; EditorToolbarVisibilityCommand below targets ToolBar2Menu.
        /// </summary>
        protected internal override AgMenuBase Bar { get { return Rich.ToolBarMenu; } }
    }

    public class EditorToolbarVisibilityCommand : ToolbarVisibilityCommand {
        public EditorToolbarVisibilityCommand(RichEdit control)
            : base(control) {
        }
        protected internal override AgMenuBase Bar { get { return Rich.ToolBar2Menu; } }
    }
}
