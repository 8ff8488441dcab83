/*
 * Declares a chart element collection whose items are WPF 3D Light objects.
 */
namespace DevExpress.Wpf.Charts {
    using System.Windows;
    using System.Windows.Media.Media3D;

    public class DiagramLightingCollection : ChartElementCollection<Light> {
    }
}
