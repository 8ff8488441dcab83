/*
 * Builds the 3-D content of an XY 3-D diagram. The domain sizes a plot box from the viewport and
 * centres it on the origin. Each bar series stores a model info on every point in UpdateTransform.
 * The diagram data then adds those models, followed by the label quads. UpdateTransform must run
 * before AddModels and CreateLabelsModel, because both read the ModelInfo it sets on each point.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Media3D;
using DevExpress.Charts.Native;

namespace DevExpress.Wpf.Charts.Native {
	// The 3-D model of one series point, with the point's own transform applied on top.
	public abstract class Model3DInfo {
		readonly SeriesPoint point;
		readonly Model3D model;
		readonly LabelInfo labelInfo;
		protected Model3DInfo(SeriesPoint point, Model3D model, LabelInfo labelInfo) {
			this.point = point;
			this.model = model;
			this.labelInfo = labelInfo;
		}
		public SeriesPoint Point { get { return point; } }
		public Model3D Model { get { return model; } }
		public LabelInfo LabelInfo { get { return labelInfo; } }
		/// <summary>
		/// Subclasses return an extra per-point transform, or null to use the model as it is.
		/// </summary>
		protected virtual Transform3D GetAdditionalTransform() {
			return null;
		}
		public Model3D CreateModel() {
			// The label info receives the same transform as the model, null included, so it stays
			// in step with the bar.
			Transform3D additional = GetAdditionalTransform();
			if (labelInfo != null)
				labelInfo.Transform = additional;
			if (additional == null)
				return model;
			// Wrapping the model in a new group applies the extra transform around it without
			// touching the model's own Transform.
			Model3DGroup group = new Model3DGroup();
			group.Children.Add(model);
			group.Transform = additional;
			return group;
		}
	}
	/// <summary>
	/// Holds a finished label model so the diagram can add all labels after the opaque models.
	/// </summary>
	public class LabelModelContainer {
		readonly Model3D model;
		public LabelModelContainer(Model3D model) {
			this.model = model;
		}
		public Model3D Model { get { return model; } }
	}
	public abstract class BarSeries3DData : SeriesData {
		protected BarSeries3DData(BarSeries3D series) : base(series) {
		}
		protected BarSeries3D BarSeries { get { return (BarSeries3D)Series; } }
		/// <summary>
		/// Builds one point's model info from its prepared values; UpdateTransform calls it once
		/// for each point.
		/// </summary>
		protected abstract Model3DInfo CreateSeriesPointModelInfo(SeriesPointInfo pointInfo, Diagram3DDomain domain);
		// A bar from bottom to top, width wide and as deep as wide, from the model's sections in a unit cube.
		protected Model3DInfo CreateModelInfo(Point3D bottom, Point3D top, double width, SeriesPoint point) {
			Model3DGroup group = new Model3DGroup();
			// A point without a brush falls back to the default colour. The back material keeps
			// faces visible when a negative height scale mirrors the mesh and reverses its
			// winding.
			Material material = new DiffuseMaterial(point.Brush ?? new SolidColorBrush(ColorUtils.DefaultColor));
			double height = top.Y - bottom.Y;
			foreach (Bar3DSectionData section in BarSeries.ActualModel.SectionsData) {
				GeometryModel3D model = new GeometryModel3D(section.Mesh, material);
				model.BackMaterial = material;
				Transform3DGroup transform = new Transform3DGroup();
				// A zero height is replaced by 1e-6 so the scale does not collapse. For example,
				// bottom.Y 10, top.Y 40 and width 8 give the scale (8, 30, 8) and the offset
				// (bottom.X - 4, 10, bottom.Z - 4), so the bar is centred on bottom in X and Z.
				transform.Children.Add(new ScaleTransform3D(width, height == 0 ? 1e-6 : height, width));
				transform.Children.Add(new TranslateTransform3D(bottom.X - width / 2, bottom.Y, bottom.Z - width / 2));
				model.Transform = transform;
				group.Children.Add(model);
			}
			// Hit testing on any section of the bar resolves to this point.
			ChartControl.SetHitTestInfo(group, point);
			// The label is anchored at top and points up, or down when the height is negative; a
			// zero height counts as up.
			BarLabelInfo labelInfo = new BarLabelInfo(top, new Vector3D(0, height >= 0 ? 1 : -1, 0));
			return new BarModel3DInfo(point, group, labelInfo);
		}
		/// <summary>
		/// Replaces ModelInfo on every point listed in seriesInfo. Points that are not listed keep
		/// whatever they held before.
		/// </summary>
		public override void UpdateTransform(Diagram3DDomain domain, SeriesInfo seriesInfo, SeriesInteractionData interactionData) {
			foreach (SeriesPointInfo pointInfo in seriesInfo.Points) {
				SeriesPoint point = (SeriesPoint)pointInfo.SeriesPoint;
				point.ModelInfo = CreateSeriesPointModelInfo(pointInfo, domain);
			}
		}
		// Each point's label shows the text of its 2-D label beyond the bar's top (below a negative bar), turned to face the
		// viewer and scaled so that a pixel of the label stays a pixel on the screen; labels are transparent around the text.
		public override void CreateLabelsModel(DiagramDomain domain, Model3DGroup modelHolder, List<LabelModelContainer> transparentLabelContainers, SeriesInfo seriesInfo, SeriesInteractionData interactionData) {
			Diagram3DDomain domain3D = (Diagram3DDomain)domain;
			if (!Series.ActualLabel.Visible)
				return;
			// The inverse of the rotation-only view transform turns a quad in the XY plane back
			// towards the camera.
			Matrix3D facing = domain3D.RotationOnlyTransform.Value;
			facing.Invert();
			foreach (SeriesPointInfo pointInfo in seriesInfo.Points) {
				// Points without model info, or whose label info is not a BarLabelInfo, get no
				// label.
				Model3DInfo info = ((SeriesPoint)pointInfo.SeriesPoint).ModelInfo;
				BarLabelInfo labelInfo = info != null ? info.LabelInfo as BarLabelInfo : null;
				if (labelInfo == null)
					continue;
				ContentPresenter presenter = CreateLabelPresenter(Series.ActualLabel, GetLabelText(interactionData, pointInfo.SeriesPoint));
				Point3D top = labelInfo.GetPoint();
				// scale is the model length of one screen pixel. A unit vector along the facing X
				// axis is projected and its screen length inverted. For example, if it projects to
				// 2.5 pixels, scale is 0.4, so a 50-pixel-wide label becomes 20 units wide.
				double scale = 1 / (domain3D.Project(top + facing.Transform(new Vector3D(1, 0, 0))) - domain3D.Project(top)).Length;
				double width = presenter.DesiredSize.Width * scale, height = presenter.DesiredSize.Height * scale;
				// The pixel indent is converted with the same scale and applied along the label
				// direction, up or down.
				Point3D anchor = top + labelInfo.GetDirection() * Series.ActualLabel.Indent * scale;
				// Upward labels grow up from the anchor; downward labels hang below it so they do
				// not overlap the bar.
				double bottom = labelInfo.GetDirection().Y >= 0 ? 0 : -height;
				MeshGeometry3D mesh = new MeshGeometry3D();
				mesh.Positions = new Point3DCollection { new Point3D(-width / 2, bottom, 0), new Point3D(width / 2, bottom, 0), new Point3D(width / 2, bottom + height, 0), new Point3D(-width / 2, bottom + height, 0) };
				// Texture row 0 (the top of the visual) is mapped to the upper edge of the quad,
				// so the text is upright.
				mesh.TextureCoordinates = new PointCollection { new Point(0, 1), new Point(1, 1), new Point(1, 0), new Point(0, 0) };
				mesh.TriangleIndices = new Int32Collection { 0, 1, 2, 0, 2, 3 };
				Transform3DGroup transform = new Transform3DGroup();
				// The rotation is applied first, about the quad's bottom-centre origin, and the
				// move to the anchor comes second.
				transform.Children.Add(new MatrixTransform3D(facing));
				transform.Children.Add(new TranslateTransform3D(anchor.X, anchor.Y, anchor.Z));
				// Labels go into the transparent list rather than the model group; the caller
				// appends them last.
				transparentLabelContainers.Add(new LabelModelContainer(new GeometryModel3D(mesh, new DiffuseMaterial(new VisualBrush(presenter))) { Transform = transform }));
			}
		}
		/// <summary>
		/// CreateModel wraps each stored model with its point's extra transform, if there is one.
		/// </summary>
		public void AddModels(Model3DGroup modelHolder, SeriesInfo seriesInfo) {
			foreach (SeriesPointInfo pointInfo in seriesInfo.Points) {
				Model3DInfo info = ((SeriesPoint)pointInfo.SeriesPoint).ModelInfo;
				if (info != null)
					modelHolder.Children.Add(info.CreateModel());
			}
		}
	}
	// The plot box of an XY 3-D diagram: as wide and high as the diagram, centred on the origin.
	public class XYDiagram3DDomain : Diagram3DDomain {
		public XYDiagram3DDomain(XYDiagram3D diagram, Rect viewport) : base(diagram, viewport) {
		}
		public new XYDiagram3D Diagram { get { return (XYDiagram3D)base.Diagram; } }
		/// <summary>
		/// Width and height are at least 1 even for an empty viewport, and depth is a quarter of
		/// the smaller side. For example, an 800x600 viewport gives a depth of 150.
		/// </summary>
		protected override void Calculate() {
			Width = Math.Max(1, Viewport.Width);
			Height = Math.Max(1, Viewport.Height);
			Depth = Math.Min(Width, Height) / 4;
			base.Calculate();
		}
		/// <summary>
		/// The group holds the diagram's ContentTransform when one is set; otherwise it stays empty
		/// and acts as the identity.
		/// </summary>
		protected override Transform3DGroup CreateModelTransform() {
			Transform3DGroup group = new Transform3DGroup();
			if (Diagram.ContentTransform != null)
				group.Children.Add(Diagram.ContentTransform);
			return group;
		}
		/// <summary>
		/// Maps argument and value to coordinates across Width and Height, clamped when clipping is
		/// on, then shifts by half the size so the box centre is the origin. For example, Width 800
		/// and an X coordinate of 200 give x = -200. Z is always 0.
		/// </summary>
		public Point3D GetDiagramPoint(Series series, double argument, double value, bool clipping) {
			AxisRangeLimits x = Diagram.ActualAxisX.ActualRange.Limits, y = Diagram.ActualAxisY.ActualRange.Limits;
			double px = clipping ? x.GetClampedCoord(argument, Width) : x.GetCoord(argument, Width);
			double py = clipping ? y.GetClampedCoord(value, Height) : y.GetCoord(value, Height);
			return new Point3D(px - Width / 2, py - Height / 2, 0);
		}
		/// <summary>
		/// Converts a length in axis-X units to model units: it is divided by the range span and
		/// multiplied by Width. For example, range 0..10, Width 800 and value 0.5 give 40.
		/// </summary>
		public double GetValueByAxisX(double value) {
			AxisRangeLimits x = Diagram.ActualAxisX.ActualRange.Limits;
			return value / (x.Max - x.Min) * Width;
		}
	}
	public class XYDiagram3DData : Diagram3DData {
		public XYDiagram3DData(XYDiagram3D diagram) : base(diagram) {
		}
		protected override void Create3DContent(Diagram3DDomain domain, Model3DGroup modelHolder) {
			// Runs before anything below reads the points' ModelInfo.
			UpdateTransform(domain);
			// Only bar series contribute 3-D models here; other series data are skipped.
			foreach (SeriesData seriesData in SeriesData) {
				BarSeries3DData barData = seriesData as BarSeries3DData;
				if (barData != null)
					barData.AddModels(modelHolder, GetSeriesInfo(seriesData));
			}
			// Transparent labels come after every opaque model, so that what is behind them shows through.
			List<LabelModelContainer> transparentLabelContainers = new List<LabelModelContainer>();
			CreateSeriesLabelsModel(domain, modelHolder, transparentLabelContainers);
			foreach (LabelModelContainer container in transparentLabelContainers)
				modelHolder.Children.Add(container.Model);
		}
		/// <summary>
		/// An XY 3-D diagram has no 2-D content.
		/// </summary>
		protected override void Create2DContent(DiagramDomain domain, DrawingVisual visualHolder) {
		}
	}
	public static class Graphics3DUtils {
		/// <summary>
		/// A null or identity first transform is dropped, and second is returned as it is, even if
		/// it is null. Otherwise both go into a group, with first applied before second.
		/// </summary>
		public static Transform UnionTransforms(Transform first, Transform second) {
			if (first == null || first.Value.IsIdentity)
				return second;
			TransformGroup group = new TransformGroup();
			group.Children.Add(first);
			group.Children.Add(second);
			return group;
		}
		public static void ApplyTransform(DrawingGroup drawing, Transform transform) {
			drawing.Transform = UnionTransforms(drawing.Transform, transform);
		}
	}
}
