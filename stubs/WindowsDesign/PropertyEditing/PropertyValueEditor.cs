// Stand-in for Microsoft.Windows.Design.PropertyEditing.PropertyValueEditor of the WPF designer: an
// editor shown inline in the property grid through its template.
using System.Windows;

namespace Microsoft.Windows.Design.PropertyEditing {
	public class PropertyValueEditor {
		public DataTemplate InlineEditorTemplate { get; set; }
	}
}
