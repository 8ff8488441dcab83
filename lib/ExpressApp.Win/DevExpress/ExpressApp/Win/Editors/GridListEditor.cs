/*
 * Builds a read-only DataGridView in CreateControlsCore and binds it once to a BindingSource whose
 * data source AssignDataSourceToControl swaps. Grid events are forwarded to the base list editor's
 * selection, focus and process-item notifications. Each cell format first raises
 * ObjectConditionalFormatting for colours, then turns enums, booleans and referenced objects into
 * text. The grid stays null until CreateControlsCore runs, which is why FocusedObject and
 * GetSelectedObjects check it.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using DevExpress.ExpressApp.DC;
using DevExpress.ExpressApp.Editors;
using DevExpress.ExpressApp.Utils;

namespace DevExpress.ExpressApp.Win.Editors {
	// A list editor on a plain grid: a column per model column, rows bound to the objects; a
	// double click or Enter opens the focused object.
	public class GridListEditor : ListEditor, ISupportConditionalFormatting {
		private DataGridView grid;
		/// <summary>
		/// A single binding source for the editor's whole life lets the grid stay bound while the
		/// list behind it changes.
		/// </summary>
		private readonly BindingSource bindingSource = new BindingSource();
		public GridListEditor(DictionaryNode info) : base(info) { }
		protected override object CreateControlsCore() {
			grid = new DataGridView();
			grid.Name = "grid";
			// Columns come only from the model column nodes below, not from the bound type's
			// properties.
			grid.AutoGenerateColumns = false;
			grid.ReadOnly = true;
			grid.AllowUserToAddRows = false;
			grid.AllowUserToDeleteRows = false;
			grid.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
			grid.MultiSelect = true;
			grid.RowHeadersVisible = false;
			grid.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
			foreach(DictionaryNode column in GetColumnsInfo()) {
				DataGridViewTextBoxColumn gridColumn = new DataGridViewTextBoxColumn();
				gridColumn.Name = column.GetAttributeValue("ID");
				gridColumn.DataPropertyName = column.GetAttributeValue("PropertyName");
				// A column without a Caption attribute shows its property name.
				gridColumn.HeaderText = column.GetAttributeValue("Caption", gridColumn.DataPropertyName);
				grid.Columns.Add(gridColumn);
			}
			grid.CellFormatting += Grid_CellFormatting;
			grid.SelectionChanged += delegate { OnSelectionChanged(); };
			grid.CurrentCellChanged += delegate { OnFocusedObjectChanged(); };
			grid.CellDoubleClick += delegate(object sender, DataGridViewCellEventArgs e) {
				// A double click on the header row has index -1 and is ignored.
				if(e.RowIndex >= 0) {
					OnProcessSelectedItem();
				}
			};
			grid.KeyDown += delegate(object sender, KeyEventArgs e) {
				if(e.KeyCode == Keys.Enter) {
					// Marking the key handled stops the grid's own Enter handling, which would
					// otherwise move to the next row.
					e.Handled = true;
					OnProcessSelectedItem();
				}
			};
			grid.DataSource = bindingSource;
			return grid;
		}
		public event EventHandler<ObjectConditionalFormattingEventArgs> ObjectConditionalFormatting;
		// The row's object colours the cell by its rules for the cell's property.
		private void ApplyConditionalFormatting(DataGridViewCellFormattingEventArgs e) {
			// Nothing is coloured when no handler is attached or the row index lies outside the
			// rows.
			if(ObjectConditionalFormatting == null || e.RowIndex < 0 || e.RowIndex >= grid.Rows.Count) {
				return;
			}
			ObjectConditionalFormattingEventArgs args = new ObjectConditionalFormattingEventArgs(grid.Rows[e.RowIndex].DataBoundItem, grid.Columns[e.ColumnIndex].DataPropertyName);
			ObjectConditionalFormatting(this, args);
			System.Drawing.Color color;
			// Colours are looked up by the name of the target enum member, and each colour that is
			// found is set on its own.
			if(args.ColorSet != null && args.ColorSet.TryGetTargetColor(ColorHighlightingTarget.BackColor.ToString(), out color)) {
				e.CellStyle.BackColor = color;
			}
			if(args.ColorSet != null && args.ColorSet.TryGetTargetColor(ColorHighlightingTarget.FontColor.ToString(), out color)) {
				e.CellStyle.ForeColor = color;
			}
		}
		// A referenced object shows its default property.
		private void Grid_CellFormatting(object sender, DataGridViewCellFormattingEventArgs e) {
			ApplyConditionalFormatting(e);
			// Order matters: enums show their caption and booleans their caption text. Strings,
			// primitives, dates, decimals and null keep the grid's own formatting, and only other
			// objects reach the default-member lookup.
			if(e.Value != null && e.Value.GetType().IsEnum) {
				e.Value = new EnumDescriptor(e.Value.GetType()).GetCaption(e.Value);
				e.FormattingApplied = true;
				return;
			}
			if(e.Value is bool) {
				e.Value = CaptionHelper.GetBoolText((bool)e.Value);
				e.FormattingApplied = true;
				return;
			}
			if(e.Value == null || e.Value is string || e.Value.GetType().IsPrimitive || e.Value is DateTime || e.Value is decimal) {
				return;
			}
			// Example: a referenced object whose type has a default member shows that member's
			// value as text, or an empty string when the value is null; with no default member,
			// the grid formats the object itself.
			IMemberInfo defaultMember = XafTypesInfo.Instance.FindTypeInfo(e.Value.GetType()).DefaultMember;
			if(defaultMember != null) {
				object value = defaultMember.GetValue(e.Value);
				e.Value = value != null ? value.ToString() : string.Empty;
				e.FormattingApplied = true;
			}
		}
		// The current cell moves to the first row first: its row may be gone from the new data.
		protected override void AssignDataSourceToControl(IList dataSource) {
			bindingSource.Position = 0;
			// A null list is replaced by typeof(object), which leaves the binding source with an
			// empty list, so the grid shows no rows.
			bindingSource.DataSource = dataSource != null ? (object)dataSource : typeof(object);
			// The false argument means the item type's properties are not read again; only the
			// values are refreshed.
			bindingSource.ResetBindings(false);
		}
		public DataGridView Grid {
			get { return grid; }
		}
		public override object FocusedObject {
			get { return grid != null && grid.CurrentRow != null ? grid.CurrentRow.DataBoundItem : null; }
			set {
				if(grid == null) {
					return;
				}
				foreach(DataGridViewRow row in grid.Rows) {
					// Matching is by reference. When the item is on several rows, the last of them
					// gets the current cell, and in a grid with no columns the current cell never
					// moves.
					if(row.DataBoundItem == value && grid.Columns.Count > 0) {
						grid.CurrentCell = row.Cells[0];
					}
				}
			}
		}
		public override IList GetSelectedObjects() {
			ArrayList result = new ArrayList();
			if(grid != null) {
				foreach(DataGridViewRow row in grid.SelectedRows) {
					result.Add(row.DataBoundItem);
				}
				// When no whole rows are selected, the focused object alone is returned; the
				// result is empty only when nothing is focused either.
				if(result.Count == 0 && FocusedObject != null) {
					result.Add(FocusedObject);
				}
			}
			return result;
		}
		public override void Refresh() {
			// Reads the item values again without changing the list.
			bindingSource.ResetBindings(false);
		}
	}
}
