/*
 * A WPF grid control with its own column collection and two dependency properties, View and
 * ThemeName, both null until assigned; CreateDefaultGridView returns a new GridColumnView on each
 * call and does not set View.
 */
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using DevExpress.Wpf.Core;

namespace DevExpress.Wpf.Grid {
	[DXToolboxBrowsable]
	public class GridControl : Control {
		public static readonly DependencyProperty ViewProperty = DependencyProperty.Register("View", typeof(GridColumnView), typeof(GridControl), new PropertyMetadata(null));
		public static readonly DependencyProperty ThemeNameProperty = DependencyProperty.Register("ThemeName", typeof(string), typeof(GridControl), new PropertyMetadata(null));
		public static GridColumnView CreateDefaultGridView() {
			return new GridColumnView();
		}
		/// <summary>
		/// Created with each control and exposed without a setter, so callers change this one
		/// observable collection rather than replace it.
		/// </summary>
		readonly ObservableCollection<GridColumn> columns = new ObservableCollection<GridColumn>();
		public ObservableCollection<GridColumn> Columns { get { return columns; } }
		public GridColumnView View {
			get { return (GridColumnView)GetValue(ViewProperty); }
			set { SetValue(ViewProperty, value); }
		}
		public string ThemeName {
			get { return (string)GetValue(ThemeNameProperty); }
			set { SetValue(ThemeNameProperty, value); }
		}
	}
}
