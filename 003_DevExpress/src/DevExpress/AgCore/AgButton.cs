using System.Windows.Controls;

namespace DevExpress.AgCore {
	/// <summary>
	/// The suite's push button; it looks and acts as the platform's button.
	/// </summary>
	public class AgButton : Button {
	}
}
