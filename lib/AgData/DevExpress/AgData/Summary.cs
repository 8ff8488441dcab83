using System;
using System.Collections.ObjectModel;

namespace DevExpress.AgData {
	public enum SummaryItemType { Sum, Min, Max, Count, Average, Custom, None }
	/// <summary>
	/// A summary of one column (or of the rows, for Count without a column). SummaryValue holds
	/// the total computed on the last refresh; group rows keep their own values.
	/// </summary>
	public class SummaryItem {
		public SummaryItem(DataColumn column, SummaryItemType summaryType) {
			Column = column;
			SummaryType = summaryType;
		}
		public DataColumn Column { get; private set; }
		public SummaryItemType SummaryType { get; private set; }
		public object Key { get { return this; } }
		public object SummaryValue { get; set; }
	}
	public class SummaryItemCollection : Collection<SummaryItem> {
	}
	/// <summary>
	/// Orders the group rows of one group level by the value of a group summary instead of the
	/// group value.
	/// </summary>
	public class SummarySortInfo {
		public SummarySortInfo(SummaryItem summaryItem, int groupLevel, ColumnSortOrder sortOrder) {
			SummaryItem = summaryItem;
			GroupLevel = groupLevel;
			SortOrder = sortOrder;
		}
		public SummaryItem SummaryItem { get; private set; }
		public int GroupLevel { get; private set; }
		public ColumnSortOrder SortOrder { get; private set; }
	}
	public class SummarySortInfoCollection : Collection<SummarySortInfo> {
	}
}
