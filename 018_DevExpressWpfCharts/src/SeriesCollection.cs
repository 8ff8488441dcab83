/*
 * Holds chart series, names any series inserted without a display name, and reports its changes as
 * needing the diagram cache cleared.
 */
namespace DevExpress.Wpf.Charts {
    using System.ComponentModel;
    
    using DevExpress.Charts.Native;

    public class SeriesCollection : ChartElementCollection<Series> {
        const string namePrefix = "Series";

        string[] GetNames() {
            string[] result = new string[Count];
            for(int i = 0; i < Count; i++)
                result[i] = this[i].DisplayName;
            return result;
        }

        protected override ChartElementChange Change { get { return ChartElementChange.ClearDiagramCache; } }

        /// <summary>
        /// Assigns the name before the base insert, so GetNames sees only the existing items. A
        /// series that already has a non-empty name keeps it.
        /// </summary>
        protected override void InsertItem(int index, Series item) {
            if(string.IsNullOrEmpty(item.DisplayName))
                item.DisplayName = NameGenerator.UniqueName(namePrefix, GetNames());
            base.InsertItem(index, item);
        }
    }
}
