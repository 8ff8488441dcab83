/*
 * When a GridControl is created in the designer, gives it two default columns and a default grid
 * view, set through its model item.
 */
using Microsoft.Windows.Design.Model;
namespace DevExpress.Wpf.Grid.Design {	
	class GridControlInitializer : DefaultInitializer {
		public override void InitializeDefaults(ModelItem item) {
			item.Properties["Columns"].Collection.Add(new GridColumn { FieldName = "Column1" });
			item.Properties["Columns"].Collection.Add(new GridColumn { FieldName = "Column2" });
			item.Properties[GridControl.ViewProperty.Name].SetValue(GridControl.CreateDefaultGridView());
		}
	}
}
