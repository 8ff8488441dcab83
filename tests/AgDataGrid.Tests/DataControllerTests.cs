/*
 * Exercises DataController over a list of Order objects, with Client receiving its callbacks. Each
 * test builds a controller and then changes one area: sorting, grouping and summaries, filtering,
 * or focus, editing and deleting. It calls DoRefresh after changing sort or summary settings and
 * reads the resulting visible rows through Shown. Client records notifications in Log and can veto
 * focus changes, so tests check both the layout and the calls the controller made.
 */
using System.Collections.Generic;
using System.Linq;
using DevExpress.AgData;
using DevExpress.AgData.Helpers;
using DevExpress.Data.Filtering;
using Xunit;

namespace AgDataGrid.Tests {
	public class Order {
		public string City { get; set; }
		public string Product { get; set; }
		public int Qty { get; set; }
	}
	/// <summary>
	/// Answers the controller's callbacks. Deletes and edits are always allowed, and focus changes
	/// follow AllowFocus. Deletes, edits, selection changes and focus changes are appended to Log
	/// as short strings that tests compare against.
	/// </summary>
	class Client : IDataControllerVisualClient {
		public bool AllowFocus = true;
		public List<string> Log = new List<string>();
		public void OnDataSourceChanging() { }
		public void OnBeforeRefresh() { }
		public void UpdateLayout() { }
		public bool RowDeleting(int listSourceRow) { return true; }
		public void RowDeleted(int listSourceRow) { Log.Add("deleted " + listSourceRow); }
		/// <summary>
		/// Counts distinct Product values among a group's rows; for the Oslo group (Milk, Milk)
		/// that is 1.
		/// </summary>
		public object CalcCustomSummary(object sender, CustomSummaryEventArgs e) { return e.Rows.Cast<Order>().Select(o => o.Product).Distinct().Count(); }
		/// <summary>
		/// Custom summaries exist only for top-level groups, so a level-1 group row has no entry
		/// for the custom item.
		/// </summary>
		public bool IsCustomSummaryExists(GroupRowInfo groupRow, SummaryItem summaryItem) { return groupRow.Level == 0; }
		public bool RowEditing(int controllerRow) { return true; }
		public void RowEdited(int controllerRow, Dictionary<DataColumn, object> savedValues, bool cancel) {
			// Records the cancel flag and each saved column value, e.g. "edited True Qty=2" after
			// a cancelled edit of Qty whose saved value was 2.
			Log.Add("edited " + cancel + " " + string.Join(",", savedValues.Select(p => p.Key.Name + "=" + p.Value)));
		}
		public void SelectionChanged(SelectionChangedEventArgs e) { Log.Add(e.Action + " " + e.ControllerRow); }
		public bool FocusedRowChanging(int oldRow, int newRow) { return AllowFocus; }
		public void FocusedRowChanged(int oldRow, int newRow) { Log.Add("focus " + newRow); }
	}
	public class DataControllerTests {
		/// <summary>
		/// Five orders whose cities, products and quantities give distinct sort, group and filter
		/// results; tests refer to them by list index.
		/// </summary>
		static List<Order> Orders() {
			return new List<Order> {
				new Order { City = "Rome", Product = "Tea", Qty = 5 },
				new Order { City = "Oslo", Product = "Milk", Qty = 2 },
				new Order { City = "Rome", Product = "Milk", Qty = 7 },
				new Order { City = "Oslo", Product = "Milk", Qty = 1 },
				new Order { City = "Bern", Product = "Tea", Qty = 4 },
			};
		}
		static DataController Create(List<Order> orders, Client client) {
			var controller = new DataController { VisualClient = client };
			controller.DataSource = orders;
			return controller;
		}
		/// <summary>
		/// Walks visible indices, maps each to a row handle, and writes group rows as
		/// G&lt;level&gt;:&lt;value&gt; and data rows as their Qty, so one string list captures
		/// order, nesting and expansion.
		/// </summary>
		static List<string> Shown(DataController c) {
			var result = new List<string>();
			for(int i = 0; i < c.VisibleRowCount; i++) {
				int handle = c.GetControllerRowHandle(i);
				result.Add(c.IsGroupRowHandle(handle) ? "G" + c.GetControllerRowLevel(handle) + ":" + c.GetGroupRowValue(handle) : c.GetRowValue(handle, "Qty").ToString());
			}
			return result;
		}
		[Fact]
		public void SortsByColumnsAndKeepsFocusOnTheSameRow() {
			var orders = Orders();
			var c = Create(orders, new Client());
			Assert.Equal(new[] { "City", "Product", "Qty" }, c.Columns.Select(col => col.Name));
			// Focuses list row 2 (Rome, Milk, 7) before sorting so the test can check that focus
			// follows the object rather than its position.
			c.FocusedControllerRowIndex = c.GetControllerRow(2);
			// City ascending, then Qty descending, gives Bern 4, Oslo 2 and 1, Rome 7 and 5. That
			// puts list row 2 at visible index 3.
			c.SortInfo.ClearAddRange(0, new[] { new DataColumnSortInfo(c.Columns["City"], ColumnSortOrder.Ascending), new DataColumnSortInfo(c.Columns["Qty"], ColumnSortOrder.Descending) });
			c.DoRefresh();
			Assert.Equal(new[] { "4", "2", "1", "7", "5" }, Shown(c));
			Assert.Same(orders[2], c.GetRowValue(c.FocusedControllerRowIndex));
			Assert.Equal(2, c.GetListSourceRowIndex(c.GetControllerRowHandle(3)));
		}
		[Fact]
		public void GroupsWithSummariesExpandsAndSortsGroupsBySummary() {
			var client = new Client();
			var c = Create(Orders(), client);
			var sum = new SummaryItem(c.Columns["Qty"], SummaryItemType.Sum);
			var products = new SummaryItem(null, SummaryItemType.Custom);
			c.GroupSummary.Add(sum);
			c.GroupSummary.Add(products);
			c.TotalSummary.Add(new SummaryItem(c.Columns["Qty"], SummaryItemType.Average));
			// With the leading 2 here (0 in the sort test), City and Product become group levels,
			// as the G0 and G1 rows asserted below show.
			c.SortInfo.ClearAddRange(2, new[] { new DataColumnSortInfo(c.Columns["City"], ColumnSortOrder.Ascending), new DataColumnSortInfo(c.Columns["Product"], ColumnSortOrder.Ascending) });
			c.DoRefresh();
			Assert.Equal(new[] { "G0:Bern", "G0:Oslo", "G0:Rome" }, Shown(c));
			c.ExpandRow(c.GetControllerRowHandle(1));
			Assert.Equal(new[] { "G0:Bern", "G0:Oslo", "G1:Milk", "G0:Rome" }, Shown(c));
			GroupRowInfo oslo = c.GroupInfo.GetGroupRowInfoByControllerRowHandle(c.GetControllerRowHandle(1));
			// The Oslo sum is 2 + 1 = 3.
			Assert.Equal(3m, oslo.Summary[sum]);
			Assert.Equal(1, oslo.Summary[products]);
			Assert.False(c.GroupInfo.GetGroupRowInfoByControllerRowHandle(c.GetControllerRowHandle(2)).Summary.ContainsKey(products));
			// The total average is (5 + 2 + 7 + 1 + 4) / 5 = 3.8.
			Assert.Equal(3.8m, c.TotalSummary[0].SummaryValue);
			// Sorting top-level groups by their Qty sum, descending, gives Rome 12, Bern 4, Oslo
			// 3; Oslo stays expanded across the refresh.
			c.SummarySortInfos.Add(new SummarySortInfo(sum, 0, ColumnSortOrder.Descending));
			c.DoRefresh();
			Assert.Equal(new[] { "G0:Rome", "G0:Bern", "G0:Oslo", "G1:Milk" }, Shown(c));
			c.ExpandAll();
			Assert.Equal(new[] { "G0:Rome", "G1:Milk", "7", "G1:Tea", "5", "G0:Bern", "G1:Tea", "4", "G0:Oslo", "G1:Milk", "2", "1" }, Shown(c));
			// Focuses the row with Qty 7 inside Rome; after CollapseAll the focused visible index
			// lands on the Rome group row.
			c.FocusedControllerRowIndex = c.GetControllerRowHandle(2);
			c.CollapseAll();
			Assert.Equal("G0:Rome", Shown(c)[c.FocusedRowVisibleIndex]);
		}
		[Fact]
		public void FiltersRowsAndOffersValuesOfOtherColumnsFilter() {
			var c = Create(Orders(), new Client());
			// The Milk orders with Qty over 1 are list rows 1 and 2, so list row 0 has no
			// controller row.
			c.FilterCriteria = CriteriaOperator.Parse("[Product] = 'Milk' And [Qty] > 1");
			Assert.Equal(new[] { "2", "7" }, Shown(c));
			Assert.Equal(DataController.InvalidRow, c.GetControllerRow(0));
			// Filtered items for a column leave out that column's own condition. Qty sees all Milk
			// quantities, giving 1, 2, 7, while City is limited by both conditions and gets Oslo
			// and Rome.
			Assert.Equal(new object[] { 1, 2, 7 }, c.GetFilteredItems("Qty"));
			Assert.Equal(new object[] { "Oslo", "Rome" }, c.GetFilteredItems("City"));
		}
		/// <summary>
		/// The list tells of the deletion while the row is being deleted, and the grid refreshes
		/// then (as it does on a collection change).
		/// </summary>
		[Fact]
		public void EditsCancelsAndDeletesTheFocusedRow() {
			var orders = new System.Collections.ObjectModel.ObservableCollection<Order>(Orders());
			var client = new Client();
			var c = new DataController { VisualClient = client };
			c.DataSource = orders;
			orders.CollectionChanged += (sender, e) => c.DoRefresh();
			c.FocusedControllerRowIndex = 1;
			Assert.True(c.BeginEdit());
			// The converted value is written into the Order at once, and CancelEdit restores the
			// saved 2.
			c.SetRowValueWithConversion(c.Columns["Qty"], "12");
			Assert.Equal(12, orders[1].Qty);
			c.CancelEdit();
			Assert.Equal(2, orders[1].Qty);
			Assert.Equal("edited True Qty=2", client.Log.Last());
			// With focus changes vetoed, setting focus to 3 leaves it on row 1.
			client.AllowFocus = false;
			c.FocusedControllerRowIndex = 3;
			Assert.Equal(1, c.FocusedControllerRowIndex);
			c.SelectionController.SetSelected(4, true);
			// Deleting list row 1 removes it from the collection, and the selection on row 4 moves
			// down to 3 with it.
			c.DeleteRow(1);
			Assert.Equal(4, orders.Count);
			Assert.Equal(new[] { 3 }, c.SelectionController.GetSelectedRows());
			Assert.Equal("Milk", c.GetRowValue(c.FocusedControllerRowIndex, "Product"));
			Assert.Contains("deleted 1", client.Log);
		}
	}
}
