/*
 * Keeps one solid brush and one pen per colour for a Graphics. Painters receive that cache and a
 * bounds rectangle through StyleObjectInfoArgs. Disposing the cache disposes every brush and pen
 * it made, but not the Graphics.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

namespace DevExpress.Utils {
	public enum Locations { Default, Left, Top, Right, Bottom }
}
namespace DevExpress.Utils.Drawing {
	// A graphics with the brushes and pens drawn with on it.
	public class GraphicsCache : IDisposable {
		private readonly Graphics graphics;
		private readonly Dictionary<Color, SolidBrush> brushes = new Dictionary<Color, SolidBrush>();
		private readonly Dictionary<Color, Pen> pens = new Dictionary<Color, Pen>();
		public GraphicsCache(Graphics graphics) {
			this.graphics = graphics;
		}
		public Graphics Graphics {
			get { return graphics; }
		}
		/// <summary>
		/// Asking for the same colour twice returns the same brush, so callers must not dispose it;
		/// the cache's Dispose does that.
		/// </summary>
		public Brush GetSolidBrush(Color color) {
			SolidBrush result;
			if(!brushes.TryGetValue(color, out result)) {
				result = new SolidBrush(color);
				brushes.Add(color, result);
			}
			return result;
		}
		public Pen GetPen(Color color) {
			Pen result;
			if(!pens.TryGetValue(color, out result)) {
				result = new Pen(color);
				pens.Add(color, result);
			}
			return result;
		}
		public void Dispose() {
			foreach(SolidBrush brush in brushes.Values) {
				brush.Dispose();
			}
			foreach(Pen pen in pens.Values) {
				pen.Dispose();
			}
			// Clearing after disposal means a later GetSolidBrush or GetPen makes new objects
			// instead of returning disposed ones.
			brushes.Clear();
			pens.Clear();
		}
	}
	// Where and with what a painter draws.
	public class StyleObjectInfoArgs {
		private readonly GraphicsCache cache;
		public StyleObjectInfoArgs(GraphicsCache cache) {
			this.cache = cache;
		}
		public GraphicsCache Cache {
			get { return cache; }
		}
		public Rectangle Bounds { get; set; }
	}
	public abstract class ObjectPainter {
		public abstract void DrawObject(StyleObjectInfoArgs e);
	}
}
