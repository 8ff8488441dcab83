/*
 * Extends the label cache with drawing groups keyed by integer; Clear empties both maps.
 */
using System.Windows;

using DevExpress.Charts.Native;
using System.Collections.Generic;
using System.Windows.Media;

namespace DevExpress.Wpf.Charts.Native {
    public class SimpleDiagram2DCache : DiagramCache {
        Dictionary<int, DrawingGroup> brushModels = new Dictionary<int, DrawingGroup>();

        public Dictionary<int, DrawingGroup> BrushModels { get { return brushModels; } }
        
        public override void Clear() {
            // The base call runs first so label presenters are detached before the drawing groups
            // are dropped.
            base.Clear();
            brushModels.Clear();
        }
    }
}
