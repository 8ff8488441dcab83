/*
 * Carries the criteria produced by a filter box and a flag saying whether it should be applied.
 * Both values are fixed at construction and passed to SelectedItemsChanged subscribers.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using DevExpress.Data.Filtering;

namespace DevExpress.AgDataGrid
{
    public class FilterBoxSelectionChangedEventArgs : EventArgs
    {
        public CriteriaOperator FilterCriteria { get; private set; }
        public bool IsApplyFilter { get; private set; }
        public FilterBoxSelectionChangedEventArgs(CriteriaOperator filterCriteria, bool isApplyFilter)
        {
            FilterCriteria = filterCriteria;
            IsApplyFilter = isApplyFilter;
        }
    }
}
