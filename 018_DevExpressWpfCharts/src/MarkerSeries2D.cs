/*
 * Base for 2D series that draw markers. It keeps an actual marker model that starts as an owned
 * circle marker and is replaced whenever a marker model property change arrives. It also registers
 * an attached Angle property for series labels, defaulting to 45, whose changes clear the diagram
 * cache.
 */
using System.Windows;
namespace DevExpress.Wpf.Charts {
    public abstract class MarkerSeries2D : XYSeries {
        public static readonly DependencyProperty AngleProperty;

        static MarkerSeries2D() {
            AngleProperty = DependencyProperty.RegisterAttached("Angle", typeof(double), typeof(MarkerSeries2D),
                new PropertyMetadata(45.0, ChartElementHelper.UpdateWithClearDiagramCache));
        }
        /// <summary>
        /// A null or non-Marker2DModel value falls back to a new circle marker, and the event args
        /// are rebuilt so the owner change sees that fallback as the new value. If the sender is
        /// not a MarkerSeries2D, the args pass through untouched.
        /// </summary>
        protected static void MarkerModelPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
            MarkerSeries2D series = d as MarkerSeries2D;
            if (series != null) {
                Marker2DModel newValue = e.NewValue as Marker2DModel;
                if (newValue == null) {
                    series.actualMarkerModel = new CircleMarker2DModel();
                    e = new DependencyPropertyChangedEventArgs(e.Property, e.OldValue, series.actualMarkerModel);
                }
                else {
                    series.actualMarkerModel = newValue;
                }
            }
            ChartElementHelper.ChangeOwnerAndUpdateWithClearDiagramCache(d, e);
        }

        public Marker2DModel ActualMarkerModel { get { return actualMarkerModel; } }

        Marker2DModel actualMarkerModel;

        public MarkerSeries2D() {
            actualMarkerModel = new CircleMarker2DModel();
            // Makes this series the owner of the default marker.
            actualMarkerModel.ChangeOwner(null, this);
        }
        
        [AttachedPropertyBrowsableForChildren, AttachedPropertyBrowsableForType(typeof(SeriesLabel))]
        public static double GetAngle(SeriesLabel label) {
            return (double)label.GetValue(AngleProperty);
        }
        public static void SetAngle(SeriesLabel label, double value) {
            label.SetValue(AngleProperty, value);
        }
    }
}
