/*
 * Declares the event-handler shapes for filter-box selection and auto-filter changes, plus enums
 * that pick the auto-filter match condition and whether header and popup filter lists are plain or
 * checked.
 */
using System.Collections.Generic;

using DevExpress.AgData.Filter;
using DevExpress.AgData;
using System.Windows;
using System.Windows.Controls;
using DevExpress.AgCore;

namespace DevExpress.AgDataGrid {
	public delegate void FilterBoxSelectionChangedEventHandler(object sender, FilterBoxSelectionChangedEventArgs e);
	public delegate void AutoFilterChangedEventHandler(object sender, AutoFilterChangedEventArgs args);
	public enum AutoFilterCondition {
		Default,
		Like,
		Equals,
		Contains,
		StartsWith,
	}
	public enum ColumnHeadersFilterMode {
		RegularList,
		CheckedList,
	}
	public enum FilterPopupMode {
		Default,
		List,
		CheckedList,
	}
}
