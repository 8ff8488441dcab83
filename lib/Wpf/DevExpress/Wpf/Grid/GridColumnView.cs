/*
 * An empty column view control and a card view that derives from it unchanged.
 */
using System.Windows.Controls;

namespace DevExpress.Wpf.Grid {
	public class GridColumnView : Control {
	}
	public class CardView : GridColumnView {
	}
}
