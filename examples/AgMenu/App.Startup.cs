namespace DevExpress.AgMenu.Tests {
    using System.Windows;

    // What the Silverlight plug-in does for the shell: at start-up the page becomes the root visual.
    public partial class App {
        public App() {
            Startup += delegate {
                this.RootVisual = new MainPage();
                MainWindow.Show();
            };
        }
    }
}
