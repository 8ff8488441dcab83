/*
 * Declares a parameterless factory delegate that produces BaseEditSettings for an editor.
 */
using System.Windows;
using System.Windows.Controls;
using DevExpress.AgEditors.Settings;

namespace DevExpress.AgEditors.Helpers {
    public delegate BaseEditSettings CreateEditorSettingsMethod();
}
