/*
 * Base for 3D bar models that builds its section data on the first read of SectionsData and
 * discards it when a change carries the SeriesDataProvider flag, so the next read rebuilds it.
 */
using System.Windows;
using System.Collections.Generic;
using DevExpress.Wpf.Charts.Native;

namespace DevExpress.Wpf.Charts {
	public abstract class Bar3DModel : ChartElement {
		internal List<Bar3DSectionData> sectionsData;
		protected internal abstract bool ActualLoadFromResources { get; }
		protected internal abstract List<Bar3DSectionData> CreateSectionsData();
		internal List<Bar3DSectionData> SectionsData {
			get {
				if(sectionsData == null)
					sectionsData = CreateSectionsData();
				return sectionsData;
			}
		}
		public static IEnumerable<Bar3DKind> GetPredefinedKinds() {
			return Bar3DKindList.Instance;
		}
		/// <summary>
		/// base.Changed runs for every change, flagged or not.
		/// </summary>
		public override void Changed(ChartElementChange change) {
			if((change & ChartElementChange.SeriesDataProvider) > 0)
				sectionsData = null;
			base.Changed(change);
		}
		public abstract string ModelName { get; }
	}
}
