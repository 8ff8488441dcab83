/*
 * Property editor that shows theme values inline, using a template looked up by key in the shared
 * template dictionary.
 */
using System.Windows;
using Microsoft.Windows.Design.Metadata;
using Microsoft.Windows.Design.PropertyEditing;
using System.Windows.Controls;
using DevExpress.Wpf.NavBar;

namespace DevExpress.Wpf.NavBar.Design {
    class ThemeInlineEditor : PropertyValueEditor {
        public ThemeInlineEditor() {
            InlineEditorTemplate = GridEditorsTemplates.Instance["ThemeInlineEditorTemplate"] as DataTemplate;
        }
    }
}
