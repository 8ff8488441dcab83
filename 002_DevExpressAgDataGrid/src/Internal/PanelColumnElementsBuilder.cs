/*
 * Refills a panel with one element per column, with each subclass choosing the element. Cells get
 * a new element bound to a row, the header row and totals use the column's own header or total
 * cell, and the group panel gets new headers. BuildElements clears the panel and adds the elements
 * in the list's order, so the panel mirrors the column list at the time of the call.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using DevExpress.AgCore;

namespace DevExpress.AgDataGrid.Internal {
    /// <summary>
    /// Fills a panel with one element per column, in the columns' order.
    /// </summary>
    public abstract class PanelColumnElementsBuilderBase {
        readonly IList<AgDataGridColumn> columns;
        readonly Panel panel;
        protected PanelColumnElementsBuilderBase(IList<AgDataGridColumn> columns, Panel panel) {
            this.columns = columns;
            this.panel = panel;
        }
        protected IList<AgDataGridColumn> Columns { get { return columns; } }
        protected Panel Panel { get { return panel; } }
        protected abstract FrameworkElement CreateElement(AgDataGridColumn column);
        public void BuildElements() {
            // Runs the same build without an element for an empty column list.
            BuildElements(null);
        }
        /// <summary>
        /// Without columns the panel shows emptyElement, when one is given.
        /// </summary>
        public virtual void BuildElements(UIElement emptyElement) {
            if(panel == null) return;
            // Clearing first means every call replaces whatever the panel held, a previous
            // emptyElement included.
            panel.Children.Clear();
            foreach(AgDataGridColumn column in columns) {
                FrameworkElement element = CreateElement(column);
                // Header and total-cell elements are kept by the column, so they may still belong
                // to another panel, and an element can have only one parent.
                element.RemoveFromVisualTree();
                // All elements share index 0, so an OrderPanelBase shows them in Children order.
                // Any negative index left from earlier use no longer hides them.
                OrderPanelBase.SetVisibleIndex(element, 0);
                panel.Children.Add(element);
            }
            // emptyElement is added only when the list is empty. When there are columns, it is
            // left out.
            if(columns.Count == 0 && emptyElement != null)
                panel.Children.Add(emptyElement);
        }
    }
    public class PanelColumnCellsBuilder : PanelColumnElementsBuilderBase {
        readonly AgDataGridRow row;
        public PanelColumnCellsBuilder(AgDataGridRow row, IList<AgDataGridColumn> columns, Panel panel)
            : base(columns, panel) {
            this.row = row;
        }
        protected override FrameworkElement CreateElement(AgDataGridColumn column) {
            // Each cell gets the row's owner and handle, and cells are created anew on every
            // build.
            return new AgDataGridCell(column, row.Owner, row.Handle);
        }
    }
    public class PanelColumnHeadersBuilder : PanelColumnElementsBuilderBase {
        public PanelColumnHeadersBuilder(IList<AgDataGridColumn> columns, Panel panel) : base(columns, panel) { }
        protected override FrameworkElement CreateElement(AgDataGridColumn column) {
            // The header's content is reset to the column's text on every build.
            column.HeaderControl.Content = column.ToString();
            return column.HeaderControl;
        }
    }
    /// <summary>
    /// The group panel gets headers of its own for the grouped columns.
    /// </summary>
    public class PanelGroupColumnHeadersBuilder : PanelColumnElementsBuilderBase {
        public PanelGroupColumnHeadersBuilder(IList<AgDataGridColumn> columns, Panel panel) : base(columns, panel) { }
        protected override FrameworkElement CreateElement(AgDataGridColumn column) {
            // A separate header object is made, so the grid's own column header stays in its
            // panel.
            return new AgDataGridColumnHeader(column) { Margin = new Thickness(2) };
        }
    }
    public class PanelTotalBuilder : PanelColumnElementsBuilderBase {
        public PanelTotalBuilder(IList<AgDataGridColumn> columns, Panel panel) : base(columns, panel) { }
        protected override FrameworkElement CreateElement(AgDataGridColumn column) {
            return column.TotalCellControl;
        }
    }
}
