/*
 * Keeps a handle-based view of an IList for a grid: it filters the rows with RowFilter and sorts
 * them by SortInfo. It then groups them by the leading GroupCount sort columns into a GroupRowInfo
 * tree and computes total and group summaries. Every structural change funnels into DoRefresh,
 * which runs BuildRows, and BuildRows in turn calls SetRows, CalcTotalSummary and
 * BuildVisibleRows. Expansion is remembered by group path, and focus and selection are carried
 * across refreshes through list-row indexes. An optional visual client is told about refreshes and
 * layout, and it may refuse focus changes, edits and deletions.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using DevExpress.AgData.Filter;
using DevExpress.AgData.Helpers;
using DevExpress.Data.Filtering;
using DevExpress.Data.Filtering.Helpers;

namespace DevExpress.AgData {
	/// <summary>
	/// Turns a list into the rows a grid shows. Data rows have the handles 0 .. n-1 in the order
	/// they are shown after filtering, sorting and grouping; group rows have the handles -1, -2, ...
	/// The visible rows are the group rows whose parents are expanded and the data rows of
	/// expanded groups (all data rows without grouping).
	/// </summary>
	public class DataController {
		/// <summary>
		/// Equals int.MinValue + 1, far below any group handle -1, -2, ..., so IsGroupRowHandle can
		/// exclude it by value.
		/// </summary>
		public const int InvalidRow = -2147483647;
		object dataSource;
		IList listSource;
		readonly DataColumnCollection columns = new DataColumnCollection();
		readonly DataColumnSortInfoCollection sortInfo = new DataColumnSortInfoCollection();
		readonly SummaryItemCollection totalSummary = new SummaryItemCollection();
		readonly SummaryItemCollection groupSummary = new SummaryItemCollection();
		readonly SummarySortInfoCollection summarySortInfos = new SummarySortInfoCollection();
		readonly GroupRowInfoCollection groupInfo = new GroupRowInfoCollection();
		/// <summary>
		/// Holds group paths, not GroupRowInfo objects, so a rebuilt group with the same path keeps
		/// its expanded state across refreshes.
		/// </summary>
		readonly HashSet<string> expandedGroups = new HashSet<string>();
		readonly SelectionController selectionController;
		CriteriaOperator filterCriteria;
		/// <summary>
		/// Maps controller row to list index; controllerRowByListRow is its inverse, and SetRows
		/// keeps the two in step.
		/// </summary>
		List<int> rows = new List<int>();
		Dictionary<int, int> controllerRowByListRow = new Dictionary<int, int>();
		/// <summary>
		/// Maps visible index to handle (negative for groups); visibleIndexes is the inverse and is
		/// rebuilt alongside it.
		/// </summary>
		List<int> visibleRows = new List<int>();
		Dictionary<int, int> visibleIndexes = new Dictionary<int, int>();
		int focusedControllerRow = InvalidRow;
		/// <summary>
		/// Nesting depth of BeginUpdate calls; DoRefresh does nothing while it is above zero.
		/// </summary>
		int lockUpdate;
		int editingRow = InvalidRow;
		/// <summary>
		/// Original values of the edited row per column; null whenever no edit is open.
		/// </summary>
		Dictionary<DataColumn, object> savedValues;
		public DataController() {
			selectionController = new SelectionController(this);
		}
		public IDataControllerVisualClient VisualClient { get; set; }
		public SelectionController SelectionController { get { return selectionController; } }
		public DataColumnCollection Columns { get { return columns; } }
		public DataColumnSortInfoCollection SortInfo { get { return sortInfo; } }
		public SummaryItemCollection TotalSummary { get { return totalSummary; } }
		public SummaryItemCollection GroupSummary { get { return groupSummary; } }
		public SummarySortInfoCollection SummarySortInfos { get { return summarySortInfos; } }
		public GroupRowInfoCollection GroupInfo { get { return groupInfo; } }
		public IList ListSource { get { return listSource; } }
		/// <summary>
		/// An IList, or an IListSource that gives one. Setting it makes the columns from the rows'
		/// properties and drops the sorting.
		/// </summary>
		public object DataSource {
			get { return dataSource; }
			set {
				// Assigning the same object again returns early and keeps the sorting and
				// summaries.
				if(dataSource == value) return;
				if(VisualClient != null) VisualClient.OnDataSourceChanging();
				dataSource = value;
				IListSource source = value as IListSource;
				// A value that is neither IListSource nor IList leaves listSource null, which
				// gives no columns and no rows.
				listSource = source != null ? source.GetList() : value as IList;
				PopulateColumns();
				sortInfo.Clear();
				totalSummary.Clear();
				groupSummary.Clear();
				summarySortInfos.Clear();
				expandedGroups.Clear();
				// Every selected handle is mapped to InvalidRow, because old handles mean nothing
				// for the new list.
				selectionController.OnRowsMoved(h => InvalidRow);
				// An open edit is dropped here without a RowEdited call.
				editingRow = InvalidRow;
				DoRefresh();
			}
		}
		public CriteriaOperator FilterCriteria {
			get { return filterCriteria; }
			set {
				// The comparison is by reference, so a new but equal criteria object still
				// triggers a refresh.
				if(ReferenceEquals(filterCriteria, value)) return;
				filterCriteria = value;
				DoRefresh();
			}
		}
		#region Columns
		/// <summary>
		/// Properties come from ITypedList first, then from the element type of an array or
		/// IList&lt;T&gt;, then from the first item. An empty untyped list therefore gets no
		/// columns; a List&lt;object&gt; whose first item is a Customer gets Customer's browsable
		/// properties.
		/// </summary>
		void PopulateColumns() {
			columns.Clear();
			if(listSource == null) return;
			PropertyDescriptorCollection properties = null;
			ITypedList typedList = listSource as ITypedList;
			if(typedList != null)
				properties = typedList.GetItemProperties(null);
			else {
				Type rowType = GetRowType(listSource);
				if(rowType != null && rowType != typeof(object))
					properties = TypeDescriptor.GetProperties(rowType);
				else if(listSource.Count > 0 && listSource[0] != null)
					properties = TypeDescriptor.GetProperties(listSource[0]);
			}
			if(properties == null) return;
			foreach(PropertyDescriptor property in properties)
				if(property.IsBrowsable)
					columns.Add(new DataColumn(property));
		}
		static Type GetRowType(IList list) {
			if(list.GetType().IsArray)
				return list.GetType().GetElementType();
			// The first IList<> interface found decides the row type.
			foreach(Type type in list.GetType().GetInterfaces())
				if(type.IsGenericType && type.GetGenericTypeDefinition() == typeof(IList<>))
					return type.GetGenericArguments()[0];
			return null;
		}
		#endregion
		#region Update and refresh
		public bool IsUpdateLocked { get { return lockUpdate > 0; } }
		public void BeginUpdate() {
			lockUpdate++;
		}
		public void EndUpdate() {
			// Only the outermost EndUpdate refreshes: after two BeginUpdate calls, the first
			// EndUpdate leaves the count at 1 and does nothing.
			if(--lockUpdate == 0)
				DoRefresh();
		}
		public void CancelUpdate() {
			// Unlocks without refreshing.
			lockUpdate--;
		}
		/// <summary>
		/// Filters, sorts and groups the rows again and computes the summaries. The client first
		/// gets the chance to hand over its sorting and summaries. Focus and selection stay on
		/// the same list rows.
		/// </summary>
		public void DoRefresh() {
			// A call skipped here is made up by the EndUpdate that brings the lock count back to
			// zero.
			if(IsUpdateLocked) return;
			// OnBeforeRefresh runs under a lock, so any DoRefresh or EndUpdate the client triggers
			// there returns early. CancelUpdate then unlocks without a second refresh.
			BeginUpdate();
			try {
				if(VisualClient != null) VisualClient.OnBeforeRefresh();
			} finally {
				CancelUpdate();
			}
			// Focus is remembered as a list index before the rows are rebuilt, so it follows the
			// same object. A focused group row yields -1 and is handled below.
			int focusedListRow = GetListSourceRowIndex(focusedControllerRow);
			List<int> oldRows = rows;
			BuildRows();
			// Each old data-row handle goes through its list row to its new handle; a row the
			// filter now hides maps to InvalidRow.
			selectionController.OnRowsMoved(h => h < oldRows.Count ? GetControllerRow(oldRows[h]) : InvalidRow);
			// A group handle is kept only if a group with that handle still exists; failing that,
			// focus goes to the first visible row.
			int newFocused = focusedListRow >= 0 ? GetControllerRow(focusedListRow) : (IsValidControllerRowHandle(focusedControllerRow) ? focusedControllerRow : InvalidRow);
			if(newFocused == InvalidRow && VisibleRowCount > 0)
				newFocused = GetControllerRowHandle(0);
			// A refresh passes ask as false, so the client cannot refuse this focus move.
			SetFocusedRow(newFocused, false);
			if(VisualClient != null) VisualClient.UpdateLayout();
		}
		void BuildRows() {
			List<int> result = new List<int>();
			if(listSource != null) {
				RowFilter filter = new RowFilter(filterCriteria);
				// Row indexes are collected in list order before sorting.
				for(int i = 0; i < listSource.Count; i++)
					if(filter.Fit(listSource[i])) result.Add(i);
			}
			// Group columns are the leading sort columns, so this sort also puts equal group
			// values next to each other for BuildGroups.
			if(sortInfo.Count > 0)
				result.Sort(CompareListRows);
			groupInfo.Clear();
			if(sortInfo.GroupCount > 0) {
				// Group summaries are computed before SortGroupsBySummary, which reads them.
				List<GroupRowInfo> roots = BuildGroups(null, 0, result);
				foreach(GroupRowInfo group in Flatten(roots, null))
					CalcGroupSummary(group);
				SortGroupsBySummary(roots, 0);
				result = new List<int>();
				foreach(GroupRowInfo group in Flatten(roots, null)) {
					// Handles follow the pre-order of the tree. With roots A (children A1, A2) and
					// B, the handles are A -1, A1 -2, A2 -3 and B -4.
					group.Handle = -(groupInfo.Count + 1);
					groupInfo.Add(group);
					if(group.ChildGroups.Count == 0) {
						// Only leaf groups add data rows, in display order; a leaf's first row
						// handle is the count of rows added before it.
						group.ChildControllerRow = result.Count;
						result.AddRange(group.ListRows);
					}
				}
				// A parent group's first data row is taken from its first child group; its
				// ChildControllerRowCount was already set in BuildGroups.
				foreach(GroupRowInfo group in groupInfo)
					if(group.ChildGroups.Count > 0)
						group.ChildControllerRow = group.ChildGroups[0].ChildControllerRow;
			}
			SetRows(result);
			CalcTotalSummary();
			BuildVisibleRows();
		}
		/// <summary>
		/// SetRows rebuilds the reverse map in full each time.
		/// </summary>
		void SetRows(List<int> newRows) {
			rows = newRows;
			controllerRowByListRow = new Dictionary<int, int>();
			for(int i = 0; i < rows.Count; i++)
				controllerRowByListRow[rows[i]] = i;
		}
		int CompareListRows(int a, int b) {
			foreach(DataColumnSortInfo info in sortInfo) {
				int res = CompareValues(info.Column.GetValue(listSource[a]), info.Column.GetValue(listSource[b]));
				if(res != 0)
					return info.SortOrder == ColumnSortOrder.Descending ? -res : res;
			}
			// Ties fall back to the list index, so rows with equal keys keep source order even
			// though List.Sort is unstable.
			return a.CompareTo(b);
		}
		/// <summary>
		/// Nulls come first; values of one type by their own order, others by their text.
		/// </summary>
		public static int CompareValues(object a, object b) {
			// DBNull counts as null.
			bool aNull = a == null || a is DBNull, bNull = b == null || b is DBNull;
			if(aNull || bNull)
				return aNull == bNull ? 0 : (aNull ? -1 : 1);
			try {
				return ExpressionEvaluator.CompareValues(a, b);
			} catch(Exception e) {
				// Only these three exception types fall back to text; any other is rethrown. In
				// the fallback, 10 and "9" compare as the texts "10" and "9", which puts 10 first.
				if(!(e is InvalidCastException || e is FormatException || e is ArgumentException)) throw;
				return string.Compare(Convert.ToString(a, CultureInfo.CurrentCulture), Convert.ToString(b, CultureInfo.CurrentCulture), StringComparison.CurrentCulture);
			}
		}
		/// <summary>
		/// Groups consecutive rows with equal values at this level, which relies on the rows
		/// already being sorted by this column. The values A, A, B give group A with 2 rows and
		/// group B with 1.
		/// </summary>
		List<GroupRowInfo> BuildGroups(GroupRowInfo parent, int level, List<int> listRows) {
			List<GroupRowInfo> groups = new List<GroupRowInfo>();
			DataColumn column = sortInfo[level].Column;
			GroupRowInfo current = null;
			foreach(int listRow in listRows) {
				object value = column.GetValue(listSource[listRow]);
				if(current == null || CompareValues(current.GroupValue, value) != 0) {
					current = new GroupRowInfo(parent, level, value);
					current.ListRows = new List<int>();
					// A group starts collapsed unless its path was expanded before.
					current.Expanded = expandedGroups.Contains(current.Path);
					groups.Add(current);
				}
				current.ListRows.Add(listRow);
			}
			foreach(GroupRowInfo group in groups) {
				// The count includes every data row under the group at any depth.
				group.ChildControllerRowCount = group.ListRows.Count;
				if(level + 1 < sortInfo.GroupCount)
					group.ChildGroups.AddRange(BuildGroups(group, level + 1, group.ListRows));
			}
			return groups;
		}
		static IEnumerable<GroupRowInfo> Flatten(List<GroupRowInfo> groups, GroupRowInfo dummy) {
			foreach(GroupRowInfo group in groups) {
				yield return group;
				foreach(GroupRowInfo child in Flatten(group.ChildGroups, null))
					yield return child;
			}
		}
		/// <summary>
		/// Only the first summary sort matching this level applies (see the break), and ties keep
		/// the earlier order. Child levels are visited whether or not this level was re-sorted.
		/// </summary>
		void SortGroupsBySummary(List<GroupRowInfo> groups, int level) {
			foreach(SummarySortInfo info in summarySortInfos) {
				if(info.GroupLevel != level || info.SummaryItem == null) continue;
				List<GroupRowInfo> ordered = new List<GroupRowInfo>(groups);
				ordered.Sort((a, b) => {
					object va, vb;
					a.Summary.TryGetValue(info.SummaryItem, out va);
					b.Summary.TryGetValue(info.SummaryItem, out vb);
					int res = CompareValues(va, vb);
					if(info.SortOrder == ColumnSortOrder.Descending) res = -res;
					return res != 0 ? res : groups.IndexOf(a).CompareTo(groups.IndexOf(b));
				});
				groups.Clear();
				groups.AddRange(ordered);
				break;
			}
			foreach(GroupRowInfo group in groups)
				SortGroupsBySummary(group.ChildGroups, level + 1);
		}
		void BuildVisibleRows() {
			visibleRows = new List<int>();
			// Without grouping, every data row is visible in handle order.
			if(groupInfo.Count == 0) {
				for(int i = 0; i < rows.Count; i++)
					visibleRows.Add(i);
			} else {
				foreach(GroupRowInfo group in groupInfo) {
					if(!group.IsVisible) continue;
					visibleRows.Add(group.Handle);
					// Data rows are listed only under an expanded leaf group; a parent's rows
					// appear through its child groups.
					if(group.Expanded && group.ChildGroups.Count == 0)
						for(int i = 0; i < group.ChildControllerRowCount; i++)
							visibleRows.Add(group.ChildControllerRow + i);
				}
			}
			visibleIndexes = new Dictionary<int, int>();
			for(int i = 0; i < visibleRows.Count; i++)
				visibleIndexes[visibleRows[i]] = i;
		}
		#endregion
		#region Summaries
		/// <summary>
		/// Recomputes summaries over the current rows without rebuilding or re-sorting groups.
		/// </summary>
		public void RefreshSummaryValues() {
			foreach(GroupRowInfo group in groupInfo)
				CalcGroupSummary(group);
			CalcTotalSummary();
		}
		void CalcTotalSummary() {
			List<int> listRows = new List<int>();
			// Builds a list of the list indexes of the rows the filter lets through.
			foreach(int row in rows) listRows.Add(row);
			foreach(SummaryItem item in totalSummary)
				item.SummaryValue = CalcSummary(null, item, listRows);
		}
		void CalcGroupSummary(GroupRowInfo group) {
			group.Summary.Clear();
			List<int> listRows = group.ListRows;
			// When ListRows is missing, the group's list rows are read from its range of
			// controller rows.
			if(listRows == null) {
				listRows = new List<int>();
				for(int i = 0; i < group.ChildControllerRowCount; i++)
					listRows.Add(rows[group.ChildControllerRow + i]);
			}
			foreach(SummaryItem item in groupSummary) {
				// If the client reports no custom summary for this group, the item gets no entry,
				// and a later TryGetValue yields null.
				if(item.SummaryType == SummaryItemType.Custom && VisualClient != null && !VisualClient.IsCustomSummaryExists(group, item))
					continue;
				group.Summary[item] = CalcSummary(group, item, listRows);
			}
		}
		/// <summary>
		/// Count counts the rows; Sum and Average add the values as decimals (nulls skipped);
		/// Min and Max compare them; Custom asks the visual client.
		/// </summary>
		object CalcSummary(GroupRowInfo group, SummaryItem item, List<int> listRows) {
			switch(item.SummaryType) {
				case SummaryItemType.Count:
					// Count includes rows whose value is null.
					return listRows.Count;
				case SummaryItemType.Custom:
					if(VisualClient == null) return null;
					List<object> rowObjects = new List<object>();
					foreach(int row in listRows) rowObjects.Add(listSource[row]);
					return VisualClient.CalcCustomSummary(null, new CustomSummaryEventArgs(group, item, rowObjects));
				case SummaryItemType.None:
					return null;
			}
			// The remaining types need a column; an item without one yields null.
			if(item.Column == null) return null;
			object result = null;
			decimal sum = 0;
			int count = 0;
			foreach(int row in listRows) {
				object value = item.Column.GetValue(listSource[row]);
				if(value == null || value is DBNull) continue;
				switch(item.SummaryType) {
					case SummaryItemType.Min:
						if(result == null || CompareValues(value, result) < 0) result = value;
						break;
					case SummaryItemType.Max:
						if(result == null || CompareValues(value, result) > 0) result = value;
						break;
					default:
						// The values 2, null and 4 give sum 6 and count 2, so Average is 3; with
						// no non-null values, Sum returns 0.
						sum += Convert.ToDecimal(value, CultureInfo.InvariantCulture);
						count++;
						break;
				}
			}
			if(item.SummaryType == SummaryItemType.Sum) return sum;
			if(item.SummaryType == SummaryItemType.Average) return count == 0 ? null : (object)(sum / count);
			return result;
		}
		#endregion
		#region Rows
		public int VisibleRowCount { get { return visibleRows.Count; } }
		public int ListSourceRowCount { get { return listSource == null ? 0 : listSource.Count; } }
		public int GetControllerRowHandle(int visibleIndex) {
			// Any index outside the visible range gives InvalidRow.
			return visibleIndex >= 0 && visibleIndex < visibleRows.Count ? visibleRows[visibleIndex] : InvalidRow;
		}
		/// <summary>
		/// The position among the visible rows, or -1 for a row hidden in a collapsed group or an invalid handle.
		/// </summary>
		public int GetVisibleIndex(int controllerRow) {
			int result;
			return visibleIndexes.TryGetValue(controllerRow, out result) ? result : -1;
		}
		public int GetListSourceRowIndex(int controllerRow) {
			// Group handles and InvalidRow give -1.
			return controllerRow >= 0 && controllerRow < rows.Count ? rows[controllerRow] : -1;
		}
		/// <summary>
		/// The handle of a row of the data source, or InvalidRow when the filter hides it.
		/// </summary>
		public int GetControllerRow(int listSourceRow) {
			int index;
			return controllerRowByListRow.TryGetValue(listSourceRow, out index) ? index : InvalidRow;
		}
		public bool IsGroupRowHandle(int controllerRow) {
			// Only the sign is checked; whether the group exists is not.
			return controllerRow < 0 && controllerRow != InvalidRow;
		}
		public bool IsValidControllerRowHandle(int controllerRow) {
			if(controllerRow >= 0) return controllerRow < rows.Count;
			return groupInfo.GetGroupRowInfoByControllerRowHandle(controllerRow) != null;
		}
		public int GetControllerRowLevel(int controllerRow) {
			GroupRowInfo group = groupInfo.GetGroupRowInfoByControllerRowHandle(controllerRow);
			// Data rows report GroupCount, one below the deepest group level: with two group
			// columns, groups are at levels 0 and 1 and data rows at 2.
			return group != null ? group.Level : sortInfo.GroupCount;
		}
		/// <summary>
		/// The row object of a data row; null for a group row.
		/// </summary>
		public object GetRowValue(int controllerRow) {
			int listRow = GetListSourceRowIndex(controllerRow);
			return listRow < 0 ? null : listSource[listRow];
		}
		/// <summary>
		/// A cell of a data row; for a group row, its group value when the column is the one it groups by.
		/// </summary>
		public object GetRowValue(int controllerRow, string columnName) {
			DataColumn column = columns[columnName];
			if(column == null) return null;
			GroupRowInfo group = groupInfo.GetGroupRowInfoByControllerRowHandle(controllerRow);
			if(group != null)
				return sortInfo[group.Level].Column == column ? group.GroupValue : null;
			return column.GetValue(GetRowValue(controllerRow));
		}
		public object GetGroupRowValue(int controllerRow) {
			GroupRowInfo group = groupInfo.GetGroupRowInfoByControllerRowHandle(controllerRow);
			return group != null ? group.GroupValue : null;
		}
		/// <summary>
		/// The distinct values of a column, sorted, among the rows that the filter of the other
		/// columns lets through.
		/// </summary>
		public List<object> GetFilteredItems(string columnName) {
			List<object> result = new List<object>();
			DataColumn column = columns[columnName];
			if(column == null || listSource == null) return result;
			// The column's own condition is dropped. Under [City] = 'A' and [Age] > 3, the items
			// for City come from every row with Age above 3.
			RowFilter filter = new RowFilter(RowFilter.RemoveColumn(filterCriteria, columnName));
			// Values are merged by Equals; null is added once, and the sort below moves it to the
			// front.
			HashSet<object> seen = new HashSet<object>();
			bool hasNull = false;
			foreach(object row in listSource) {
				if(!filter.Fit(row)) continue;
				object value = column.GetValue(row);
				if(value == null || value is DBNull) {
					if(!hasNull) result.Add(null);
					hasNull = true;
				} else if(seen.Add(value))
					result.Add(value);
			}
			result.Sort(CompareValues);
			return result;
		}
		public bool IsAllowSorting(string columnName) {
			DataColumn column = columns[columnName];
			if(column == null) return false;
			// A nullable type is judged by its underlying type, so int? counts as sortable like
			// int.
			Type type = Nullable.GetUnderlyingType(column.Type) ?? column.Type;
			return typeof(IComparable).IsAssignableFrom(type);
		}
		#endregion
		#region Expanding
		public bool IsRowExpanded(int controllerRow) {
			GroupRowInfo group = groupInfo.GetGroupRowInfoByControllerRowHandle(controllerRow);
			return group != null && group.Expanded;
		}
		public void ExpandRow(int controllerRow) {
			ChangeExpanded(controllerRow, true);
		}
		public void CollapseRow(int controllerRow) {
			ChangeExpanded(controllerRow, false);
		}
		public void ExpandAll() {
			foreach(GroupRowInfo group in groupInfo)
				SetExpanded(group, true);
			OnExpandedChanged();
		}
		public void CollapseAll() {
			foreach(GroupRowInfo group in groupInfo)
				SetExpanded(group, false);
			OnExpandedChanged();
		}
		void ChangeExpanded(int controllerRow, bool expanded) {
			GroupRowInfo group = groupInfo.GetGroupRowInfoByControllerRowHandle(controllerRow);
			// Does nothing for a data row, an unknown handle or an unchanged state.
			if(group == null || group.Expanded == expanded) return;
			SetExpanded(group, expanded);
			OnExpandedChanged();
		}
		void SetExpanded(GroupRowInfo group, bool expanded) {
			group.Expanded = expanded;
			// The path is recorded so the state survives the next rebuild.
			if(expanded) expandedGroups.Add(group.Path);
			else expandedGroups.Remove(group.Path);
		}
		/// <summary>
		/// Focus on a row that a collapse hid moves to the group row that hides it.
		/// </summary>
		void OnExpandedChanged() {
			BuildVisibleRows();
			// Walks up from a focused row that is now hidden to the nearest visible ancestor
			// group; the client may still refuse the move.
			if(focusedControllerRow != InvalidRow && GetVisibleIndex(focusedControllerRow) < 0) {
				GroupRowInfo group = focusedControllerRow >= 0 ? FindDataRowGroup(focusedControllerRow) : groupInfo.GetGroupRowInfoByControllerRowHandle(focusedControllerRow);
				while(group != null && GetVisibleIndex(group.Handle) < 0)
					group = group.ParentGroup;
				if(group != null) SetFocusedRow(group.Handle, true);
			}
			if(VisualClient != null) VisualClient.UpdateLayout();
		}
		GroupRowInfo FindDataRowGroup(int controllerRow) {
			foreach(GroupRowInfo group in groupInfo)
				if(group.ChildGroups.Count == 0 && controllerRow >= group.ChildControllerRow && controllerRow < group.ChildControllerRow + group.ChildControllerRowCount)
					return group;
			return null;
		}
		#endregion
		#region Focus
		public int FocusedControllerRowIndex {
			get { return focusedControllerRow; }
			// An unknown handle clears focus to InvalidRow, again subject to the client's consent.
			set { SetFocusedRow(IsValidControllerRowHandle(value) ? value : InvalidRow, true); }
		}
		public int FocusedRowVisibleIndex { get { return GetVisibleIndex(focusedControllerRow); } }
		/// <summary>
		/// The client may refuse the change; a refresh moves focus without asking.
		/// </summary>
		void SetFocusedRow(int controllerRow, bool ask) {
			int oldRow = focusedControllerRow;
			// Setting the focus that is already current raises no events.
			if(oldRow == controllerRow) return;
			if(ask && VisualClient != null && !VisualClient.FocusedRowChanging(oldRow, controllerRow)) return;
			focusedControllerRow = controllerRow;
			if(VisualClient != null) VisualClient.FocusedRowChanged(oldRow, controllerRow);
		}
		#endregion
		#region Editing
		public bool IsAllowEditing { get { return listSource != null && !listSource.IsReadOnly; } }
		public bool IsEditing { get { return editingRow != InvalidRow; } }
		/// <summary>
		/// Starts editing the focused data row, when the client lets it.
		/// </summary>
		public bool BeginEdit() {
			// Returns true for an already open edit, even if focus has since moved to another row.
			if(IsEditing) return true;
			// Group rows have negative handles and cannot be edited.
			if(!IsAllowEditing || focusedControllerRow < 0 || !IsValidControllerRowHandle(focusedControllerRow)) return false;
			if(VisualClient != null && !VisualClient.RowEditing(focusedControllerRow)) return false;
			editingRow = focusedControllerRow;
			savedValues = new Dictionary<DataColumn, object>();
			return true;
		}
		/// <summary>
		/// Writes a value into the edited row (the focused row, when no edit is open), converted
		/// to the column's type; the first old value of each column is kept for CancelEdit.
		/// </summary>
		public void SetRowValueWithConversion(DataColumn column, object value) {
			// Without an open edit, the value goes straight into the focused row and no old value
			// is kept, so CancelEdit cannot restore it.
			int controllerRow = IsEditing ? editingRow : focusedControllerRow;
			object row = GetRowValue(controllerRow);
			if(row == null || column == null) return;
			// Only the first old value per column is kept, so several writes to one column are all
			// undone by CancelEdit.
			if(IsEditing && !savedValues.ContainsKey(column))
				savedValues[column] = column.GetValue(row);
			column.SetValue(row, ConvertValue(value, column.Type));
		}
		static object ConvertValue(object value, Type type) {
			// Null, DBNull and an empty string for a non-string type become the default for a
			// non-nullable value type, so "" for int gives 0; for any other type they become null.
			if(value == null || value is DBNull || (value is string && ((string)value).Length == 0 && type != typeof(string)))
				return type.IsValueType && Nullable.GetUnderlyingType(type) == null ? Activator.CreateInstance(type) : null;
			// A value already of the column's type is returned unchanged.
			if(type.IsInstanceOfType(value)) return value;
			Type target = Nullable.GetUnderlyingType(type) ?? type;
			TypeConverter converter = TypeDescriptor.GetConverter(target);
			// Strings and other convertible values are parsed with the current culture.
			if(converter.CanConvertFrom(value.GetType()))
				return converter.ConvertFrom(null, CultureInfo.CurrentCulture, value);
			// This last resort throws when the value cannot be converted.
			return Convert.ChangeType(value, target, CultureInfo.CurrentCulture);
		}
		public void EndEdit() {
			if(!IsEditing) return;
			FinishEdit(false);
		}
		/// <summary>
		/// Puts the old values back into the edited row.
		/// </summary>
		public void CancelEdit() {
			if(!IsEditing) return;
			object row = GetRowValue(editingRow);
			foreach(KeyValuePair<DataColumn, object> pair in savedValues)
				pair.Key.SetValue(row, pair.Value);
			FinishEdit(true);
		}
		void FinishEdit(bool cancel) {
			int row = editingRow;
			Dictionary<DataColumn, object> values = savedValues;
			// State is cleared before RowEdited, so the client sees no open edit and may start a
			// new one.
			editingRow = InvalidRow;
			savedValues = null;
			if(VisualClient != null) VisualClient.RowEdited(row, values, cancel);
		}
		/// <summary>
		/// Removes a data row from the list, when the client lets it, and refreshes. Focus moves
		/// to the next row (the previous one for the last row). The rows are renumbered before
		/// the list changes, so a refresh the list's change notice causes already sees them.
		/// </summary>
		public void DeleteRow(int controllerRow) {
			int listRow = GetListSourceRowIndex(controllerRow);
			// Read-only or fixed-size lists, such as arrays, are left unchanged.
			if(listRow < 0 || listSource.IsFixedSize || listSource.IsReadOnly) return;
			if(VisualClient != null && !VisualClient.RowDeleting(listRow)) return;
			if(editingRow == controllerRow) {
				editingRow = InvalidRow;
				savedValues = null;
			}
			selectionController.SetSelected(controllerRow, false);
			// Data-row handles after the deleted one move down by one; group handles are negative
			// and stay as they are.
			selectionController.OnRowsMoved(h => h > controllerRow ? h - 1 : h);
			int oldFocused = focusedControllerRow;
			// With rows [4, 1, 7] and controller row 1 (list row 1) deleted, the next list row is
			// 7. It drops to 6, the remaining rows become [3, 6], and focus lands on controller
			// row 1.
			int nextListRow = controllerRow + 1 < rows.Count ? rows[controllerRow + 1] : (controllerRow > 0 ? rows[controllerRow - 1] : -1);
			if(nextListRow > listRow) nextListRow--;
			List<int> remaining = new List<int>();
			foreach(int row in rows)
				if(row != listRow) remaining.Add(row > listRow ? row - 1 : row);
			SetRows(remaining);
			// Focus is changed directly here without asking the client; the change is reported at
			// the end.
			focusedControllerRow = nextListRow >= 0 ? GetControllerRow(nextListRow) : InvalidRow;
			listSource.RemoveAt(listRow);
			if(VisualClient != null) VisualClient.RowDeleted(listRow);
			// DoRefresh rebuilds groups and summaries and keeps focus on the same list row.
			DoRefresh();
			// The client is told once, and only if deleting changed the focus.
			if(focusedControllerRow != oldFocused && VisualClient != null)
				VisualClient.FocusedRowChanged(oldFocused, focusedControllerRow);
		}
		#endregion
	}
}
