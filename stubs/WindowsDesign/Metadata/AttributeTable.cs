// Stand-in for Microsoft.Windows.Design.Metadata.AttributeTable of the WPF designer: a finished,
// read-only set of design-time attributes by type and member.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Microsoft.Windows.Design.Metadata {
	public sealed class AttributeTable {
		readonly Dictionary<Type, Attribute[]> typeAttributes;
		readonly Dictionary<Type, Dictionary<string, Attribute[]>> memberAttributes;
		internal AttributeTable(Dictionary<Type, List<Attribute>> typeAttributes, Dictionary<Type, Dictionary<string, List<Attribute>>> memberAttributes) {
			this.typeAttributes = typeAttributes.ToDictionary(p => p.Key, p => p.Value.ToArray());
			this.memberAttributes = memberAttributes.ToDictionary(p => p.Key, p => p.Value.ToDictionary(m => m.Key, m => m.Value.ToArray()));
		}
		public IEnumerable<Type> AttributedTypes { get { return typeAttributes.Keys.Union(memberAttributes.Keys); } }
		public IEnumerable<Attribute> GetCustomAttributes(Type type) {
			Attribute[] attributes;
			return typeAttributes.TryGetValue(type, out attributes) ? attributes : new Attribute[0];
		}
		public IEnumerable<Attribute> GetCustomAttributes(Type ownerType, string memberName) {
			Dictionary<string, Attribute[]> members;
			Attribute[] attributes;
			if(memberAttributes.TryGetValue(ownerType, out members) && members.TryGetValue(memberName, out attributes))
				return attributes;
			return new Attribute[0];
		}
	}
}
