/*
 * Provides the naming containers that grid templates are instantiated in. Each holds the grid, the
 * row object and its visible index, and exposes them through IDataItemContainer so data-binding
 * expressions can read Container.DataItem and the index. Header and status-bar containers have no
 * row, so they pass null and -1. Cell containers add the column, and Text turns the column's field
 * value into display text.
 */
using System;
using System.Globalization;
using System.Web.UI;

namespace DevExpress.Web.ASPxGridView {
	public abstract class GridViewTemplateContainerBase : Control, INamingContainer, IDataItemContainer {
		protected GridViewTemplateContainerBase(ASPxGridView grid, object dataItem, int visibleIndex) {
			Grid = grid;
			DataItem = dataItem;
			VisibleIndex = visibleIndex;
		}
		public ASPxGridView Grid { get; private set; }
		public object DataItem { get; private set; }
		public int VisibleIndex { get; private set; }
		/// <summary>
		/// DataItemIndex and DisplayIndex are not tracked separately; both report the grid's
		/// visible index.
		/// </summary>
		int IDataItemContainer.DataItemIndex {
			get { return VisibleIndex; }
		}
		int IDataItemContainer.DisplayIndex {
			get { return VisibleIndex; }
		}
	}
	public class GridViewDataItemTemplateContainer : GridViewTemplateContainerBase {
		public GridViewDataItemTemplateContainer(ASPxGridView grid, object row, int visibleIndex, GridViewDataColumn column)
			: base(grid, row, visibleIndex) {
			Column = column;
		}
		public GridViewDataColumn Column { get; private set; }
		/// <summary>
		/// The cell's value as text.
		/// </summary>
		public string Text {
			get {
				// Gives "" when there is no column, the column has no field name, or the value
				// read is null. Otherwise the value is formatted with the current culture, so
				// 1234.5 under a German culture reads "1234,5".
				object value = Column == null || String.IsNullOrEmpty(Column.FieldName) ? null : ASPxGridView.GetFieldValue(DataItem, Column.FieldName);
				return value == null ? "" : Convert.ToString(value, CultureInfo.CurrentCulture);
			}
		}
	}
	/// <summary>
	/// Adds nothing to the data cell container, so edit templates get a type of their own with the
	/// same members.
	/// </summary>
	public class GridViewEditItemTemplateContainer : GridViewDataItemTemplateContainer {
		public GridViewEditItemTemplateContainer(ASPxGridView grid, object row, int visibleIndex, GridViewDataColumn column)
			: base(grid, row, visibleIndex, column) { }
	}
	public class GridViewGroupRowTemplateContainer : GridViewTemplateContainerBase {
		public GridViewGroupRowTemplateContainer(ASPxGridView grid, object row, int visibleIndex, GridViewDataColumn column, object keyValue, string groupText, string summaryText)
			: base(grid, row, visibleIndex) {
			// Key, group text and summary text are stored exactly as the caller passes them;
			// nothing here computes them.
			Column = column;
			KeyValue = keyValue;
			GroupText = groupText;
			SummaryText = summaryText;
		}
		public GridViewDataColumn Column { get; private set; }
		public object KeyValue { get; private set; }
		public string GroupText { get; private set; }
		public string SummaryText { get; private set; }
	}
	public class GridViewHeaderTemplateContainer : GridViewTemplateContainerBase {
		public GridViewHeaderTemplateContainer(ASPxGridView grid, GridViewColumn column)
			: base(grid, null, -1) {
			Column = column;
		}
		public GridViewColumn Column { get; private set; }
	}
	public class GridViewPreviewRowTemplateContainer : GridViewTemplateContainerBase {
		public GridViewPreviewRowTemplateContainer(ASPxGridView grid, object row, int visibleIndex)
			: base(grid, row, visibleIndex) { }
	}
	public class GridViewStatusBarTemplateContainer : GridViewTemplateContainerBase {
		public GridViewStatusBarTemplateContainer(ASPxGridView grid)
			: base(grid, null, -1) { }
	}
}
