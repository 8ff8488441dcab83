/*
 * Holds a 3D model together with two points, MaxBottom and MaxTop, which are fixed at construction
 * and exposed read-only.
 */
using System.Windows.Media.Media3D;

namespace DevExpress.Wpf.Charts.Native {
	public class SliceInfo {
		Model3D model;
		Point3D maxBottom;
		Point3D maxTop;
		public Model3D Model { get { return model; } }
		public Point3D MaxBottom { get { return maxBottom; } }
		public Point3D MaxTop { get { return maxTop; } }
		public SliceInfo(Model3D model, Point3D maxBottom, Point3D maxTop) {
			this.model = model;
			this.maxBottom = maxBottom;
			this.maxTop = maxTop;
		}
	}
}
