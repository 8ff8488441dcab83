namespace DevExpress.AgMenu.Tests {
    using System.Windows;

    public partial class App : Application {
        
    }
}
