/*
 * A content cell sized to its column: when the column's actual width is positive, content is
 * measured within that width and the cell reports exactly that width; otherwise the content is
 * measured freely. The reported height is rounded up to a whole number, and the column width used
 * is remembered for InvalidateMeasureEx.
 */
using System;
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using DevExpress.AgDataGrid.UIAutomation;
using DevExpress.AgCore;

namespace DevExpress.AgDataGrid {
    public class AgColumnCellBase : ContentControl, IFrameworkElement {
        AgDataGridColumn column;
        double prevColumnWidth = double.NaN;
        public AgColumnCellBase(AgDataGridColumn column) {
            if(column == null) throw new ArgumentNullException("column");
            this.column = column;
        }
        public AgDataGridColumn Column { get { return column; } }
        protected virtual double ColumnWidth { get { return Column.ActualWidth; } }
        protected override Size MeasureOverride(Size availableSize) {
            Size desiredSize;
            if(ColumnWidth > 0) {
                desiredSize = base.MeasureOverride(new Size(ColumnWidth, availableSize.Height));
                desiredSize.Width = ColumnWidth;
            } else {
                desiredSize = base.MeasureOverride(availableSize);
            }
            prevColumnWidth = ColumnWidth;
            // Rounds up, so a height of 20.3 becomes 21.
            desiredSize.Height = Math.Ceiling(desiredSize.Height);
            return desiredSize;
        }
        Size IFrameworkElement.Measure(Size availableSize) {
            return MeasureOverride(availableSize);
        }
        void IFrameworkElement.InvalidateMeasureEx() {
            // The stored width starts as NaN, which never compares equal, so the first call before
            // any measure always invalidates; later calls invalidate only after a width change.
            if(ColumnWidth != prevColumnWidth)
                InvalidateMeasure();
        }
        protected override AutomationPeer OnCreateAutomationPeer() {
            return new AgFrameworkElementAutomationPeer(this);
        }
    }    
}
