namespace DevExpress.AgMenu.UI {
	using System.Windows;
	using System.Windows.Data;

	/// <summary>
	/// Item template for a data item that has children: the binding gives the children, which
	/// are shown with ItemTemplate; HeaderTemplate shows the item itself.
	/// </summary>
	public class AgMenuSubItemDataTemplate : DataTemplate {
		public Binding ItemsSource { get; set; }
		public DataTemplate ItemTemplate { get; set; }
		public DataTemplate HeaderTemplate { get; set; }
	}
}
