using System;

namespace DevExpress.ExpressApp.Core.DictionaryHelpers {
	// Named in a schema as RefNodeName="{Type}Parameter": the nodes an attribute may refer to.
	public abstract class AttributeRefNodeProvider {
		private readonly string parameter;
		protected AttributeRefNodeProvider(string parameter) {
			this.parameter = parameter;
		}
		public string Parameter {
			get { return parameter; }
		}
		protected abstract ReadOnlyDictionaryNodeCollection GetNodesCollectionInternal(DictionaryNode node, string attributeName);
		public ReadOnlyDictionaryNodeCollection GetNodesCollection(DictionaryNode node, string attributeName) {
			return GetNodesCollectionInternal(node, attributeName);
		}
	}
	// Named in a schema as DefaultValueExpr="{Type}": the value of an attribute the node lacks.
	public class AttributeValueCalculator {
		private readonly string parameter;
		public AttributeValueCalculator(string parameter) {
			this.parameter = parameter;
		}
		public string Parameter {
			get { return parameter; }
		}
		public virtual string DefaultValue(DictionaryAttribute attribute) {
			return string.Empty;
		}
	}
}
