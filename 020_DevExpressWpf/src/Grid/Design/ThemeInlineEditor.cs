/*
 * Inline property editor whose template comes from the shared GridEditorsTemplates dictionary.
 */
using System.Windows;
using Microsoft.Windows.Design.PropertyEditing;
namespace DevExpress.Wpf.Grid.Design {
	class ThemeInlineEditor : PropertyValueEditor {
		public ThemeInlineEditor() {
			// The as cast leaves the template null if the key holds no DataTemplate.
			InlineEditorTemplate = GridEditorsTemplates.Instance["ThemeInlineEditorTemplate"] as DataTemplate;
                    }
		}
	}
