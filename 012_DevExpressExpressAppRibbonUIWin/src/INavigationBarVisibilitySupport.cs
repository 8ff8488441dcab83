using System;

namespace DevExpress.ExpressApp.RibbonUI.Win {
	// A template whose navigation bar can be shown and hidden.
	public interface INavigationBarVisibilitySupport {
		bool NavigationBarVisible { get; set; }
		event EventHandler NavigationBarVisibleChanged;
	}
}
