/*
 * A column's total-summary cell: a left click opens an auto-hide window at the click point that
 * lists summary types, built from the column's TotalSummaryList and UnavailableList. When that
 * window closes, the chosen types are written back to the column through ApplyTotalSelection. Its
 * measured size is rounded up to whole units.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using DevExpress.AgCore;
using System.Collections.Generic;
using DevExpress.AgData;

namespace DevExpress.AgDataGrid
{
    public class AgDataGridTotalCell : AgColumnCellBase
    {
        AgVeil veil;
        public AgDataGridTotalCell(AgDataGridColumn column)
            : base(column)
        {
            veil = new AgVeil();
            DefaultStyleKey = typeof(AgDataGridTotalCell);
            MouseLeftButtonDown += (d, e) =>
            {
                // GetPosition(null) gives the click point relative to the application's root, and
                // the window is placed at that point.
                ShowSelectTotalListWindow(e.GetPosition(null));
            };
        }

        public void ShowSelectTotalListWindow(Point position)
        {
            AgAutoHideWindow win = new AgAutoHideWindow();
            var total = new AgDataGridTotalSelection(win, Column.TotalSummaryList, Column.UnavailableList);
            win.HorizontalContentAlignment = HorizontalAlignment.Left;
            win.VerticalContentAlignment = VerticalAlignment.Top;
            win.Content = total;
            win.Left = position.X;
            win.Top = position.Y;
            win.ShowDialog();
            win.Closed += (d, e) =>
            {
                ApplyTotalSelection(total.GetSummaryInfo());
            };
        }
        protected override System.Windows.Size MeasureOverride(Size availableSize)
        {
            Size size = base.MeasureOverride(availableSize);
            // Each dimension is rounded up, so a measured 40.3 × 18.6 becomes 41 × 19.
            size = new Size(Math.Ceiling(size.Width), Math.Ceiling(size.Height));
            return size;
        }
        public void ApplyTotalSelection(List<SummaryItemType> items)
        {
            Column.TotalSummaryList = items;
        }
    }
}
