/*
 * Supports 3D bar models and their labels. LabelInfo applies an optional transform to label points
 * and directions. BarModel3DInfo records its model's bounds origin and half-size, then adapts the
 * transform stored on the series point under BarSeries3D.TransformProperty to the bar's size and
 * applies it about the bar's center.
 */
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Media3D;
using DevExpress.Wpf.Charts.Native;

namespace DevExpress.Wpf.Charts.Native {
	public abstract class LabelInfo {
		Transform3D transform;
		public Transform3D Transform {
			get { return transform; }
			set { transform = value; }
		}
		public LabelInfo() {
		}
		protected Point3D TransformPoint(Point3D point) {
			// A null transform leaves points and directions unchanged.
			return transform != null ? transform.Transform(point) : point;
		}
		protected Vector3D TransformVector(Vector3D vector) {
			return transform != null ? transform.Transform(vector) : vector;
		}
	}
	public class BarLabelInfo : LabelInfo {
		Point3D point;
		Vector3D direction;
		public BarLabelInfo(Point3D point, Vector3D direction)
			: base() {
			this.point = point;
			this.direction = direction;
		}
		public Point3D GetPoint() {
			return TransformPoint(point);
		}
		public Vector3D GetDirection() {
			return TransformVector(direction);
		}
	}
	public class BarModel3DInfo : Model3DInfo {
		Vector3D offset;
		Size3D size;
		public BarModel3DInfo(SeriesPoint point, Model3D model, BarLabelInfo labelInfo)
			: base(point, model, labelInfo) {
			// With no model or empty bounds, offset and half-size stay zero, so scaling by size
			// later sets every center and offset to zero.
			if (model != null && !model.Bounds.IsEmpty) {
				offset = new Vector3D(model.Bounds.Location.X, model.Bounds.Location.Y, model.Bounds.Location.Z);
				size = new Size3D(model.Bounds.Size.X / 2, model.Bounds.Size.Y / 2, model.Bounds.Size.Z / 2);
			} else {
				offset = new Vector3D();
				size = new Size3D();
			}
		}
		/// <summary>
		/// Rotation and scale centers and translation offsets are multiplied per axis by the
		/// half-size, so they are read in half-extents: a translate OffsetX of 1 on a bar 4 wide
		/// moves it 2. Groups recurse into their children; other transform types are left as they
		/// are.
		/// </summary>
		void ModifyTransform(Transform3D transform) {
			Transform3DGroup group = transform as Transform3DGroup;
			if (group == null) {
				RotateTransform3D rotate = transform as RotateTransform3D;
				if (rotate == null) {
					TranslateTransform3D translate = transform as TranslateTransform3D;
					if (translate == null) {
						ScaleTransform3D scale = transform as ScaleTransform3D;
						if (scale != null) {
							scale.CenterX *= size.X;
							scale.CenterY *= size.Y;
							scale.CenterZ *= size.Z;
						}
					} else {
						translate.OffsetX *= size.X;
						translate.OffsetY *= size.Y;
						translate.OffsetZ *= size.Z;
					}
				} else {
					rotate.CenterX *= size.X;
					rotate.CenterY *= size.Y;
					rotate.CenterZ *= size.Z;
				}
			} else {
				foreach (Transform3D child in group.Children)
					ModifyTransform(child);
			}
		}
		protected override Transform3D GetAdditionalTransform() {
			Transform3D userTransform = Point.GetValue(BarSeries3D.TransformProperty) as Transform3D;
			if (userTransform == null)
				return null;
			// Editing a modifiable copy leaves the point's stored transform unchanged, and it also
			// works when that transform is frozen.
			userTransform = userTransform.CloneCurrentValue();
			ModifyTransform(userTransform);
			Vector3D center = new Vector3D(offset.X + size.X, offset.Y + size.Y, offset.Z + size.Z);
			Transform3DGroup group = new Transform3DGroup();
			// Moving the center to the origin first makes the transform act about the bar's
			// center; the last step moves it back.
			group.Children.Add(new TranslateTransform3D(-center));
			group.Children.Add(userTransform);
			group.Children.Add(new TranslateTransform3D(center));
			return group;
		}
	}
}
