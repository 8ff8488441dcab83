/*
 * Builds one axis's major and minor grid lines as geometry. Each value becomes a rectangle of the
 * given thickness spanning the full orthogonal size and clipped to the axis length, grouped after
 * the axis bounding geometry under the transform that axisInfo supplies. The 2D methods fill this
 * straight into a DrawingContext; the brush methods wrap it, with a 1-wide pen, in a DrawingBrush
 * passed to GraphicsUtils.CacheBrush.
 */
using DevExpress.Charts.Native;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;

namespace DevExpress.Wpf.Charts.Native {
	public class GridLinesInfo {
		readonly AxisInfo axisInfo;
		readonly GridLines gridLines;
		List<double>      values;
		List<double>      minorValues;

		public GridLinesInfo(AxisInfo axisInfo, GridLines gridLines, AxisGridData gridData) {
			this.axisInfo = axisInfo;
			this.gridLines = gridLines;
			this.values = gridData.Values;
			this.minorValues = gridData.MinorValues;
		}
		double GetFarOffset(int thickness) {
			return Math.Ceiling((double)thickness / 2);
		}
		double GetNearOffset(int thickness) {
			// Floor of half the thickness: 3 gives 1 and 4 gives 2, and the line starts that far
			// before its value.
			return Math.Floor((double)thickness / 2);
		}
		Geometry CreateGridLineGeometry(double val, int thickness, IXYDiagramDomain domain) {
			double p = axisInfo.GetAxisValue(domain, val);
			double h = axisInfo.GetOrthAxisSize(domain);
			double w = axisInfo.GetAxisSize(domain);
			double startX = MathUtils.StrongRound(p - GetNearOffset(thickness));
			double endX = startX + thickness;
			// Lines near the ends are clipped: a start of -1 becomes 0 and an end past w becomes
			// w, which narrows the rectangle.
			startX = startX < 0 ? 0 : startX;
			endX = endX > w ? w : endX;
			// The rectangle lies in the axis's own frame, with x along the axis and y across it;
			// the group transform set below is applied after it.
			Rect rect = new Rect(startX, 0, endX - startX, h);
			return new RectangleGeometry(rect);
		}
		Geometry CreateGridLinesGeometry(List<double> values, int thickness, IXYDiagramDomain domain) {
			GeometryGroup geometryGroup = new GeometryGroup();
			geometryGroup.Children.Add(axisInfo.CreateBoundingGeometry(domain));
			// An empty value list leaves only the bounding geometry.
			foreach (double val in values) {
				Geometry geometry = CreateGridLineGeometry(val, thickness, domain);
				geometryGroup.Children.Add(geometry);
			}
			geometryGroup.Transform = axisInfo.CalcGeometryTransform(domain);
			return geometryGroup;
		}
		public Brush CreateGridLinesBrush(IXYDiagramDomain domain) {
			if (!gridLines.Visible) return null;
			Geometry geometry = CreateGridLinesGeometry(values, gridLines.Thickness, domain);
			if (geometry == null) return null;
			GeometryDrawing geomertyDrawing = new GeometryDrawing();
			geomertyDrawing.Geometry = geometry;
			geomertyDrawing.Brush = gridLines.Brush;
			// The 1-wide pen strokes each rectangle's edge, reaching half a unit past it on every
			// side.
			geomertyDrawing.Pen = new Pen(gridLines.Brush, 1);
			DrawingBrush brush = new DrawingBrush();
			brush.Drawing = geomertyDrawing;
			GraphicsUtils.CacheBrush(brush);
			return brush;
		}
		public Brush CreateMinorGridLinesBrush(IXYDiagramDomain domain) {
			if (!gridLines.MinorVisible) return null;
			Geometry geometry = CreateGridLinesGeometry(minorValues, gridLines.MinorThickness, domain);
			if (geometry == null) return null;
			GeometryDrawing geomertyDrawing = new GeometryDrawing();
			geomertyDrawing.Geometry = geometry;
			geomertyDrawing.Brush = gridLines.MinorBrush;
			geomertyDrawing.Pen = new Pen(gridLines.MinorBrush, 1);
			DrawingBrush brush = new DrawingBrush();
			brush.Drawing = geomertyDrawing;
			GraphicsUtils.CacheBrush(brush);
			return brush;
		}
		/// <summary>
		/// Unlike the brush methods, these two fill without a pen and require a 2D domain.
		/// </summary>
		public void DrawGridLines(XYDiagram2DDomain domain, DrawingContext context) {
			if (!gridLines.Visible) return;
			Geometry geometry = CreateGridLinesGeometry(values, gridLines.Thickness, domain);
			if (geometry == null) return;
			if (geometry != null)
				context.DrawGeometry(gridLines.Brush, null, geometry);
		}
		public void DrawMinorGridLines(XYDiagram2DDomain domain, DrawingContext context) {
			if (!gridLines.MinorVisible) return;
			Geometry geometry = CreateGridLinesGeometry(minorValues, gridLines.MinorThickness, domain);
			if (geometry == null) return;
			if (geometry != null)
				context.DrawGeometry(gridLines.MinorBrush, null, geometry);
		}
	}
}
