// Stand-in for Microsoft.Windows.Design.Metadata.MetadataStore of the WPF designer: keeps every table
// registered, in order, and answers the designer's questions about a type or member from all of them.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Microsoft.Windows.Design.Metadata {
	public static class MetadataStore {
		static readonly List<AttributeTable> tables = new List<AttributeTable>();
		public static void AddAttributeTable(AttributeTable table) {
			if(table == null)
				throw new ArgumentNullException("table");
			lock(tables)
				tables.Add(table);
		}
		public static IList<AttributeTable> Tables {
			get {
				lock(tables)
					return tables.ToArray();
			}
		}
		public static IEnumerable<Attribute> GetAttributes(Type type) {
			return Tables.SelectMany(t => t.GetCustomAttributes(type));
		}
		public static IEnumerable<Attribute> GetAttributes(Type ownerType, string memberName) {
			return Tables.SelectMany(t => t.GetCustomAttributes(ownerType, memberName));
		}
	}
}
