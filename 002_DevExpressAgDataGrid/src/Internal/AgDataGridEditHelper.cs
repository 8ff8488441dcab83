/*
 * Creates the editor control for the given edit settings by asking the settings object to build
 * it.
 */
using DevExpress.AgEditors.Settings;
using System.Windows;
namespace DevExpress.AgDataGrid.Internal {
    public class AgDataGridEditHelper {
        public FrameworkElement CreateEdit(BaseEditSettings editSettings) {
            return editSettings.CreateEditor();
        }
    }
}
