using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace DevExpress.AgCore {
	/// <summary>
	/// Base of the drop-down pickers that take a size from the mouse (how many cells are covered).
	/// Mouse positions are handed to HandleMouseMove in root-visual coordinates, as Silverlight's
	/// GetPosition(null) gives them; leaving the control hands OutOfControlMousePos. A click accepts,
	/// Escape cancels.
	/// </summary>
	public abstract class AgSizeEnteringControl : Control {
		public static readonly Point OutOfControlMousePos = new Point(double.NegativeInfinity, double.NegativeInfinity);
		public event EventHandler Accept;
		public event EventHandler Cancel;
		protected AgSizeEnteringControl() {
			Focusable = true;
		}
		protected abstract void HandleMouseMove(Point mousePos);
		public abstract void Reset();
		protected override void OnMouseMove(MouseEventArgs e) {
			base.OnMouseMove(e);
			HandleMouseMove(e.GetPosition(Application.Current != null ? Application.Current.RootVisual : null));
		}
		protected override void OnMouseLeave(MouseEventArgs e) {
			base.OnMouseLeave(e);
			HandleMouseMove(OutOfControlMousePos);
		}
		protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e) {
			base.OnMouseLeftButtonUp(e);
			e.Handled = true;
			RaiseAccept();
		}
		protected override void OnKeyDown(KeyEventArgs e) {
			base.OnKeyDown(e);
			if(e.Key == Key.Escape)
				RaiseCancel();
			else if(e.Key == Key.Enter)
				RaiseAccept();
		}
		protected virtual bool CanAccept { get { return true; } }
		protected void RaiseAccept() {
			if(!CanAccept)
				RaiseCancel();
			else if(Accept != null)
				Accept(this, EventArgs.Empty);
		}
		protected void RaiseCancel() {
			if(Cancel != null)
				Cancel(this, EventArgs.Empty);
		}
	}
	/// <summary>
	/// A row of MaxXCount cells; XCount is the number of cells from the left up to the one under the
	/// mouse (0 when the mouse is outside), drawn highlighted. Accepting with no cell covered cancels.
	/// The position handed in is taken relative to the control's origin.
	/// </summary>
	public class AgValueEnteringControl : AgSizeEnteringControl {
		const double CellSize = 18, CellSpacing = 2;
		int maxXCount = 8;
		int xCount;
		public int MaxXCount {
			get { return maxXCount; }
			set { maxXCount = Math.Max(1, value); InvalidateMeasure(); }
		}
		public int XCount {
			get { return xCount; }
			protected set {
				value = Math.Max(0, Math.Min(MaxXCount, value));
				if(value == xCount)
					return;
				xCount = value;
				InvalidateVisual();
			}
		}
		protected override bool CanAccept { get { return XCount > 0; } }
		public override void Reset() {
			XCount = 0;
		}
		protected override void HandleMouseMove(Point mousePos) {
			if(mousePos == OutOfControlMousePos || mousePos.X < 0 || mousePos.Y < 0 || mousePos.Y > CellSize + 2 * CellSpacing)
				XCount = 0;
			else
				XCount = (int)(mousePos.X / (CellSize + CellSpacing)) + 1;
		}
		protected override Size MeasureOverride(Size constraint) {
			return new Size(MaxXCount * (CellSize + CellSpacing) + CellSpacing, CellSize + 2 * CellSpacing);
		}
		protected override void OnRender(DrawingContext drawingContext) {
			drawingContext.DrawRectangle(Brushes.Transparent, null, new Rect(RenderSize));
			Pen pen = new Pen(Brushes.Gray, 1);
			for(int i = 0; i < MaxXCount; i++)
				drawingContext.DrawRectangle(i < XCount ? Brushes.LightSkyBlue : Brushes.White, pen,
					new Rect(CellSpacing + i * (CellSize + CellSpacing), CellSpacing, CellSize, CellSize));
		}
	}
}
