using System;
using System.Collections.Specialized;
using System.Windows;

namespace DevExpress.AgDataGrid {
    /// <summary>
    /// An object of a grid's collections (columns, summaries, summary sort infos); the grid hands
    /// itself in when the object is added.
    /// </summary>
    public abstract class AgDataGridOwnedObject : DependencyObject {
        AgDataGrid grid;
        protected internal AgDataGrid Grid { get { return grid; } }
        public void SetOwner(AgDataGrid owner) {
            if(grid == owner) return;
            grid = owner;
            OnOwnerChanged();
        }
        protected virtual void OnOwnerChanged() {
        }
    }
    public class AgDataGridObservableCollectionBeforeCollectionChangedEventArgs : EventArgs {
        public AgDataGridObservableCollectionBeforeCollectionChangedEventArgs(NotifyCollectionChangedAction action)
            : this(action, null, -1) {
        }
        public AgDataGridObservableCollectionBeforeCollectionChangedEventArgs(NotifyCollectionChangedAction action, object item, int index) {
            Action = action;
            Item = item;
            Index = index;
        }
        public AgDataGridObservableCollectionBeforeCollectionChangedEventArgs(NotifyCollectionChangedAction action, object item, object newItem) {
            Action = action;
            Item = item;
            NewItem = newItem;
            Index = -1;
        }
        public NotifyCollectionChangedAction Action { get; private set; }
        /// <summary>
        /// The item added, or the item removed or replaced.
        /// </summary>
        public object Item { get; private set; }
        public object NewItem { get; private set; }
        public int Index { get; private set; }
    }
    public class AutoFilterChangedEventArgs : EventArgs {
        public AutoFilterChangedEventArgs(AgDataGridColumn column, object value) {
            Column = column;
            Value = value;
        }
        public AgDataGridColumn Column { get; private set; }
        public object Value { get; private set; }
    }
    public static class DataControlBase {
        public const int InvalidRowHandle = DevExpress.AgData.DataController.InvalidRow;
    }
    public static class DefaultColumnAlignmentHelper {
        /// <summary>
        /// Numbers and dates are right-aligned, everything else left-aligned.
        /// </summary>
        public static bool IsColumnFarAlignedByDefault(Type type) {
            if(type == null) return false;
            type = Nullable.GetUnderlyingType(type) ?? type;
            switch(Type.GetTypeCode(type)) {
                case TypeCode.Byte: case TypeCode.SByte: case TypeCode.Int16: case TypeCode.UInt16:
                case TypeCode.Int32: case TypeCode.UInt32: case TypeCode.Int64: case TypeCode.UInt64:
                case TypeCode.Single: case TypeCode.Double: case TypeCode.Decimal: case TypeCode.DateTime:
                    return true;
            }
            return false;
        }
    }
    /// <summary>
    /// XAML the grid builds in code (default templates) names the grid's own types with this prefix.
    /// </summary>
    public static class XamlHelper {
        public static string LocalNamespace { get; private set; }
        public static void SetLocalNamespace(string xmlNamespace) {
            LocalNamespace = xmlNamespace;
        }
    }
}
