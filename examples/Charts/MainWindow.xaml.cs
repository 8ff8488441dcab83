/*
 * Shows a window whose content comes entirely from its markup.
 */
using System.Windows;

namespace ChartsExample {
	public partial class MainWindow : Window {
		public MainWindow() {
			InitializeComponent();
		}
	}
}
