using System;
using System.Collections.Generic;

namespace DevExpress.Utils.Serializing.Helpers {
	public delegate bool XtraShouldSerializePropertyDelegate();
	/// <summary>
	/// Answers ShouldSerialize by property name through registered methods; a property with no
	/// registration is always serialized.
	/// </summary>
	public class XtraSupportShouldSerializeHelper {
		readonly Dictionary<string, XtraShouldSerializePropertyDelegate> methods = new Dictionary<string, XtraShouldSerializePropertyDelegate>();
		public void RegisterXtraShouldSerializeMethod(string propertyName, XtraShouldSerializePropertyDelegate method) {
			methods[propertyName] = method;
		}
		public bool ShouldSerialize(string propertyName) {
			XtraShouldSerializePropertyDelegate method;
			if (methods.TryGetValue(propertyName, out method))
				return method();
			return true;
		}
	}
}
