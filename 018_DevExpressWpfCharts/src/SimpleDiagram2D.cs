/*
 * A 2D diagram that gives each series its own cell. For every series it computes bounds with a
 * horizontal or vertical layout and creates one domain with those bounds. It also supplies its own
 * data and cache types for rendering. Changes to Dimension or LayoutDirection call
 * ChartElementHelper.Update.
 */
using System;
using System.Windows;
using System.Collections.Generic;
using DevExpress.Wpf.Charts.Native;

namespace DevExpress.Wpf.Charts {
    public class SimpleDiagram2D : Diagram2D {
        public static readonly DependencyProperty DimensionProperty;
        public static readonly DependencyProperty LayoutDirectionProperty;


        static SimpleDiagram2D() {
            Type ownerType = typeof(SimpleDiagram2D);
            // Dimension defaults to 3, and DimensionValidation accepts only 1 to 99.
            DimensionProperty = DependencyProperty.Register("Dimension", typeof(int), ownerType,
                new FrameworkPropertyMetadata(3, ChartElementHelper.Update), DimensionValidation);
            LayoutDirectionProperty = DependencyProperty.Register("LayoutDirection", typeof(LayoutDirection), ownerType,
                new FrameworkPropertyMetadata(LayoutDirection.Horizontal, ChartElementHelper.Update));
        }


        static bool DimensionValidation(object dimension) {
            return ((int)dimension) > 0 && ((int)dimension) < 100;
        }

        public int Dimension {
            get { return (int)GetValue(DimensionProperty); }
            set { SetValue(DimensionProperty, value); }
        }

        public LayoutDirection LayoutDirection {
            get { return (LayoutDirection)GetValue(LayoutDirectionProperty); }
            set { SetValue(LayoutDirectionProperty, value); }
        }

        public SimpleDiagram2D() {
        }

        /// <summary>
        /// The layout receives all actual series, the current one, Dimension and the content size,
        /// and returns that series' cell. Any LayoutDirection other than Horizontal or Vertical
        /// throws DefaultSwitchException.
        /// </summary>
        Rect CalculateBounds(Series series) {
            Layout layout;
            switch (LayoutDirection) {
                case global::DevExpress.Wpf.Charts.LayoutDirection.Horizontal:
                    layout = new HorizontalLayout(ActualSeries, series, this.Dimension, ContentWidth, ContentHeight);
                    break;
                case global::DevExpress.Wpf.Charts.LayoutDirection.Vertical:
                    layout = new VerticalLayout(ActualSeries, series, this.Dimension, ContentWidth, ContentHeight);
                    break;
                default:
                    throw new DefaultSwitchException();
            }
            return layout.Bounds;
        }

        protected override DiagramCache CreateDiagramCache() {
            return new SimpleDiagram2DCache();
        }
        protected override DiagramData CreateDiagramData() {
            return new SimpleDiagram2DData(this);
        }
        /// <summary>
        /// Each actual series is iterated as a PieSeries2D and gets one domain, in ActualSeries
        /// order. No series means an empty list.
        /// </summary>
        protected internal override List<DiagramDomain> CreateDiagramDomains() {
            List<DiagramDomain> domains = new List<DiagramDomain>();
            foreach (PieSeries2D pieSeries in ActualSeries) 
                domains.Add(new SimpleDiagram2DDomain(this, CalculateBounds(pieSeries), pieSeries));
            return domains;
        }
    }
}
