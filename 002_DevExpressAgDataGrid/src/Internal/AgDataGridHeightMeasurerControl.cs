/*
 * Content control that saves the height offered on each measure pass into MaxAvailableHeight, so
 * callers can read the vertical space layout provided.
 */
using System.Windows;
using System.Windows.Controls;

namespace DevExpress.AgDataGrid.Internal { 
	public class AgDataGridHeightMeasurerControl : ContentControl {
		public double MaxAvailableHeight { get; private set; }

		protected override Size MeasureOverride(Size availableSize) {
			MaxAvailableHeight = availableSize.Height;
			return base.MeasureOverride(availableSize);
		}
		protected override Size ArrangeOverride(Size finalSize) {
			return base.ArrangeOverride(finalSize);
		}
	}
}
