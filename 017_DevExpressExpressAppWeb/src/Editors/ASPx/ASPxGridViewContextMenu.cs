/*
 * Row action columns are added once the list editor's controls exist. CreateActionItems only
 * subscribes to ControlsCreated, and that handler inserts the columns and hooks RowClick. Each
 * column's template turns its link into a grid postback whose argument names the column and the
 * row. Grid_RowClick parses that argument, selects and focuses the row, and runs the action.
 * Dispose detaches both handlers and disposes the containers.
 */
using System;
using System.Globalization;
using System.Web.UI;
using DevExpress.ExpressApp.Actions;
using DevExpress.ExpressApp.Editors;
using DevExpress.ExpressApp.Templates;
using DevExpress.ExpressApp.Web.Controls;
using DevExpress.Web.ASPxEditors;
using DevExpress.Web.ASPxGridView;

namespace DevExpress.ExpressApp.Web.Editors.ASPx {
	/// <summary>
	/// The row actions of an ASPx grid list: an action column per shown row action ahead of the
	/// data columns; a click on a row's link selects that row alone and runs the action.
	/// </summary>
	public class ASPxGridViewContextMenu : ListEditorContextMenuBase<ASPxGridViewContextMenuActionContainer> {
		/// <summary>
		/// Postback arguments from action links have the form "ACTION|&lt;column index&gt;|&lt;row
		/// visible index&gt;", for example "ACTION|0|3". Grid_RowClick ignores any argument without
		/// this prefix.
		/// </summary>
		public const string ActionArgumentPrefix = "ACTION|";
		readonly ASPxGridListEditor editor;
		ASPxGridControl grid;
		public ASPxGridViewContextMenu(ASPxGridListEditor editor) : base(editor) {
			this.editor = editor;
		}
		public override void CreateActionItems(IFrameTemplate parent, ListView context, System.Collections.Generic.ICollection<IActionContainer> contextContainers) {
			// Removing the handler before adding it keeps a single subscription when
			// CreateActionItems runs more than once.
			editor.ControlsCreated -= Editor_ControlsCreated;
			editor.ControlsCreated += Editor_ControlsCreated;
			base.CreateActionItems(parent, context, contextContainers);
		}
		void Editor_ControlsCreated(object sender, EventArgs e) {
			// The handler detaches itself, so action columns are inserted only on the first
			// ControlsCreated.
			editor.ControlsCreated -= Editor_ControlsCreated;
			grid = editor.Grid;
			int index = 0;
			foreach(ASPxGridViewContextMenuActionContainer container in Containers) {
				foreach(ActionBase action in container.Actions) {
					// Only simple actions get a column, because Grid_RowClick casts the column's
					// action to SimpleAction to execute it.
					if(action is SimpleAction && IsActionVisibleInContextMenu(ProcessSelectedItemAction, action)) {
						GridViewDataActionColumn column = new GridViewDataActionColumn();
						column.Action = action;
						column.Caption = "";
						// The index counts across all containers, so action columns take positions
						// 0, 1, 2… in container-then-action order, ahead of the data columns.
						column.VisibleIndex = index;
						// The wrapper keeps the column's own template and adjusts the link that
						// template creates.
						column.DataItemTemplate = new RowActionTemplate(this, column.DataItemTemplate);
						grid.Columns.Insert(index++, column);
					}
				}
			}
			grid.RowClick += Grid_RowClick;
		}
		void Grid_RowClick(object sender, RowClickEventArgs e) {
			// A null argument becomes empty, fails the prefix test and is ignored.
			string argument = e.Args ?? string.Empty;
			if(!argument.StartsWith(ActionArgumentPrefix, StringComparison.Ordinal)) {
				return;
			}
			string[] parts = argument.Substring(ActionArgumentPrefix.Length).Split('|');
			// The column index refers to the grid's columns as they were when the link was built.
			// A non-numeric part makes Int32.Parse throw.
			GridViewDataActionColumn column = grid.Columns[Int32.Parse(parts[0], CultureInfo.InvariantCulture)] as GridViewDataActionColumn;
			int visibleIndex = Int32.Parse(parts[1], CultureInfo.InvariantCulture);
			// Handled is set before the checks, so even a click whose column or row can no longer
			// be found is consumed here.
			e.Handled = true;
			// The column is null when the index now points at a non-action column, and GetRow is
			// null when no row has that visible index.
			if(column != null && grid.GetRow(visibleIndex) != null) {
				grid.Selection.UnselectAll();
				grid.Selection.SelectRow(visibleIndex);
				// The clicked row becomes the only selected row and the focused object before the
				// action runs.
				editor.FocusedObject = grid.GetRow(visibleIndex);
				// The action runs only if it is both active and enabled at click time; otherwise
				// the row is just selected.
				if(column.Action.Active.ResultValue && column.Action.Enabled.ResultValue) {
					((SimpleAction)column.Action).DoExecute();
					// The grid's rows were read at load; the action may have changed them.
					grid.DataBind();
				}
			}
		}
		public override void Dispose() {
			editor.ControlsCreated -= Editor_ControlsCreated;
			if(grid != null) {
				grid.RowClick -= Grid_RowClick;
				grid = null;
			}
			foreach(ASPxGridViewContextMenuActionContainer container in Containers) {
				container.Dispose();
			}
			base.Dispose();
		}
		// The column's own template makes the link; this one shows it on the rows the action
		// serves and points it at the row.
		class RowActionTemplate : ITemplate {
			readonly ASPxGridViewContextMenu owner;
			readonly ITemplate template;
			public RowActionTemplate(ASPxGridViewContextMenu owner, ITemplate template) {
				this.owner = owner;
				this.template = template;
			}
			public void InstantiateIn(Control container) {
				template.InstantiateIn(container);
				// The casts assume this template is used only as the data item template of a
				// GridViewDataActionColumn.
				GridViewDataItemTemplateContainer cell = (GridViewDataItemTemplateContainer)container;
				GridViewDataActionColumn column = (GridViewDataActionColumn)cell.Column;
				ASPxHyperLink link = container.Controls.Count > 0 ? container.Controls[0] as ASPxHyperLink : null;
				// The whole cell is hidden for rows where the action does not apply, as
				// GetRowActionActivity reports for that row's data item.
				container.Visible = owner.GetRowActionActivity(column.Action, cell.DataItem);
				// Building a postback hyperlink needs the page's ClientScript, so links are left
				// untouched while the grid has no page.
				if(link != null && cell.Grid.Page != null) {
					link.Attributes["testaction"] = column.Action.Caption;
					// The column index is looked up at render time, matching how Grid_RowClick
					// reads grid.Columns.
					link.NavigateUrl = cell.Grid.Page.ClientScript.GetPostBackClientHyperlink(cell.Grid, ActionArgumentPrefix
						+ cell.Grid.Columns.IndexOf(column).ToString(CultureInfo.InvariantCulture) + "|" + cell.VisibleIndex.ToString(CultureInfo.InvariantCulture));
					if(ConfirmationsHelper.IsConfirmationsEnabled && !string.IsNullOrEmpty(column.Action.ConfirmationMessage)) {
						// The onclick handler returns the confirmation script's result; a false
						// result cancels the link's postback.
						link.Attributes["onclick"] = "return " + ConfirmationsHelper.GetConfirmationScript(column.Action.ConfirmationMessage) + ";";
					}
				}
			}
		}
	}
}
