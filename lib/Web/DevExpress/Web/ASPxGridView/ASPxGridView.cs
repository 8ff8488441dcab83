/*
 * Runs a grid control that loads rows either from the control named by DataSourceID or from
 * DataSource, sorts them by the data columns' sort settings and pages them. It renders the rows as
 * an HTML table with header, footer, pager and status bar. DataBind clears the cached rows,
 * reapplies the sort saved in view state, clamps the page index and calls CreateRows. CreateRows
 * instantiates the column and row templates into child controls whose IDs RenderContents later
 * looks up. Selection is a list of row keys kept in view state. It changes through
 * ASPxGridViewSelection, through the posted check boxes in LoadPostData, and through the commands
 * that RaisePostBackEvent dispatches for both postbacks and callbacks.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Globalization;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using DevExpress.Data;
using DevExpress.Web.ASPxClasses;
using DevExpress.Web.ASPxGridView.Localization;

namespace DevExpress.Web.ASPxGridView {
	/// <summary>
	/// Which rows of the grid are selected, by row key (the KeyFieldName value, or the visible index
	/// when the grid has no key field).
	/// </summary>
	public class ASPxGridViewSelection {
		/// <summary>
		/// Every member works on the grid's SelectedKeys list, so this object holds no state of its
		/// own and needs no persistence.
		/// </summary>
		readonly ASPxGridView grid;
		internal ASPxGridViewSelection(ASPxGridView grid) {
			this.grid = grid;
		}
		public int Count {
			// Counts stored keys, which can include keys of rows on other pages or rows no longer
			// in the data.
			get { return grid.SelectedKeys.Count; }
		}
		public bool IsRowSelected(int visibleIndex) {
			return grid.SelectedKeys.Contains(grid.GetRowKey(visibleIndex));
		}
		public void SelectRow(int visibleIndex) {
			SetSelection(visibleIndex, true);
		}
		public void UnselectRow(int visibleIndex) {
			SetSelection(visibleIndex, false);
		}
		public void SetSelection(int visibleIndex, bool selected) {
			// GetRowKey returns null for an index outside 0..VisibleRowCount-1, so such calls do
			// nothing. The event fires only when the key actually enters or leaves the list.
			string key = grid.GetRowKey(visibleIndex);
			if(key == null || selected == grid.SelectedKeys.Contains(key))
				return;
			if(selected)
				grid.SelectedKeys.Add(key);
			else
				grid.SelectedKeys.Remove(key);
			grid.RaiseSelectionChanged();
		}
		public void SelectAll() {
			bool changed = false;
			// Covers every visible row across all pages, not just the current page, and raises a
			// single event at the end, only if at least one key was added.
			for(int i = 0; i < grid.VisibleRowCount; i++) {
				string key = grid.GetRowKey(i);
				if(!grid.SelectedKeys.Contains(key)) {
					grid.SelectedKeys.Add(key);
					changed = true;
				}
			}
			if(changed)
				grid.RaiseSelectionChanged();
		}
		public void UnselectAll() {
			// Returns early so that no SelectionChanged event is raised when nothing was selected.
			if(grid.SelectedKeys.Count == 0)
				return;
			grid.SelectedKeys.Clear();
			grid.RaiseSelectionChanged();
		}
	}
	/// <summary>
	/// A data grid rendered as an HTML table: header links sort, a pager pages, a check box per row
	/// selects, and cells come from the columns' templates. Postback arguments: SORT|column,
	/// PAGE|index, SELECT|visibleIndex, ROWCLICK|visibleIndex, CUSTOM|parameters (CustomCallback),
	/// SelectAll, UnselectAll; a callback SELECTION|key,key (the ticked rows' keys, URI-escaped).
	/// </summary>
	[ParseChildren(true), PersistChildren(false)]
	public class ASPxGridView : ASPxWebControl, IPostBackEventHandler, IPostBackDataHandler, INamingContainer {
		/// <summary>
		/// Keys into the inherited Events list; the event accessors below store their handlers
		/// under these objects.
		/// </summary>
		static readonly object customCallbackEvent = new object();
		static readonly object selectionChangedEvent = new object();
		static readonly object pageIndexChangedEvent = new object();
		readonly GridViewColumnCollection columns;
		readonly ASPxGridViewSettings settings = new ASPxGridViewSettings();
		readonly ASPxGridViewBehaviorSettings settingsBehavior = new ASPxGridViewBehaviorSettings();
		readonly ASPxGridViewPagerSettings settingsPager = new ASPxGridViewPagerSettings();
		readonly GridViewTemplates templates = new GridViewTemplates();
		readonly ASPxSummaryItemCollection totalSummary = new ASPxSummaryItemCollection();
		readonly ASPxSummaryItemCollection groupSummary = new ASPxSummaryItemCollection();
		readonly ASPxGridViewSelection selection;
		/// <summary>
		/// Cache of the sorted data, filled on first access through Rows and reset to null by
		/// DataBind.
		/// </summary>
		List<object> rows;
		List<string> selectedKeys = new List<string>();
		bool rowsCreated;
		Control statusBarContainer;
		public ASPxGridView() : base(HtmlTextWriterTag.Div) {
			columns = new GridViewColumnCollection(this);
			selection = new ASPxGridViewSelection(this);
		}
		public GridViewColumnCollection Columns {
			get { return columns; }
		}
		public ASPxGridViewSettings Settings {
			get { return settings; }
		}
		public ASPxGridViewBehaviorSettings SettingsBehavior {
			get { return settingsBehavior; }
		}
		public ASPxGridViewPagerSettings SettingsPager {
			get { return settingsPager; }
		}
		public GridViewTemplates Templates {
			get { return templates; }
		}
		public ASPxSummaryItemCollection TotalSummary {
			get { return totalSummary; }
		}
		public ASPxSummaryItemCollection GroupSummary {
			get { return groupSummary; }
		}
		public ASPxGridViewSelection Selection {
			get { return selection; }
		}
		public object DataSource { get; set; }
		public string DataSourceID { get; set; }
		public string KeyFieldName { get; set; }
		public string PreviewFieldName { get; set; }
		public bool ShowSelectCheckbox { get; set; }
		public int PageIndex {
			// Page index persisted in view state; 0 when it has never been set, and the setter
			// turns any negative value into 0.
			get { return ViewState["PageIndex"] == null ? 0 : (int)ViewState["PageIndex"]; }
			set { ViewState["PageIndex"] = Math.Max(0, value); }
		}
		public int PageCount {
			get {
				// A page size of zero or less means one page holding all rows. Otherwise this is
				// the ceiling of rows over size, at least 1: 25 rows with size 10 give (25+9)/10 =
				// 3. The long cast keeps the addition from overflowing.
				int pageSize = SettingsPager.PageSize;
				if(pageSize <= 0)
					return 1;
				return Math.Max(1, (int)((VisibleRowCount + (long)pageSize - 1) / pageSize));
			}
		}
		public int VisibleRowCount {
			get { return Rows.Count; }
		}
		public int VisibleStartIndex {
			get {
				// The page index is clamped to the last page before multiplying: PageIndex 5 with
				// 3 pages of 10 gives page 2 and start 20. The long product is capped at
				// Int32.MaxValue.
				if(SettingsPager.PageSize <= 0)
					return 0;
				int pageIndex = Math.Min(PageIndex, PageCount - 1);
				return (int)Math.Min((long)pageIndex * SettingsPager.PageSize, Int32.MaxValue);
			}
		}
		int VisibleEndIndex {
			get {
				// Exclusive end of the current page, cut at the row count: start 20 with size 10
				// and 25 rows gives 25.
				if(SettingsPager.PageSize <= 0)
					return VisibleRowCount;
				return (int)Math.Min((long)VisibleStartIndex + SettingsPager.PageSize, VisibleRowCount);
			}
		}
		internal List<string> SelectedKeys {
			get { return selectedKeys; }
		}
		public event ASPxGridViewCustomCallbackEventHandler CustomCallback {
			add { Events.AddHandler(customCallbackEvent, value); }
			remove { Events.RemoveHandler(customCallbackEvent, value); }
		}
		public event EventHandler SelectionChanged {
			add { Events.AddHandler(selectionChangedEvent, value); }
			remove { Events.RemoveHandler(selectionChangedEvent, value); }
		}
		public event EventHandler PageIndexChanged {
			add { Events.AddHandler(pageIndexChangedEvent, value); }
			remove { Events.RemoveHandler(pageIndexChangedEvent, value); }
		}
		internal void RaiseSelectionChanged() {
			EventHandler handler = (EventHandler)Events[selectionChangedEvent];
			if(handler != null)
				handler(this, EventArgs.Empty);
		}
		protected virtual void OnCustomCallback(ASPxGridViewCustomCallbackEventArgs e) {
			ASPxGridViewCustomCallbackEventHandler handler = (ASPxGridViewCustomCallbackEventHandler)Events[customCallbackEvent];
			if(handler != null)
				handler(this, e);
		}
		List<object> Rows {
			// Loads and sorts the data on first use; every later read returns the same list until
			// DataBind clears it.
			get {
				if(rows == null)
					rows = GetData();
				return rows;
			}
		}
		public static object GetFieldValue(object row, string fieldName) {
			// Walks a dotted path one property at a time, so "Customer.Name" reads Name from the
			// Customer value. It returns null when the row or name is empty, when any step finds
			// no property by that exact name, or when an intermediate value is null.
			if(row == null || String.IsNullOrEmpty(fieldName))
				return null;
			object current = row;
			foreach(string part in fieldName.Split('.')) {
				if(current == null)
					return null;
				PropertyDescriptor property = TypeDescriptor.GetProperties(current).Find(part, false);
				if(property == null)
					return null;
				current = property.GetValue(current);
			}
			return current;
		}
		IEnumerable GetDataSourceItems() {
			if(!String.IsNullOrEmpty(DataSourceID)) {
				// Searches the grid's naming container and then each enclosing one until a control
				// with that ID is found.
				Control container = NamingContainer;
				Control found = null;
				while(found == null && container != null) {
					found = container.FindControl(DataSourceID);
					container = container.NamingContainer;
				}
				IDataSource dataSource = found as IDataSource;
				if(dataSource == null)
					throw new HttpException("The data source '" + DataSourceID + "' of '" + ID + "' is not found.");
				IEnumerable result = null;
				// Select hands the data to the callback. The method returns whatever the callback
				// stored by the time Select returns, or null if it has not been called.
				dataSource.GetView("").Select(DataSourceSelectArguments.Empty, delegate(IEnumerable data) { result = data; });
				return result;
			}
			IListSource listSource = DataSource as IListSource;
			// An IListSource, such as a DataSet or DataTable, is asked for its list. Any other
			// DataSource counts only if it is itself IEnumerable, so a null result yields an empty
			// grid.
			if(listSource != null)
				return listSource.GetList();
			return DataSource as IEnumerable;
		}
		List<object> GetData() {
			List<object> result = new List<object>();
			IEnumerable items = GetDataSourceItems();
			if(items != null)
				foreach(object item in items)
					result.Add(item);
			List<GridViewDataColumn> sortColumns = new List<GridViewDataColumn>();
			foreach(GridViewColumn column in columns) {
				GridViewDataColumn dataColumn = column as GridViewDataColumn;
				// Only data columns with a field name, a SortIndex of 0 or more and an order other
				// than None take part, applied in SortIndex order.
				if(dataColumn != null && dataColumn.SortIndex >= 0 && dataColumn.SortOrder != ColumnSortOrder.None && !String.IsNullOrEmpty(dataColumn.FieldName))
					sortColumns.Add(dataColumn);
			}
			sortColumns.Sort(delegate(GridViewDataColumn a, GridViewDataColumn b) { return a.SortIndex.CompareTo(b.SortIndex); });
			if(sortColumns.Count > 0) {
				object[] array = result.ToArray();
				int[] order = new int[array.Length];
				for(int i = 0; i < order.Length; i++)
					order[i] = i;
				// The original indexes are sorted rather than the rows. When all sort columns
				// compare equal, the original positions decide, which keeps equal rows in their
				// data order even though Array.Sort is not stable. Each descending column negates
				// its own comparison.
				Array.Sort(order, delegate(int a, int b) {
					foreach(GridViewDataColumn column in sortColumns) {
						int compare = Comparer.Default.Compare(GetSortValue(array[a], column.FieldName), GetSortValue(array[b], column.FieldName));
						if(compare != 0)
							return column.SortOrder == ColumnSortOrder.Descending ? -compare : compare;
					}
					return a.CompareTo(b);
				});
				result.Clear();
				foreach(int index in order)
					result.Add(array[index]);
			}
			return result;
		}
		static object GetSortValue(object row, string fieldName) {
			object value = GetFieldValue(row, fieldName);
			// Values that do not implement IComparable are compared as their ToString text,
			// because Comparer.Default can only compare IComparable values.
			return value == null || value is IComparable ? value : value.ToString();
		}
		public object GetRow(int visibleIndex) {
			// Returns null for any index outside the loaded rows instead of throwing.
			return visibleIndex >= 0 && visibleIndex < Rows.Count ? Rows[visibleIndex] : null;
		}
		/// <summary>
		/// The values of the row's fields: the value itself for one field name, an array for more.
		/// </summary>
		public object GetRowValues(int visibleIndex, params string[] fieldNames) {
			object row = GetRow(visibleIndex);
			// With one name, the value itself is returned; with none, an empty array. Out-of-range
			// indexes give nulls, because GetRow returns null.
			if(fieldNames.Length == 1)
				return GetFieldValue(row, fieldNames[0]);
			object[] result = new object[fieldNames.Length];
			for(int i = 0; i < fieldNames.Length; i++)
				result[i] = GetFieldValue(row, fieldNames[i]);
			return result;
		}
		public List<object> GetSelectedFieldValues(params string[] fieldNames) {
			List<object> result = new List<object>();
			// Scans all rows in sorted order, including rows on other pages, and adds the values
			// of each selected one.
			for(int i = 0; i < VisibleRowCount; i++)
				if(selection.IsRowSelected(i))
					result.Add(GetRowValues(i, fieldNames));
			return result;
		}
		public bool IsGroupRow(int visibleIndex) {
			return false;
		}
		internal string GetRowKey(int visibleIndex) {
			if(visibleIndex < 0 || visibleIndex >= VisibleRowCount)
				return null;
			// Without KeyFieldName the key is the visible index as text, for example row 3 gives
			// "3". A null key field value becomes "", which stays distinct from the null returned
			// for an out-of-range index.
			if(String.IsNullOrEmpty(KeyFieldName))
				return visibleIndex.ToString(CultureInfo.InvariantCulture);
			object key = GetFieldValue(Rows[visibleIndex], KeyFieldName);
			return key == null ? "" : Convert.ToString(key, CultureInfo.InvariantCulture);
		}
		public int FindVisibleIndexByKeyValue(object keyValue) {
			// Converts the value the same way GetRowKey does and returns the first match by linear
			// scan, or -1. A null value converts to "" and so matches a row whose key field is
			// null.
			string key = Convert.ToString(keyValue, CultureInfo.InvariantCulture);
			for(int i = 0; i < VisibleRowCount; i++)
				if(GetRowKey(i) == key)
					return i;
			return -1;
		}
		/// <summary>
		/// The object of the new row being edited; null when none is.
		/// </summary>
		public object NewObject { get; set; }
		public virtual void CancelEdit() {
		}
		public override void DataBind() {
			OnDataBinding(EventArgs.Empty);
			// Clearing the cache before ApplySavedSorting means the next read of Rows, here inside
			// PageCount, sorts with the restored settings. Because PageCount is at least 1, the
			// clamped PageIndex never goes below 0.
			rows = null;
			ApplySavedSorting();
			if(PageIndex >= PageCount)
				PageIndex = PageCount - 1;
			CreateRows();
		}
		void ApplySavedSorting() {
			// The saved value has the form "FieldName|Ascending", as written by the SORT command.
			// The matching column becomes the only sort column, at SortIndex 0, and every other
			// data column gets -1.
			string sort = (string)ViewState["Sort"];
			if(String.IsNullOrEmpty(sort))
				return;
			string[] parts = sort.Split('|');
			foreach(GridViewColumn column in columns) {
				GridViewDataColumn dataColumn = column as GridViewDataColumn;
				if(dataColumn == null)
					continue;
				if(dataColumn.FieldName == parts[0]) {
					dataColumn.SortIndex = 0;
					dataColumn.SortOrder = (ColumnSortOrder)Enum.Parse(typeof(ColumnSortOrder), parts[1]);
				}
				else
					dataColumn.SortIndex = -1;
			}
		}
		void CreateRows() {
			// The container IDs set here (header{column}, cell{row}_{column}, preview{row},
			// statusBar) are the names RenderContents, RenderHeader and RenderCell pass to
			// FindContainer, so the two sides must build them the same way.
			Controls.Clear();
			// Marks the templates as created so that RenderContents does not rebuild them.
			rowsCreated = true;
			List<string> renderedKeys = new List<string>();
			foreach(GridViewColumn column in columns.GetVisibleColumns()) {
				if(column.HeaderTemplate != null) {
					GridViewHeaderTemplateContainer header = new GridViewHeaderTemplateContainer(this, column);
					header.ID = "header" + columns.IndexOf(column).ToString(CultureInfo.InvariantCulture);
					column.HeaderTemplate.InstantiateIn(header);
					Controls.Add(header);
				}
			}
			for(int i = VisibleStartIndex; i < VisibleEndIndex; i++) {
				renderedKeys.Add(GetRowKey(i));
				object row = Rows[i];
				foreach(GridViewColumn column in columns.GetVisibleColumns()) {
					GridViewDataColumn dataColumn = column as GridViewDataColumn;
					if(dataColumn == null || dataColumn.DataItemTemplate == null)
						continue;
					GridViewDataItemTemplateContainer cell = new GridViewDataItemTemplateContainer(this, row, i, dataColumn);
					cell.ID = "cell" + i.ToString(CultureInfo.InvariantCulture) + "_" + columns.IndexOf(column).ToString(CultureInfo.InvariantCulture);
					dataColumn.DataItemTemplate.InstantiateIn(cell);
					Controls.Add(cell);
				}
				if(Settings.ShowPreview && Templates.PreviewRow != null) {
					GridViewPreviewRowTemplateContainer preview = new GridViewPreviewRowTemplateContainer(this, row, i);
					preview.ID = "preview" + i.ToString(CultureInfo.InvariantCulture);
					Templates.PreviewRow.InstantiateIn(preview);
					Controls.Add(preview);
				}
			}
			if(Templates.StatusBar != null) {
				GridViewStatusBarTemplateContainer statusBar = new GridViewStatusBarTemplateContainer(this);
				statusBar.ID = "statusBar";
				Templates.StatusBar.InstantiateIn(statusBar);
				Controls.Add(statusBar);
				statusBarContainer = statusBar;
			}
			// Records the keys of the rows on this page. On the next postback, LoadPostData
			// compares the ticked check boxes with these keys, because a browser posts nothing for
			// an unticked box.
			ViewState["RenderedKeys"] = renderedKeys.ToArray();
		}
		protected override void LoadViewState(object savedState) {
			// Slot 0 holds the base view state and slot 1 the selected keys, in the same order
			// SaveViewState writes them.
			object[] state = (object[])savedState;
			base.LoadViewState(state[0]);
			selectedKeys = new List<string>((string[])state[1]);
		}
		protected override object SaveViewState() {
			return new object[] { base.SaveViewState(), selectedKeys.ToArray() };
		}
		protected override void OnPreRender(EventArgs e) {
			base.OnPreRender(e);
			// Registering makes ASP.NET call LoadPostData on the next postback even though no
			// posted field is named exactly UniqueID, since the grid's own inputs use the suffixes
			// $Rows and $Sel.
			if(Page != null)
				Page.RegisterRequiresPostBack(this);
		}
		bool selectionPosted;
		bool IPostBackDataHandler.LoadPostData(string postDataKey, NameValueCollection postCollection) {
			string[] renderedKeys = ViewState["RenderedKeys"] as string[];
			// The hidden $Rows field is always rendered, so its presence shows this grid's table
			// was part of the posted form. With no ticked boxes, $Sel is absent and every rendered
			// row gets unselected.
			if(renderedKeys == null || postCollection[UniqueID + "$Rows"] == null)
				return false;
			// Returning true makes ASP.NET call RaisePostDataChangedEvent later; the flag records
			// that the selection changed.
			selectionPosted = SetRenderedSelection(postCollection.GetValues(UniqueID + "$Sel") ?? new string[0]);
			return selectionPosted;
		}
		// Selects the rendered rows whose keys are given and unselects the other rendered rows.
		bool SetRenderedSelection(ICollection<string> posted) {
			bool changed = false;
			// Only keys rendered on the last page view are touched, so selections on other pages
			// survive. For example, rendered {"1","2"}, selected {"2","7"} and posted {"1"} give
			// {"7","1"} and return true.
			foreach(string key in (string[])ViewState["RenderedKeys"]) {
				bool selected = posted.Contains(key);
				if(selected != selectedKeys.Contains(key)) {
					changed = true;
					if(selected)
						selectedKeys.Add(key);
					else
						selectedKeys.Remove(key);
				}
			}
			return changed;
		}
		void IPostBackDataHandler.RaisePostDataChangedEvent() {
			if(selectionPosted)
				RaiseSelectionChanged();
		}
		void IPostBackEventHandler.RaisePostBackEvent(string eventArgument) {
			RaisePostBackEvent(eventArgument);
		}
		protected virtual void RaisePostBackEvent(string eventArgument) {
			if(String.IsNullOrEmpty(eventArgument))
				return;
			// Splits at the first bar only, so "PAGE|2" gives PAGE and "2", and a CUSTOM argument
			// may itself contain bars. Without a bar the whole text is the command and the
			// argument is "".
			int bar = eventArgument.IndexOf('|');
			string command = bar < 0 ? eventArgument : eventArgument.Substring(0, bar);
			string argument = bar < 0 ? "" : eventArgument.Substring(bar + 1);
			switch(command) {
				case "SORT":
					GridViewDataColumn column = columns[argument] as GridViewDataColumn;
					if(column != null && column.IsSortable && SettingsBehavior.AllowSort) {
						// A column already sorted ascending switches to descending. Any other
						// state, including a different column, sorts ascending. DataBind then
						// reapplies the stored sort.
						ColumnSortOrder order = column.SortIndex >= 0 && column.SortOrder == ColumnSortOrder.Ascending ? ColumnSortOrder.Descending : ColumnSortOrder.Ascending;
						ViewState["Sort"] = column.FieldName + "|" + order.ToString();
						DataBind();
					}
					break;
				case "PAGE":
					// Stores the page before DataBind, which clamps it to the last page, and then
					// raises PageIndexChanged.
					PageIndex = Int32.Parse(argument, CultureInfo.InvariantCulture);
					DataBind();
					EventHandler handler = (EventHandler)Events[pageIndexChangedEvent];
					if(handler != null)
						handler(this, EventArgs.Empty);
					break;
				case "SELECT":
					int index = Int32.Parse(argument, CultureInfo.InvariantCulture);
					// Clears the list first, so the clicked row ends as the only selected one. If
					// SelectRow finds nothing to change, no event is raised for the clear.
					selectedKeys.Clear();
					selection.SelectRow(index);
					break;
				case "SelectAll":
					selection.SelectAll();
					break;
				case "UnselectAll":
					selection.UnselectAll();
					break;
				case "SELECTION":
					List<string> keys = new List<string>();
					// Keys arrive comma-separated and URI-escaped. Empty entries are dropped, and
					// the rest only apply to the rows rendered last time.
					foreach(string key in argument.Split(','))
						if(key.Length > 0)
							keys.Add(Uri.UnescapeDataString(key));
					SetRenderedSelection(keys);
					RaiseSelectionChanged();
					break;
				case "CUSTOM":
					// The handler runs before DataBind, so any changes it makes to the data or
					// settings show in the rebuilt rows.
					OnCustomCallback(new ASPxGridViewCustomCallbackEventArgs(argument));
					DataBind();
					break;
			}
		}
		protected override void RaiseCallbackEvent(string eventArgument) {
			// Callbacks use the same command dispatcher as postbacks.
			RaisePostBackEvent(eventArgument);
		}
		protected override string GetClientObjectClassName() {
			return "ASPxClientGridView";
		}
		string GetPostBack(string argument) {
			// Returns a "javascript:" postback URL for an href, or "" when the control is not on a
			// page.
			return Page == null ? "" : Page.ClientScript.GetPostBackClientHyperlink(this, argument);
		}
		Control FindContainer(string id) {
			// Matches direct children by ID only, and returns null when no template created that
			// container.
			foreach(Control control in Controls)
				if(control.ID == id)
					return control;
			return null;
		}
		protected override void RenderContents(HtmlTextWriter writer) {
			// Builds the template containers when DataBind was never called, so templates also
			// render on a plain request.
			if(!rowsCreated)
				CreateRows();
			List<GridViewColumn> visibleColumns = columns.GetVisibleColumns();
			bool showSelect = ShowSelectCheckbox;
			// The select column appears if either the grid property or any visible command column
			// asks for it.
			foreach(GridViewColumn column in visibleColumns)
				if(column is GridViewCommandColumn && ((GridViewCommandColumn)column).ShowSelectCheckbox)
					showSelect = true;
			// Hidden marker field that LoadPostData looks for under UniqueID + "$Rows".
			writer.AddAttribute(HtmlTextWriterAttribute.Type, "hidden");
			writer.AddAttribute(HtmlTextWriterAttribute.Name, UniqueID + "$Rows");
			writer.AddAttribute(HtmlTextWriterAttribute.Value, "1");
			writer.RenderBeginTag(HtmlTextWriterTag.Input);
			writer.RenderEndTag();
			writer.AddAttribute(HtmlTextWriterAttribute.Id, ClientID + "_DXMainTable");
			writer.AddAttribute(HtmlTextWriterAttribute.Class, "dxgvTable");
			writer.RenderBeginTag(HtmlTextWriterTag.Table);
			if(Settings.ShowColumnHeaders) {
				writer.AddAttribute(HtmlTextWriterAttribute.Class, "dxgvHeader");
				writer.RenderBeginTag(HtmlTextWriterTag.Tr);
				if(showSelect) {
					writer.RenderBeginTag(HtmlTextWriterTag.Th);
					writer.RenderEndTag();
				}
				foreach(GridViewColumn column in visibleColumns)
					RenderHeader(writer, column);
				writer.RenderEndTag();
			}
			// Column count used as the colspan for the empty-data row and the preview row; it
			// counts the select column too.
			int columnCount = visibleColumns.Count + (showSelect ? 1 : 0);
			if(VisibleRowCount == 0) {
				writer.AddAttribute(HtmlTextWriterAttribute.Class, "dxgvEmptyDataRow");
				writer.RenderBeginTag(HtmlTextWriterTag.Tr);
				writer.AddAttribute(HtmlTextWriterAttribute.Colspan, columnCount.ToString(CultureInfo.InvariantCulture));
				writer.RenderBeginTag(HtmlTextWriterTag.Td);
				writer.WriteEncodedText(ASPxGridViewLocalizer.GetString(ASPxGridViewStringId.EmptyDataRow));
				writer.RenderEndTag();
				writer.RenderEndTag();
			}
			for(int i = VisibleStartIndex; i < VisibleEndIndex; i++) {
				string index = i.ToString(CultureInfo.InvariantCulture);
				bool selected = selection.IsRowSelected(i);
				writer.AddAttribute(HtmlTextWriterAttribute.Id, ClientID + "_DXDataRow" + index);
				writer.AddAttribute(HtmlTextWriterAttribute.Class, selected ? "dxgvDataRow dxgvSelectedRow" : "dxgvDataRow");
				// Row IDs and client handlers use the absolute visible index, for example row 23
				// on page 3 with page size 10.
				writer.AddAttribute(HtmlTextWriterAttribute.Onclick, "aspxGVRowClick('" + ClientID + "'," + index + ",event);");
				writer.RenderBeginTag(HtmlTextWriterTag.Tr);
				if(showSelect) {
					writer.RenderBeginTag(HtmlTextWriterTag.Td);
					writer.AddAttribute(HtmlTextWriterAttribute.Type, "checkbox");
					// Every box shares the name $Sel and carries its row key as value, so the
					// browser posts the keys of the ticked boxes only.
					writer.AddAttribute(HtmlTextWriterAttribute.Name, UniqueID + "$Sel");
					writer.AddAttribute(HtmlTextWriterAttribute.Value, GetRowKey(i));
					writer.AddAttribute(HtmlTextWriterAttribute.Onclick, "aspxGVSelectionChanged('" + ClientID + "'," + index + ",this.checked,event);");
					if(selected)
						writer.AddAttribute(HtmlTextWriterAttribute.Checked, "checked");
					writer.RenderBeginTag(HtmlTextWriterTag.Input);
					writer.RenderEndTag();
					writer.RenderEndTag();
				}
				foreach(GridViewColumn column in visibleColumns)
					RenderCell(writer, column, i);
				writer.RenderEndTag();
				// A preview row exists only when CreateRows made a preview container, that is with
				// ShowPreview on and a PreviewRow template set.
				Control preview = FindContainer("preview" + index);
				if(preview != null) {
					writer.AddAttribute(HtmlTextWriterAttribute.Class, "dxgvPreviewRow");
					writer.RenderBeginTag(HtmlTextWriterTag.Tr);
					writer.AddAttribute(HtmlTextWriterAttribute.Colspan, columnCount.ToString(CultureInfo.InvariantCulture));
					writer.RenderBeginTag(HtmlTextWriterTag.Td);
					preview.RenderControl(writer);
					writer.RenderEndTag();
					writer.RenderEndTag();
				}
			}
			if(Settings.ShowFooter)
				RenderFooter(writer, visibleColumns, showSelect);
			writer.RenderEndTag();
			// The pager is skipped when all rows fit on one page.
			if(SettingsPager.Visible && PageCount > 1)
				RenderPager(writer);
			if(statusBarContainer != null) {
				writer.AddAttribute(HtmlTextWriterAttribute.Class, "dxgvStatusBar");
				writer.RenderBeginTag(HtmlTextWriterTag.Div);
				statusBarContainer.RenderControl(writer);
				writer.RenderEndTag();
			}
		}
		void RenderHeader(HtmlTextWriter writer, GridViewColumn column) {
			if(!column.Width.IsEmpty)
				writer.AddStyleAttribute(HtmlTextWriterStyle.Width, column.Width.ToString(CultureInfo.InvariantCulture));
			writer.RenderBeginTag(HtmlTextWriterTag.Th);
			Control header = FindContainer("header" + columns.IndexOf(column).ToString(CultureInfo.InvariantCulture));
			GridViewDataColumn dataColumn = column as GridViewDataColumn;
			// A header template takes priority over the sort link, and the caption text is written
			// without a link when the column cannot be sorted or sorting is off.
			if(header != null)
				header.RenderControl(writer);
			else if(dataColumn != null && dataColumn.IsSortable && SettingsBehavior.AllowSort) {
				writer.AddAttribute(HtmlTextWriterAttribute.Href, GetPostBack("SORT|" + dataColumn.FieldName));
				writer.RenderBeginTag(HtmlTextWriterTag.A);
				writer.WriteEncodedText(column.GetCaption());
				writer.RenderEndTag();
				if(dataColumn.SortIndex >= 0 && dataColumn.SortOrder != ColumnSortOrder.None)
					writer.Write(dataColumn.SortOrder == ColumnSortOrder.Ascending ? " &#9650;" : " &#9660;");
			}
			else
				writer.WriteEncodedText(column.GetCaption());
			writer.RenderEndTag();
		}
		void RenderCell(HtmlTextWriter writer, GridViewColumn column, int visibleIndex) {
			if(column.CellStyle.HorizontalAlign != HorizontalAlign.NotSet)
				writer.AddStyleAttribute(HtmlTextWriterStyle.TextAlign, column.CellStyle.HorizontalAlign.ToString().ToLowerInvariant());
			writer.RenderBeginTag(HtmlTextWriterTag.Td);
			Control cell = FindContainer("cell" + visibleIndex.ToString(CultureInfo.InvariantCulture) + "_" + columns.IndexOf(column).ToString(CultureInfo.InvariantCulture));
			GridViewDataColumn dataColumn = column as GridViewDataColumn;
			// A cell template wins over the field value. Otherwise the value is formatted with the
			// current culture, and empty or null text becomes a non-breaking space entity.
			if(cell != null)
				cell.RenderControl(writer);
			else if(dataColumn != null && !String.IsNullOrEmpty(dataColumn.FieldName)) {
				object value = GetFieldValue(Rows[visibleIndex], dataColumn.FieldName);
				string text = value == null ? "" : Convert.ToString(value, CultureInfo.CurrentCulture);
				if(text.Length == 0)
					writer.Write("&nbsp;");
				else
					writer.WriteEncodedText(text);
			}
			else
				writer.Write("&nbsp;");
			writer.RenderEndTag();
		}
		void RenderFooter(HtmlTextWriter writer, List<GridViewColumn> visibleColumns, bool showSelect) {
			writer.AddAttribute(HtmlTextWriterAttribute.Class, "dxgvFooter");
			writer.RenderBeginTag(HtmlTextWriterTag.Tr);
			if(showSelect) {
				writer.RenderBeginTag(HtmlTextWriterTag.Td);
				writer.RenderEndTag();
			}
			foreach(GridViewColumn column in visibleColumns) {
				writer.RenderBeginTag(HtmlTextWriterTag.Td);
				GridViewDataColumn dataColumn = column as GridViewDataColumn;
				if(dataColumn != null)
					foreach(ASPxSummaryItem item in totalSummary)
						if(item.FieldName == dataColumn.FieldName && item.SummaryType != SummaryItemType.None)
							writer.WriteEncodedText(item.SummaryType.ToString() + "=" + Convert.ToString(CalculateSummary(item), CultureInfo.CurrentCulture) + " ");
				writer.RenderEndTag();
			}
			writer.RenderEndTag();
		}
		object CalculateSummary(ASPxSummaryItem item) {
			// Count returns the number of all loaded rows, not just the current page, including
			// rows whose field is null.
			if(item.SummaryType == SummaryItemType.Count)
				return VisibleRowCount;
			decimal sum = 0;
			decimal? min = null, max = null;
			int count = 0;
			foreach(object row in Rows) {
				object value = GetFieldValue(row, item.FieldName);
				// Null values and values that are not IConvertible are skipped. The others are
				// converted to decimal and summed over all rows, not only the current page. Values
				// 2, 5 and null give Sum 7, Min 2, Max 5 and Average 3.5.
				if(value == null || !(value is IConvertible))
					continue;
				decimal number = Convert.ToDecimal(value, CultureInfo.InvariantCulture);
				sum += number;
				min = min == null || number < min ? number : min;
				max = max == null || number > max ? number : max;
				count++;
			}
			switch(item.SummaryType) {
				case SummaryItemType.Sum: return sum;
				case SummaryItemType.Min: return min;
				case SummaryItemType.Max: return max;
				// With no usable values, Sum is 0 while Min, Max and Average are null. Any other
				// summary type also yields null.
				case SummaryItemType.Average: return count == 0 ? (decimal?)null : sum / count;
			}
			return null;
		}
		void RenderPager(HtmlTextWriter writer) {
			// Page numbers are shown 1-based, while PAGE arguments stay 0-based. For page index 1
			// of 3, the pager shows Prev (PAGE|0), a link "1", a bold "2", a link "3", and Next
			// (PAGE|2).
			int pageIndex = Math.Min(PageIndex, PageCount - 1);
			writer.AddAttribute(HtmlTextWriterAttribute.Class, "dxgvPager");
			writer.RenderBeginTag(HtmlTextWriterTag.Div);
			if(pageIndex > 0) {
				writer.AddAttribute(HtmlTextWriterAttribute.Href, GetPostBack("PAGE|" + (pageIndex - 1).ToString(CultureInfo.InvariantCulture)));
				writer.RenderBeginTag(HtmlTextWriterTag.A);
				writer.WriteEncodedText(ASPxGridViewLocalizer.GetString(ASPxGridViewStringId.Pager_PrevPage));
				writer.RenderEndTag();
				writer.Write(" ");
			}
			for(int i = 0; i < PageCount; i++) {
				if(i == pageIndex) {
					writer.AddAttribute(HtmlTextWriterAttribute.Class, "dxgvCurrentPage");
					writer.RenderBeginTag(HtmlTextWriterTag.B);
					writer.Write((i + 1).ToString(CultureInfo.InvariantCulture));
					writer.RenderEndTag();
				}
				else {
					writer.AddAttribute(HtmlTextWriterAttribute.Href, GetPostBack("PAGE|" + i.ToString(CultureInfo.InvariantCulture)));
					writer.RenderBeginTag(HtmlTextWriterTag.A);
					writer.Write((i + 1).ToString(CultureInfo.InvariantCulture));
					writer.RenderEndTag();
				}
				writer.Write(" ");
			}
			if(pageIndex < PageCount - 1) {
				writer.AddAttribute(HtmlTextWriterAttribute.Href, GetPostBack("PAGE|" + (pageIndex + 1).ToString(CultureInfo.InvariantCulture)));
				writer.RenderBeginTag(HtmlTextWriterTag.A);
				writer.WriteEncodedText(ASPxGridViewLocalizer.GetString(ASPxGridViewStringId.Pager_NextPage));
				writer.RenderEndTag();
			}
			writer.RenderEndTag();
		}
		protected override void AddClientObjectProperties(StringBuilder script) {
			// The postback reference is built with the quoted placeholder 'ARG', and the
			// placeholder is then replaced with the JavaScript parameter arg. The client-side
			// postBack(arg) therefore posts whatever command text it is given.
			script.Append("window['" + ClientID + "'].postBack=function(arg){" + (Page == null ? "" : Page.ClientScript.GetPostBackEventReference(this, "ARG").Replace("'ARG'", "arg")) + ";};");
			if(Page != null)
				script.Append("window['" + ClientID + "'].callback=function(arg){" + GetCallbackReference("arg") + ";};");
		}
	}
}
