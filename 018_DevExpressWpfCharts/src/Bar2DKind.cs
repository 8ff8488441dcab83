/*
 * Pairs a bar model type with a display name, which ToString returns.
 */
using System;

namespace DevExpress.Wpf.Charts {
	public class Bar2DKind {
		Type type;
		string name;
		public Type Type { get { return type; } }
		public string Name { get { return name; } }
		public Bar2DKind(Type type, string name) {
			this.type = type;
			this.name = name;
		}
		public override string ToString() {
			return name;
		}
	}
}
