/*
 * Sort orders and the list of column sort settings, whose leading entries also define the grouping
 * levels.
 */
using System;
using System.Collections.ObjectModel;

namespace DevExpress.AgData {
	public enum ColumnSortOrder { None, Ascending, Descending }
}
namespace DevExpress.AgData.Helpers {
	public class DataColumnSortInfo {
		public DataColumnSortInfo(DataColumn column, ColumnSortOrder sortOrder) {
			Column = column;
			SortOrder = sortOrder;
		}
		public DataColumn Column { get; private set; }
		public ColumnSortOrder SortOrder { get; private set; }
	}
	/// <summary>
	/// The sorted columns; the first GroupCount of them group the rows, in that order.
	/// </summary>
	public class DataColumnSortInfoCollection : Collection<DataColumnSortInfo> {
		public int GroupCount { get; private set; }
		public void ClearAddRange(int groupCount, DataColumnSortInfo[] sortInfos) {
			Clear();
			foreach(DataColumnSortInfo info in sortInfos)
				Add(info);
			// Clamped to Count: a group count of 3 with 2 sort infos gives GroupCount 2.
			GroupCount = Math.Min(groupCount, Count);
		}
		/// <summary>
		/// Clear and ClearAddRange both pass through here, so an emptied list never keeps a stale
		/// GroupCount.
		/// </summary>
		protected override void ClearItems() {
			base.ClearItems();
			GroupCount = 0;
		}
	}
}
