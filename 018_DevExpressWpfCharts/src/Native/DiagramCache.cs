/*
 * Holds label presenters keyed by integer for reuse. Clear detaches each presenter's content and
 * template before emptying the map.
 */
using System.Windows;

using DevExpress.Charts.Native;
using System.Collections.Generic;
using System.Windows.Controls;

namespace DevExpress.Wpf.Charts.Native {
    public class DiagramCache {
        Dictionary<int, ContentPresenter> seriesLabels = new Dictionary<int, ContentPresenter>();

        public Dictionary<int, ContentPresenter> SeriesLabels { get { return seriesLabels; } }

        /// <summary>
        /// Nulling Content and ContentTemplate lets presenters let go of the objects they
        /// displayed, even if something else still holds them.
        /// </summary>
        public virtual void Clear() {
            foreach (ContentPresenter label in seriesLabels.Values) {
                label.Content = null;
                label.ContentTemplate = null;
            }
            seriesLabels.Clear();
        }
    }
}
