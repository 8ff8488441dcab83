/*
 * Shares the XAML-defined editor templates through one static Instance, built when the class is
 * initialized.
 */
using System.Windows;
using System.Windows.Threading;
namespace DevExpress.Wpf.Grid.Design {
	public partial class GridEditorsTemplates : ResourceDictionary {
		public static readonly GridEditorsTemplates Instance = new GridEditorsTemplates();
		GridEditorsTemplates() {
			this.InitializeComponent();
		}
	}
}
