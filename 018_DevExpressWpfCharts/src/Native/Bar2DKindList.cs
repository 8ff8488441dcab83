/*
 * Holds one Bar2DKind for each of the six predefined 2D bar models, in constructor order, built
 * once in a static singleton.
 */
using System;

namespace DevExpress.Wpf.Charts.Native {
	public class Bar2DKindList : System.Collections.Generic.List<Bar2DKind> {
		static Bar2DKindList bar2DKindList = new Bar2DKindList();
		public static Bar2DKindList Instance {
			get { return bar2DKindList; }
		}
		/// <summary>
		/// Creates an instance only to read its ModelName; the type needs a public parameterless
		/// constructor.
		/// </summary>
		void Add(Type type) {
			Bar2DModel model = (Bar2DModel)Activator.CreateInstance(type);
			Add(new Bar2DKind(model.GetType(), model.ModelName));
		}
		Bar2DKindList() {
			Add(typeof(FlatBarModel));
			Add(typeof(FlatGlassBarModel));
			Add(typeof(SteelColumnModel));
			Add(typeof(TransparentRectangleModel));
			Add(typeof(Quasi3DBarModel));
			Add(typeof(GlassCylinderModel));
		}
	}
}
