using System;
using System.ComponentModel;

namespace DevExpress.Utils.Design {
	/// <summary>
	/// Shows an object's properties as expandable in a property grid.
	/// </summary>
	public class UniversalTypeConverterEx : ExpandableObjectConverter {
	}
	/// <summary>
	/// Shows a collection in a property grid as a caption with no sub-properties.
	/// </summary>
	public class UniversalCollectionTypeConverter : CollectionConverter {
	}
}
