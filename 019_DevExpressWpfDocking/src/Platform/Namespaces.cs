// Namespaces the platform files name in usings; they hold no types of this version.
namespace DevExpress.Wpf.Layout.Core.Containers {
}
namespace DevExpress.Wpf.Docking.Platform.WindowsUI {
}
