/*
 * Paints the rectangles held in layout view info onto a WPF DrawingContext. A callback is passed
 * to the wrapper's Accept, and for each wrapper it receives that carries view info, it draws the
 * bounds, content, header and border rectangles. Pen or fill is picked from each region's visual
 * state.
 */
namespace DevExpress.Wpf.Docking.Platform {
	#region LayoutVisualizer
	public class LayoutVisualizer<T> : DevExpress.Wpf.Layout.Core.Base.BaseObject where T : class {
		public void DrawObject(System.Windows.Media.DrawingContext g, DevExpress.Wpf.Layout.Core.ILayoutWrapper<T> element) {
			// A null element draws nothing.
			if(element == null)
				return;
			element.Accept(
				w => {
					// Wrappers that do not implement ISupportViewInfo<T> are skipped without
					// drawing.
					var ready = w as DevExpress.Wpf.Layout.Core.ISupportViewInfo<T>;
					if(ready != null) {
						System.Windows.Rect bounds = ready.ViewInfo.Rects.Bounds;
						System.Windows.Rect content = ready.ViewInfo.Rects.Content;
						System.Windows.Rect header = ready.ViewInfo.Rects.Header;
						// WPF Rect.IsEmpty is true only for Rect.Empty, so a zero-size rectangle
						// is still drawn.
						if(!bounds.IsEmpty) {
							// Bounds are filled Gainsboro and outlined with a 0.5 Lime pen when
							// Selected, otherwise a 0.5 White pen.
							g.DrawRectangle(System.Windows.Media.Brushes.Gainsboro,
								ready.ViewInfo.States.Bounds == DevExpress.Wpf.Layout.Core.Sizing.VisualState.Selected ?
								new System.Windows.Media.Pen(System.Windows.Media.Brushes.Lime, 0.5d) :
								new System.Windows.Media.Pen(System.Windows.Media.Brushes.White, 0.5d),
								bounds);
						}
						if(!content.IsEmpty) {
							// Content has no fill and is tested for Active rather than Selected:
							// Blue at width 1, otherwise DarkGray at 0.4.
							g.DrawRectangle(null, ready.ViewInfo.States.Content == DevExpress.Wpf.Layout.Core.Sizing.VisualState.Active ?
								new System.Windows.Media.Pen(System.Windows.Media.Brushes.Blue, 1d) :
								new System.Windows.Media.Pen(System.Windows.Media.Brushes.DarkGray, 0.4d),
								content);
						}
						if(!header.IsEmpty) {
							g.DrawRectangle(null, ready.ViewInfo.States.Header == DevExpress.Wpf.Layout.Core.Sizing.VisualState.Selected ?
								new System.Windows.Media.Pen(System.Windows.Media.Brushes.Red, 1d) :
								new System.Windows.Media.Pen(System.Windows.Media.Brushes.Gray, 1d),
								header);
						}
						// States.Borders is read with the same index, so it must be at least as
						// long as Rects.Borders.
						for(int i = 0; i < ready.ViewInfo.Rects.Borders.Length; i++) {
							bounds = ready.ViewInfo.Rects.Borders[i];
							if(!bounds.IsEmpty) {
								// Borders get a fill only and no pen: DarkGray when Selected,
								// Transparent otherwise.
								g.DrawRectangle(ready.ViewInfo.States.Borders[i] == DevExpress.Wpf.Layout.Core.Sizing.VisualState.Selected ?
									System.Windows.Media.Brushes.DarkGray : System.Windows.Media.Brushes.Transparent,
									null, bounds);
							}
						}
					}
				});
		}
	}
	#endregion
}
