/*
 * Abstract base for per-series label data. It holds the label given at construction and offers
 * derived types a test for plain borders.
 */
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows;

namespace DevExpress.Wpf.Charts.Native {
	public abstract class SeriesLabelData {
        readonly SeriesLabel label;

        /// <summary>
        /// True only when both transforms equal Transform.Identity and every margin and border
        /// thickness side is zero. A single nonzero side returns false.
        /// </summary>
        protected static bool IsSimpleBorder(Border border) {
            return
                border.LayoutTransform == Transform.Identity &&
                border.RenderTransform == Transform.Identity &&
                border.Margin.Left == 0 &&
                border.Margin.Top == 0 &&
                border.Margin.Right == 0 &&
                border.Margin.Bottom == 0 &&
                border.BorderThickness.Left == 0 &&
                border.BorderThickness.Top == 0 &&
                border.BorderThickness.Right == 0 &&
                border.BorderThickness.Bottom == 0;
        }

        protected SeriesLabel Label { get { return label; } }

		public SeriesLabelData(SeriesLabel label) {
            this.label = label;
		}
	}
}
