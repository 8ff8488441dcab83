/*
 * Defines the column model of the grid and the plain option holders around it. Columns join a grid
 * through GridViewColumnCollection, which sets each column's Grid so that Index can ask that grid
 * for the column's position. The collection also answers lookups by name and builds the ordered
 * list of visible columns. Data columns add a field binding, sort and group positions and
 * per-column switches, from which IsSortable is derived. The remaining classes hold grid-wide
 * settings, summary items, template slots and custom-callback event data, with defaults set in
 * constructors or initializers.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Web.UI;
using System.Web.UI.WebControls;
using DevExpress.Data;

using DevExpress.Web.ASPxClasses;

namespace DevExpress.Web.ASPxGridView {
	public class GridViewColumnSettings {
		/// <summary>
		/// Each switch starts at Default rather than True or False. IsSortable below treats only
		/// False as a refusal, so Default allows sorting there.
		/// </summary>
		public GridViewColumnSettings() {
			AllowAutoFilter = DefaultBoolean.Default;
			AllowAutoFilterTextInputTimer = DefaultBoolean.Default;
			AllowDragDrop = DefaultBoolean.Default;
			AllowGroup = DefaultBoolean.Default;
			AllowHeaderFilter = DefaultBoolean.Default;
			AllowSort = DefaultBoolean.Default;
		}
		public DefaultBoolean AllowAutoFilter { get; set; }
		public DefaultBoolean AllowAutoFilterTextInputTimer { get; set; }
		public DefaultBoolean AllowDragDrop { get; set; }
		public DefaultBoolean AllowGroup { get; set; }
		public DefaultBoolean AllowHeaderFilter { get; set; }
		public DefaultBoolean AllowSort { get; set; }
	}
	public class GridViewEditFormSettings {
		public GridViewEditFormSettings() {
			Visible = DefaultBoolean.Default;
		}
		public DefaultBoolean Visible { get; set; }
	}
	public abstract class GridViewColumn {
		readonly AppearanceStyle cellStyle = new AppearanceStyle();
		readonly AppearanceStyle headerStyle = new AppearanceStyle();
		/// <summary>
		/// Starts at -1, so a column that is never given a position reports -1 even while Visible.
		/// </summary>
		int visibleIndex = -1;
		protected GridViewColumn() {
			Visible = true;
		}
		public ASPxGridView Grid { get; internal set; }
		public string Name { get; set; }
		public string Caption { get; set; }
		public Unit Width { get; set; }
		public bool Visible { get; set; }
		/// <summary>
		/// A negative index also hides the column. A hidden column reports -1 but keeps its stored
		/// index, so showing it again restores the old position. Example: set 3, then set Visible
		/// false, and VisibleIndex reads -1; set Visible true, and it reads 3 again.
		/// </summary>
		public int VisibleIndex {
			get { return Visible ? visibleIndex : -1; }
			set {
				visibleIndex = value;
				Visible = value >= 0;
			}
		}
		public AppearanceStyle CellStyle {
			get { return cellStyle; }
		}
		public AppearanceStyle HeaderStyle {
			get { return headerStyle; }
		}
		public ITemplate HeaderTemplate { get; set; }
		/// <summary>
		/// Asks the owning grid's column list for this column's position, and gives -1 while the
		/// column belongs to no grid.
		/// </summary>
		public int Index {
			get { return Grid == null ? -1 : Grid.Columns.IndexOf(this); }
		}
		/// <summary>
		/// Falls back from Caption to Name to empty text. Only null falls through, so a Caption of
		/// "" is returned as it is.
		/// </summary>
		internal virtual string GetCaption() {
			return Caption ?? Name ?? "";
		}
	}
	/// <summary>
	/// A column showing one field of the rows; its cells come from DataItemTemplate when set.
	/// </summary>
	public class GridViewDataColumn : GridViewColumn {
		readonly GridViewColumnSettings settings = new GridViewColumnSettings();
		readonly GridViewEditFormSettings editFormSettings = new GridViewEditFormSettings();
		UnboundColumnType unboundType = UnboundColumnType.Bound;
		ITemplate dataItemTemplate;
		ITemplate editItemTemplate;
		public GridViewDataColumn() {
			// Both positions start at -1, the value a column has before a sort or group position
			// is assigned.
			SortIndex = -1;
			GroupIndex = -1;
		}
		public GridViewDataColumn(string fieldName) : this() {
			FieldName = fieldName;
		}
		public GridViewDataColumn(string fieldName, string caption) : this(fieldName) {
			Caption = caption;
		}
		public string FieldName { get; set; }
		public int SortIndex { get; set; }
		public ColumnSortOrder SortOrder { get; set; }
		public int GroupIndex { get; set; }
		public GridViewColumnSettings Settings {
			get { return settings; }
		}
		public GridViewEditFormSettings EditFormSettings {
			get { return editFormSettings; }
		}
		public virtual UnboundColumnType UnboundType {
			get { return unboundType; }
			set { unboundType = value; }
		}
		public virtual ITemplate DataItemTemplate {
			get { return dataItemTemplate; }
			set { dataItemTemplate = value; }
		}
		public virtual ITemplate EditItemTemplate {
			get { return editItemTemplate; }
			set { editItemTemplate = value; }
		}
		/// <summary>
		/// A column can sort only when it names a field, its AllowSort is True or Default, and it
		/// is bound. An unbound column never sorts, even with AllowSort True.
		/// </summary>
		internal bool IsSortable {
			get { return !String.IsNullOrEmpty(FieldName) && Settings.AllowSort != DefaultBoolean.False && UnboundType == UnboundColumnType.Bound; }
		}
		/// <summary>
		/// Data columns put FieldName between Caption and Name, so a column with only FieldName
		/// "Price" is captioned "Price".
		/// </summary>
		internal override string GetCaption() {
			return Caption ?? FieldName ?? Name ?? "";
		}
	}
	public class GridViewDataTextColumn : GridViewDataColumn {
	}
	public class GridViewCommandColumn : GridViewColumn {
		public bool ShowSelectCheckbox { get; set; }
	}
	/// <summary>
	/// Keeps the columns in insertion order and gives each added column the grid passed in at
	/// construction.
	/// </summary>
	public class GridViewColumnCollection : IEnumerable {
		readonly ASPxGridView grid;
		readonly List<GridViewColumn> columns = new List<GridViewColumn>();
		internal GridViewColumnCollection(ASPxGridView grid) {
			this.grid = grid;
		}
		public int Count {
			get { return columns.Count; }
		}
		public GridViewColumn this[int index] {
			get { return columns[index]; }
		}
		/// <summary>
		/// The column with this name, field name or caption; null when there is none.
		/// </summary>
		public GridViewColumn this[string name] {
			get {
				// Three separate passes give Name priority over FieldName, and FieldName over
				// Caption, across the whole list. So a later column named "Price" wins over an
				// earlier data column whose FieldName is "Price".
				foreach(GridViewColumn column in columns)
					if(column.Name == name)
						return column;
				foreach(GridViewColumn column in columns)
					if(column is GridViewDataColumn && ((GridViewDataColumn)column).FieldName == name)
						return column;
				foreach(GridViewColumn column in columns)
					if(column.Caption == name)
						return column;
				return null;
			}
		}
		public void Add(GridViewColumn column) {
			// Index reads through Grid, so Grid is set before the column enters the list.
			column.Grid = grid;
			columns.Add(column);
		}
		public void Insert(int index, GridViewColumn column) {
			column.Grid = grid;
			columns.Insert(index, column);
		}
		public void Remove(GridViewColumn column) {
			columns.Remove(column);
		}
		public void Clear() {
			columns.Clear();
		}
		public int IndexOf(GridViewColumn column) {
			return columns.IndexOf(column);
		}
		public IEnumerator GetEnumerator() {
			return columns.GetEnumerator();
		}
		/// <summary>
		/// Returns a new list of the visible columns ordered by VisibleIndex. List.Sort is not
		/// stable, so ties are broken by position in the collection. Example: columns A(2), B(0),
		/// C(2) in that order give B, A, C. A visible column whose index was never set reports -1
		/// and comes first.
		/// </summary>
		internal List<GridViewColumn> GetVisibleColumns() {
			List<GridViewColumn> result = new List<GridViewColumn>();
			foreach(GridViewColumn column in columns)
				if(column.Visible)
					result.Add(column);
			result.Sort(delegate(GridViewColumn a, GridViewColumn b) {
				int compare = a.VisibleIndex.CompareTo(b.VisibleIndex);
				return compare != 0 ? compare : columns.IndexOf(a).CompareTo(columns.IndexOf(b));
			});
			return result;
		}
	}
	public class ASPxSummaryItem {
		public ASPxSummaryItem(string fieldName, SummaryItemType summaryType) {
			FieldName = fieldName;
			SummaryType = summaryType;
		}
		public string FieldName { get; private set; }
		public SummaryItemType SummaryType { get; private set; }
	}
	public class ASPxSummaryItemCollection : IEnumerable {
		readonly List<ASPxSummaryItem> items = new List<ASPxSummaryItem>();
		public int Count {
			get { return items.Count; }
		}
		/// <summary>
		/// Takes the type first and the field second, the reverse of the ASPxSummaryItem
		/// constructor it calls.
		/// </summary>
		public ASPxSummaryItem Add(SummaryItemType summaryType, string fieldName) {
			ASPxSummaryItem item = new ASPxSummaryItem(fieldName, summaryType);
			items.Add(item);
			return item;
		}
		public void Clear() {
			items.Clear();
		}
		public IEnumerator GetEnumerator() {
			return items.GetEnumerator();
		}
	}
	public enum ColumnResizeMode { Disabled, Control, NextColumn }
	/// <summary>
	/// Of these switches, only ShowColumnHeaders starts on.
	/// </summary>
	public class ASPxGridViewSettings {
		public bool ShowFooter { get; set; }
		public bool ShowPreview { get; set; }
		public bool ShowGroupPanel { get; set; }
		public bool ShowStatusBar { get; set; }
		public bool ShowColumnHeaders { get; set; } = true;
	}
	public class ASPxGridViewBehaviorSettings {
		/// <summary>
		/// Starts at Disabled, the first value of the enum. Below it, sorting and multi-selection
		/// start on and focused rows start off.
		/// </summary>
		public ColumnResizeMode ColumnResizeMode { get; set; }
		public bool AllowSort { get; set; } = true;
		public bool AllowFocusedRow { get; set; }
		public bool AllowMultiSelection { get; set; } = true;
	}
	public class ASPxGridViewPagerSettings {
		public ASPxGridViewPagerSettings() {
			// Ten rows per page until changed; the pager itself starts visible.
			PageSize = 10;
		}
		public int PageSize { get; set; }
		public bool Visible { get; set; } = true;
	}
	public class GridViewTemplates {
		public ITemplate DataRow { get; set; }
		public ITemplate PreviewRow { get; set; }
		public ITemplate StatusBar { get; set; }
		public ITemplate GroupRowContent { get; set; }
	}
	public class ASPxGridViewCustomCallbackEventArgs : EventArgs {
		public ASPxGridViewCustomCallbackEventArgs(string parameters) {
			Parameters = parameters;
		}
		public string Parameters { get; private set; }
	}
	public delegate void ASPxGridViewCustomCallbackEventHandler(object sender, ASPxGridViewCustomCallbackEventArgs e);
}
