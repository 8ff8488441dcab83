/*
 * Enumerations for the chart's drawing, label, position and animation settings, plus the delegate
 * for the cursor query event.
 */
namespace DevExpress.Wpf.Charts {
	public enum Bar2DDrawingOrder {
		AsIs,
		PositiveThenNegative,
		NegativeThenPositive
	}
	public enum Bar2DStackedDrawingOrder {
		FromZeroToValue,
		FromValueToZero
	}
	public enum StyleName {
		NatureColors
	}
	public enum HorizontalPosition {
		LeftOutside,
		Left,
		Center,
		Right,
		RightOutside
	}
	public enum VerticalPosition {
		TopOutside,
		Top,
		Center,
		Bottom,
		BottomOutside
	}
	public enum LayoutDirection {
		Horizontal,
		Vertical
	}
	public enum LabelRenderMode {
		Rectangle,
		RectangleConnectedToCenter,
		CustomShape
	}
	public enum BarLabelPosition {
		Inside,
		Outside
	}
	public enum AnimationRotationOrder {
		None,
		XYZ,
		XZY,
		YXZ,
		YZX,
		ZXY,
		ZYX
	}
	/// <summary>
	/// Handlers receive GetCursorEventArgs, whose Cursor the raiser reads back after the event, so
	/// a handler can replace the cursor.
	/// </summary>
	public delegate void GetCursorEventHandler(object sender, GetCursorEventArgs e);
}
