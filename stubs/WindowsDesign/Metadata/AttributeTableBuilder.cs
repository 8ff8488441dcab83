// Stand-in for Microsoft.Windows.Design.Metadata.AttributeTableBuilder of the WPF designer: collects
// design-time attributes for types and their members into an AttributeTable.
using System;
using System.Collections.Generic;
using System.Windows;

namespace Microsoft.Windows.Design.Metadata {
	public class AttributeTableBuilder {
		readonly Dictionary<Type, List<Attribute>> typeAttributes = new Dictionary<Type, List<Attribute>>();
		readonly Dictionary<Type, Dictionary<string, List<Attribute>>> memberAttributes = new Dictionary<Type, Dictionary<string, List<Attribute>>>();
		public void AddCustomAttributes(Type type, params Attribute[] attributes) {
			if(type == null)
				throw new ArgumentNullException("type");
			GetList(typeAttributes, type).AddRange(attributes);
		}
		public void AddCustomAttributes(Type ownerType, DependencyProperty dependencyProperty, params Attribute[] attributes) {
			if(dependencyProperty == null)
				throw new ArgumentNullException("dependencyProperty");
			AddCustomAttributes(ownerType, dependencyProperty.Name, attributes);
		}
		public void AddCustomAttributes(Type ownerType, string memberName, params Attribute[] attributes) {
			if(ownerType == null)
				throw new ArgumentNullException("ownerType");
			if(string.IsNullOrEmpty(memberName))
				throw new ArgumentNullException("memberName");
			Dictionary<string, List<Attribute>> members;
			if(!memberAttributes.TryGetValue(ownerType, out members))
				memberAttributes[ownerType] = members = new Dictionary<string, List<Attribute>>();
			GetList(members, memberName).AddRange(attributes);
		}
		public AttributeTable CreateTable() {
			return new AttributeTable(typeAttributes, memberAttributes);
		}
		static List<Attribute> GetList<TKey>(Dictionary<TKey, List<Attribute>> lists, TKey key) {
			List<Attribute> list;
			if(!lists.TryGetValue(key, out list))
				lists[key] = list = new List<Attribute>();
			return list;
		}
	}
}
