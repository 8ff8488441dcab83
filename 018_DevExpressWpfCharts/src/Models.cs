/*
 * Supporting chart models are defined here. A palette supplies brushes by index, and the Model
 * base clears its cache and notifies owners when a property changes. Models can be loaded from
 * XAML, and there are circle markers, tickmark settings and a box-shaped 3-D bar built in code.
 * The native part lists the available 3-D bar kinds through one shared list, and Bar3DSectionData
 * holds the mesh a bar model produces.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Media.Media3D;
using DevExpress.Wpf.Charts.Native;

namespace DevExpress.Wpf.Charts {
	[ContentProperty("Colors")]
	public class Palette : ChartElement {
		/// <summary>
		/// These colors are used only while Colors is empty.
		/// </summary>
		static readonly Color[] defaultColors = new Color[] {
			Color.FromRgb(0x4F, 0x81, 0xBD), Color.FromRgb(0xC0, 0x50, 0x4D), Color.FromRgb(0x9B, 0xBB, 0x59),
			Color.FromRgb(0x80, 0x64, 0xA2), Color.FromRgb(0x4B, 0xAC, 0xC6), Color.FromRgb(0xF7, 0x96, 0x46)
		};
		readonly List<Color> colors = new List<Color>();
		public List<Color> Colors { get { return colors; } }
		internal SolidColorBrush GetBrush(int index) {
			IList<Color> actualColors = colors.Count > 0 ? (IList<Color>)colors : defaultColors;
			// The index wraps around the colors, and a negative index counts as 0. For example,
			// index 7 with six colors uses color 1.
			return new SolidColorBrush(actualColors[Math.Max(0, index) % actualColors.Count]);
		}
	}
	public abstract class Model : ChartElement {
		protected static void PropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
			Model model = d as Model;
			// The model's cache is cleared before the ClearDiagramCache notification, so the
			// rebuild does not reuse stale data.
			if (model != null)
				model.ClearCache();
			ChartElementHelper.UpdateWithClearDiagramCache(d, e);
		}
		protected internal virtual void ClearCache() {
		}
		// Internal models are the suite's own resources; the others come from the application's resources or a file.
		protected object LoadObject(string source, bool loadFromResources, bool isInternalModel) {
			// A null or empty source loads nothing and returns null.
			if (string.IsNullOrEmpty(source))
				return null;
			// isInternalModel takes precedence over loadFromResources. Internal sources are
			// prefixed with "component/themes/", resource sources with ";component/", and any
			// other source is treated as a file path.
			if (isInternalModel)
				return XamlLoaderHelper<object>.LoadFromResource("component/themes/" + source);
			if (loadFromResources)
				return XamlLoaderHelper<object>.LoadFromUserResource(";component/" + source);
			return XamlLoaderHelper<object>.LoadFromFile(source);
		}
	}
	public abstract class Marker2DModel : ChartElement {
		protected internal abstract Geometry CreateGeometry(Point center, double size);
	}
	public class CircleMarker2DModel : Marker2DModel {
		protected internal override Geometry CreateGeometry(Point center, double size) {
			// Both radii are half the size, so size is the marker's diameter.
			return new EllipseGeometry(center, size / 2, size / 2);
		}
	}
	public class Tickmarks : ChartElement {
		public static readonly DependencyProperty VisibleProperty = DependencyProperty.Register("Visible", typeof(bool), typeof(Tickmarks),
			new FrameworkPropertyMetadata(true, ChartElementHelper.Update));
		public static readonly DependencyProperty MinorVisibleProperty = DependencyProperty.Register("MinorVisible", typeof(bool), typeof(Tickmarks),
			new FrameworkPropertyMetadata(true, ChartElementHelper.Update));
		public static readonly DependencyProperty LengthProperty = DependencyProperty.Register("Length", typeof(int), typeof(Tickmarks),
			new FrameworkPropertyMetadata(5, ChartElementHelper.Update));
		public static readonly DependencyProperty MinorLengthProperty = DependencyProperty.Register("MinorLength", typeof(int), typeof(Tickmarks),
			new FrameworkPropertyMetadata(2, ChartElementHelper.Update));
		public bool Visible {
			get { return (bool)GetValue(VisibleProperty); }
			set { SetValue(VisibleProperty, value); }
		}
		public bool MinorVisible {
			get { return (bool)GetValue(MinorVisibleProperty); }
			set { SetValue(MinorVisibleProperty, value); }
		}
		public int Length {
			get { return (int)GetValue(LengthProperty); }
			set { SetValue(LengthProperty, value); }
		}
		public int MinorLength {
			get { return (int)GetValue(MinorLengthProperty); }
			set { SetValue(MinorLengthProperty, value); }
		}
	}
	public class Bar3DKind {
		readonly Type type;
		readonly string name;
		public Type Type { get { return type; } }
		public string Name { get { return name; } }
		public Bar3DKind(Type type, string name) {
			this.type = type;
			this.name = name;
		}
		/// <summary>
		/// Returning the name lets lists of kinds display it directly.
		/// </summary>
		public override string ToString() {
			return name;
		}
	}
	// A plain box: the body of a 3-D bar, built in code.
	public class BoxBar3DModel : Bar3DModel {
		/// <summary>
		/// These are the eight corners of a unit cube.
		/// </summary>
		static Point3D[] corners = new Point3D[] {
			new Point3D(0, 0, 0), new Point3D(1, 0, 0), new Point3D(1, 1, 0), new Point3D(0, 1, 0),
			new Point3D(0, 0, 1), new Point3D(1, 0, 1), new Point3D(1, 1, 1), new Point3D(0, 1, 1)
		};
		/// <summary>
		/// The cube's six faces are given as four corner indices each.
		/// </summary>
		static int[] faces = new int[] { 0, 3, 2, 1, 4, 5, 6, 7, 0, 1, 5, 4, 2, 3, 7, 6, 1, 2, 6, 5, 0, 4, 7, 3 };
		protected internal override bool ActualLoadFromResources { get { return false; } }
		public override string ModelName { get { return "Box"; } }
		protected internal override List<Bar3DSectionData> CreateSectionsData() {
			MeshGeometry3D mesh = new MeshGeometry3D();
			for (int face = 0; face < faces.Length; face += 4) {
				// Each face adds its own four positions, giving 24 positions for 8 corners, so no
				// vertex is shared between faces.
				int start = mesh.Positions.Count;
				for (int i = 0; i < 4; i++)
					mesh.Positions.Add(corners[faces[face + i]]);
				// Each quad is split into triangles (0,1,2) and (0,2,3) of its own four positions.
				// For example, the first face uses corners 0, 3, 2 and 1.
				mesh.TriangleIndices.Add(start);
				mesh.TriangleIndices.Add(start + 1);
				mesh.TriangleIndices.Add(start + 2);
				mesh.TriangleIndices.Add(start);
				mesh.TriangleIndices.Add(start + 2);
				mesh.TriangleIndices.Add(start + 3);
			}
			return new List<Bar3DSectionData> { new Bar3DSectionData(mesh) };
		}
	}
}
namespace DevExpress.Wpf.Charts.Native {
	public class Bar3DKindList : List<Bar3DKind> {
		/// <summary>
		/// One shared list is created on first use of the type; the private constructor prevents
		/// other instances.
		/// </summary>
		static readonly Bar3DKindList instance = new Bar3DKindList();
		public static Bar3DKindList Instance { get { return instance; } }
		Bar3DKindList() {
			// A BoxBar3DModel is created only to read its model name.
			Add(new Bar3DKind(typeof(BoxBar3DModel), new BoxBar3DModel().ModelName));
		}
	}
	// One stretched part of a 3-D bar model, in a unit cube.
	public class Bar3DSectionData {
		readonly MeshGeometry3D mesh;
		public Bar3DSectionData(MeshGeometry3D mesh) {
			this.mesh = mesh;
		}
		public MeshGeometry3D Mesh { get { return mesh; } }
	}
}
