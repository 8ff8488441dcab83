/*
 * An abstract navigation view control and three concrete views that add nothing to it.
 */
using System.Windows.Controls;

namespace DevExpress.Wpf.NavBar {
	public abstract class NavBarViewBase : Control {
	}
	public class ExplorerBarView : NavBarViewBase {
	}
	public class NavigationPaneView : NavBarViewBase {
	}
	public class SideBarView : NavBarViewBase {
	}
}
