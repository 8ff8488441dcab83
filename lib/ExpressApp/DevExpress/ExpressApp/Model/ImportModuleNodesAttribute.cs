using System;

namespace DevExpress.ExpressApp.Model {
	// Names the module whose model nodes an assembly brings.
	[AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
	public class ImportModuleNodesAttribute : Attribute {
		private readonly Type moduleType;
		public ImportModuleNodesAttribute(Type moduleType) {
			this.moduleType = moduleType;
		}
		public Type ModuleType {
			get { return moduleType; }
		}
	}
}
