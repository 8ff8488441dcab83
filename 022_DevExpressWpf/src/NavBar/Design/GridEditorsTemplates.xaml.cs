/*
 * Loads a XAML resource dictionary of editor templates and exposes one shared instance for lookups
 * by key.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;

namespace DevExpress.Wpf.NavBar.Design
{
    public partial class GridEditorsTemplates : ResourceDictionary
    {
        public static readonly GridEditorsTemplates Instance = new GridEditorsTemplates();
        public GridEditorsTemplates()
        {
            InitializeComponent();
        }
    }
}
