using System;

namespace DevExpress.Data {
	public enum ColumnSortOrder { None, Ascending, Descending }
	public enum SummaryItemType { Sum, Min, Max, Count, Average, Custom, None }
	public enum UnboundColumnType { Bound, Integer, Decimal, DateTime, String, Boolean, Object }
	/// <summary>
	/// A column a data consumer can show or filter by: its name (a property path) and type.
	/// </summary>
	public class DataColumnInfo {
		public DataColumnInfo(string name, Type type) {
			Name = name;
			Type = type;
		}
		public string Name { get; private set; }
		public Type Type { get; private set; }
		public string Caption { get; set; }
	}
}
namespace DevExpress.XtraGrid {
	public enum ColumnGroupInterval { Default, Value, Date, DateMonth, DateYear, DateRange, Alphabetical, DisplayText }
}
