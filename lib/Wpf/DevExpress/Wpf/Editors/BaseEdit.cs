/*
 * An abstract WPF Control that adds no members of its own.
 */
using System.Windows.Controls;

namespace DevExpress.Wpf.Editors {
	public abstract class BaseEdit : Control {
	}
}
