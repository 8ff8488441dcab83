/*
 * A WPF navigation bar control holding an observable collection of groups and two dependency
 * properties, View and ThemeName, that stay null until assigned; CreateDefaultView builds a new
 * ExplorerBarView on each call without setting View.
 */
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using DevExpress.Wpf.Core;

namespace DevExpress.Wpf.NavBar {
	[DXToolboxBrowsable]
	public class NavBarControl : Control {
		public static readonly DependencyProperty ViewProperty = DependencyProperty.Register("View", typeof(NavBarViewBase), typeof(NavBarControl), new PropertyMetadata(null));
		public static readonly DependencyProperty ThemeNameProperty = DependencyProperty.Register("ThemeName", typeof(string), typeof(NavBarControl), new PropertyMetadata(null));
		public static NavBarViewBase CreateDefaultView() {
			return new ExplorerBarView();
		}
		readonly ObservableCollection<NavBarGroup> groups = new ObservableCollection<NavBarGroup>();
		public ObservableCollection<NavBarGroup> Groups { get { return groups; } }
		public NavBarViewBase View {
			get { return (NavBarViewBase)GetValue(ViewProperty); }
			set { SetValue(ViewProperty, value); }
		}
		public string ThemeName {
			get { return (string)GetValue(ThemeNameProperty); }
			set { SetValue(ThemeNameProperty, value); }
		}
	}
	/// <summary>
	/// As a headered items control, each group carries a header and its own items; NavBarItem below
	/// is a content control holding a single piece of content.
	/// </summary>
	public class NavBarGroup : HeaderedItemsControl {
	}
	public class NavBarItem : ContentControl {
	}
}
