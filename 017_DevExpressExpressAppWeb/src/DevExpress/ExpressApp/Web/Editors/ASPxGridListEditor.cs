/*
 * Drives a list view's grid through the ASP.NET postback cycle. CreateControlsCore builds the grid
 * from the collection source's key member and the model's sorted columns, and wires client events
 * that send row clicks and selection changes to the server. On the server, a selection change
 * collects the ticked rows and makes the first one the focused object. During a callback it also
 * asks SelectionChangedCallback subscribers for a script, which travels back in a JS property and
 * runs on the client's EndCallback. Setup must run before CreateControlsCore, because building the
 * columns reads the collection source.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DevExpress.ExpressApp.Actions;
using DevExpress.ExpressApp.Editors;
using DevExpress.ExpressApp.NodeWrappers;
using DevExpress.ExpressApp.Templates;
using DevExpress.ExpressApp.Web.TestScripts;

namespace DevExpress.ExpressApp.Web.Editors.ASPx {
	/// <summary>
	/// A list view's grid on the suite's grid control: a column per shown model column (with the
	/// data item templates of the member's type), sorting and paging by the grid, a check box per
	/// row to select it (a tick calls back, and the callback brings the scripts that update the actions),
	/// a row click that opens the object, and the row actions (ASPxGridViewContextMenu).
	/// </summary>
	public partial class ASPxGridListEditor : ListEditor, IComplexListEditor, ITestable, ISupportSelectionChangedCallback {
		CollectionSourceBase collectionSource;
		ASPxGridControl grid;
		object focusedObject;
		ASPxGridViewContextMenu contextMenu;
		public ASPxGridListEditor(DictionaryNode info) : base(info) { }
		public void Setup(CollectionSourceBase collectionSource, XafApplication application) {
			this.collectionSource = collectionSource;
		}
		public ASPxGridControl Grid {
			get { return grid; }
		}
		protected override object CreateControlsCore() {
			grid = new ASPxGridControl();
			grid.ID = "Grid";
			grid.ShowSelectCheckbox = true;
			// The page size comes from the model node's PageSize attribute, or 10 rows when the
			// node has none.
			grid.SettingsPager.PageSize = Info.GetAttributeIntValue("PageSize", 10);
			// Only a class with a key member gives the grid a key field name.
			if(collectionSource.ObjectTypeInfo.KeyMember != null) {
				grid.KeyFieldName = collectionSource.ObjectTypeInfo.KeyMember.Name;
			}
			// Columns are added in the model's sorted order, so the grid's column order follows
			// SortedItems.
			foreach(ColumnInfoNodeWrapper columnInfo in UserModel.Columns.SortedItems) {
				GridViewDataTextColumnWithInfo column = new GridViewDataTextColumnWithInfo(columnInfo, new ASPxGridViewDefaultColumnTemplatesFactory(columnInfo, collectionSource));
				grid.Columns.Add(column);
				column.ApplyInfo();
			}
			// Setting processOnServer makes both client events reach the server, where
			// Grid_RowClick and Grid_SelectionChanged handle them.
			grid.ClientSideEvents.RowClick = "function(s, e) { e.processOnServer = true; }";
			grid.ClientSideEvents.SelectionChanged = "function(s, e) { e.processOnServer = true; }";
			// The script the server put in cpSelectionChangedScript is evaluated in the browser;
			// when the server set none, nothing runs.
			grid.ClientSideEvents.EndCallback = "function(s, e) { if(s.cpSelectionChangedScript) eval(s.cpSelectionChangedScript); }";
			grid.SelectionChanged += Grid_SelectionChanged;
			grid.RowClick += Grid_RowClick;
			return grid;
		}
		void Grid_SelectionChanged(object sender, EventArgs e) {
			// The first ticked row is the view's current object (what a lookup window's OK accepts).
			IList selected = GetSelectedObjects();
			FocusedObject = selected.Count > 0 ? selected[0] : null;
			OnSelectionChanged();
			// The script can only reach the browser through a callback's JS properties, so it is
			// requested only during a callback that has a subscriber; a full postback skips it.
			if(grid.Page != null && grid.Page.IsCallback && SelectionChangedCallback != null) {
				SelectionChangedCallbackEventArgs args = new SelectionChangedCallbackEventArgs();
				SelectionChangedCallback(this, args);
				grid.JSProperties["cpSelectionChangedScript"] = args.ResultScript;
			}
		}
		void Grid_RowClick(object sender, RowClickEventArgs e) {
			string argument = e.Args ?? string.Empty;
			// Arguments look like "ROWCLICK|<visible index>": for "ROWCLICK|3" the text after the
			// nine-character prefix is "3", so row 3 becomes the focused object and is processed.
			// Other arguments are left unhandled.
			if(argument.StartsWith("ROWCLICK|", StringComparison.Ordinal)) {
				FocusedObject = grid.GetRow(Int32.Parse(argument.Substring(9), System.Globalization.CultureInfo.InvariantCulture));
				OnProcessSelectedItem();
				e.Handled = true;
			}
		}
		protected override void AssignDataSourceToControl(IList dataSource) {
			if(grid != null) {
				grid.DataSource = dataSource;
			}
		}
		public override object FocusedObject {
			get { return focusedObject; }
			set {
				// Only a different object raises the change event, so ticking another row while
				// the same first row stays selected raises nothing.
				if(focusedObject != value) {
					focusedObject = value;
					OnFocusedObjectChanged();
				}
			}
		}
		public override IList GetSelectedObjects() {
			List<object> result = new List<object>();
			if(grid != null) {
				// Walks the visible rows in order and collects each selected one; the list is
				// empty before the grid is created and after BreakLinksToControls.
				for(int i = 0; i < grid.VisibleRowCount; i++) {
					if(grid.Selection.IsRowSelected(i)) {
						result.Add(grid.GetRow(i));
					}
				}
			}
			return result;
		}
		public override IContextMenuTemplate ContextMenuTemplate {
			get {
				// Created once, on first request, and reused until BreakLinksToControls disposes
				// it.
				if(contextMenu == null) {
					contextMenu = new ASPxGridViewContextMenu(this);
				}
				return contextMenu;
			}
		}
		public override void Refresh() {
			if(grid != null) {
				grid.DataBind();
			}
		}
		public override void BreakLinksToControls() {
			if(grid != null) {
				grid.SelectionChanged -= Grid_SelectionChanged;
				grid.RowClick -= Grid_RowClick;
				// With grid null, the data source, selection and refresh members do nothing until
				// controls are created again.
				grid = null;
			}
			if(contextMenu != null) {
				contextMenu.Dispose();
				contextMenu = null;
			}
			base.BreakLinksToControls();
		}
		public string TestCaption {
			get { return Name; }
		}
		public string ClientId {
			get { return grid != null ? grid.ClientID : null; }
		}
		public IJScriptTestControl TestControl {
			get { return new JSGridEditorTestControl(); }
		}
		public event EventHandler<SelectionChangedCallbackEventArgs> SelectionChangedCallback;
	}
}
