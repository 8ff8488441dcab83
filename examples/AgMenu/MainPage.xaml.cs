/*
 * Builds the page from its markup and shows the header of each clicked menu item in the status
 * text.
 */
namespace DevExpress.AgMenu.Tests {
    using System.Windows.Controls;

    public partial class MainPage : UserControl {
        public MainPage() {
            InitializeComponent();
        }
        void OnItemClick(object sender, AgMenuEventEventArgs e) {
            status.Text = "Clicked: " + e.Item.Header;
        }
    }
}
