// Stand-in for Microsoft.Windows.Design.PropertyEditing.NewItemTypesAttribute of the WPF designer: the
// types the property editor offers to create for a property or collection.
using System;
using System.Collections.Generic;

namespace Microsoft.Windows.Design.PropertyEditing {
	public sealed class NewItemTypesAttribute : Attribute {
		readonly Type[] types;
		public NewItemTypesAttribute(params Type[] types) {
			if(types == null || types.Length == 0)
				throw new ArgumentNullException("types");
			this.types = types;
		}
		public IEnumerable<Type> Types { get { return types; } }
	}
}
