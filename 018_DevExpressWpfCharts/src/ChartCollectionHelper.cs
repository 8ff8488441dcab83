/*
 * Classifies collection-change actions for handlers that process added or removed items. Replace
 * answers true to both checks, while Reset counts only as a removal.
 */
namespace DevExpress.Wpf.Charts {
    using System.Collections.Specialized;
	#region CodeCoverage
    static class ChartCollectionHelper {
        public static bool IsAddAction(NotifyCollectionChangedAction action) {
            return action == NotifyCollectionChangedAction.Add || action == NotifyCollectionChangedAction.Replace;
        }
        public static bool IsRemoveAction(NotifyCollectionChangedAction action) {
            return action == NotifyCollectionChangedAction.Reset || action == NotifyCollectionChangedAction.Remove || action == NotifyCollectionChangedAction.Replace;
        }
    }
	#endregion CodeCoverage
}
