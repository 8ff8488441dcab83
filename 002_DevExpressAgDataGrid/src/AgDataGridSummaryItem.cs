using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Text;
using System.Windows;
using DevExpress.AgData;

namespace DevExpress.AgDataGrid {
    /// <summary>
    /// A total or group summary of a field. SummaryItem is the data controller's item the grid
    /// made for it on its last refresh; Value is what that item computed.
    /// </summary>
    public class AgDataGridSummaryItem : AgDataGridOwnedObject {
        string fieldName;
        SummaryItemType summaryType = SummaryItemType.Count;
        public string FieldName {
            get { return fieldName; }
            set {
                if(fieldName == value) return;
                fieldName = value;
                OnChanged();
            }
        }
        public SummaryItemType SummaryType {
            get { return summaryType; }
            set {
                if(summaryType == value) return;
                summaryType = value;
                OnChanged();
            }
        }
        public SummaryItem SummaryItem { get; set; }
        public object Value { get { return SummaryItem != null ? SummaryItem.SummaryValue : null; } }
        void OnChanged() {
            IAgDataGridSummaryOwner owner = Grid;
            if(owner != null) owner.OnSummaryItemChanged();
        }
        internal static string FormatValue(SummaryItemType type, object value) {
            string text = value is IFormattable ? ((IFormattable)value).ToString(type == SummaryItemType.Average ? "0.##" : null, CultureInfo.CurrentCulture) : Convert.ToString(value, CultureInfo.CurrentCulture);
            return type + "=" + text;
        }
        public override string ToString() {
            return FormatValue(SummaryType, Value);
        }
    }
    public class AgDataGridSummaryItemsList : ObservableCollection<AgDataGridSummaryItem> {
        public List<SummaryItemType> GetSummaryItemTypesList(string fieldName) {
            var result = new List<SummaryItemType>();
            foreach(AgDataGridSummaryItem item in this)
                if(item.FieldName == fieldName && !result.Contains(item.SummaryType)) result.Add(item.SummaryType);
            return result;
        }
        /// <summary>
        /// Leaves the field exactly the given summary types: drops the others and adds the missing ones.
        /// </summary>
        public void SetSummaryList(string fieldName, List<SummaryItemType> types) {
            for(int i = Count - 1; i >= 0; i--)
                if(this[i].FieldName == fieldName && !types.Contains(this[i].SummaryType)) RemoveAt(i);
            List<SummaryItemType> present = GetSummaryItemTypesList(fieldName);
            foreach(SummaryItemType type in types)
                if(!present.Contains(type)) Add(new AgDataGridSummaryItem { FieldName = fieldName, SummaryType = type });
        }
        /// <summary>
        /// The field's summaries, as a list whose text is theirs, one per line.
        /// </summary>
        public AgDataGridSummaryItemsList GetSummaryItemsList(string fieldName) {
            var result = new AgDataGridSummaryItemsList();
            foreach(AgDataGridSummaryItem item in this)
                if(item.FieldName == fieldName) result.Add(item);
            return result;
        }
        public override string ToString() {
            var builder = new StringBuilder();
            foreach(AgDataGridSummaryItem item in this) {
                if(builder.Length > 0) builder.Append(Environment.NewLine);
                builder.Append(item.ToString());
            }
            return builder.ToString();
        }
    }
    /// <summary>
    /// A group summary's value in one group row, with the caption of its column.
    /// </summary>
    public class AgDataGridGroupSummaryItem {
        public AgDataGridGroupSummaryItem(AgDataGridSummaryItem summaryItem, object value, string columnCaption) {
            SummaryItem = summaryItem;
            Value = value;
            ColumnCaption = columnCaption;
        }
        public AgDataGridSummaryItem SummaryItem { get; private set; }
        public object Value { get; private set; }
        public string ColumnCaption { get; private set; }
        public override string ToString() {
            string text = AgDataGridSummaryItem.FormatValue(SummaryItem.SummaryType, Value);
            return SummaryItem.FieldName == null ? text : ColumnCaption + " " + text;
        }
    }
    public class AgDataGridGroupSummaryItemList : List<AgDataGridGroupSummaryItem> {
        public override string ToString() {
            return string.Join(", ", ConvertAll(item => item.ToString()).ToArray());
        }
    }
    /// <summary>
    /// Orders the group rows of a grouped column by one of the group summaries.
    /// </summary>
    public class AgDataGridGroupSummarySortInfo : AgDataGridOwnedObject {
        public string GroupColumnFieldName { get; set; }
        public AgDataGridSummaryItem SummaryItem { get; set; }
        public ColumnSortOrder SortOrder { get; set; }
    }
}
