using System.Windows.Controls;

namespace DevExpress.AgCore {
	/// <summary>
	/// The suite's drop-down list (font and style lists of toolbars); it looks and acts as the
	/// platform's combo box.
	/// </summary>
	public class AgComboBox : ComboBox {
	}
}
