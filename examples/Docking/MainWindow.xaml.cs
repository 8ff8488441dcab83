/*
 * Loads the window from its markup; the code adds nothing else.
 */
using System.Windows;

namespace DockingExample {
	public partial class MainWindow : Window {
		public MainWindow() {
			InitializeComponent();
		}
	}
}
