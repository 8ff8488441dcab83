/*
 * Holds grid columns; the string indexer returns the first column whose FieldName equals the name,
 * else null.
 */
namespace DevExpress.AgDataGrid {
	public class AgDataGridColumnCollection : AgDataGridObservableCollection<AgDataGridColumn> {
		public AgDataGridColumnCollection() {
		}
		public AgDataGridColumn this[string name] {
			get {
				foreach(AgDataGridColumn column in this)
					if(column.FieldName == name)
						return column;
				return null;
			}
		}
	}
}
