/*
 * Observable collection of FrameworkElement objects that notifies listeners when its contents
 * change.
 */
namespace DevExpress.AgMenu.Utils {
	using System.Collections.ObjectModel;
	using System.Windows;

	public class FrameworkElements : ObservableCollection<FrameworkElement> {
	}
}
