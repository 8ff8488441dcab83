/*
 * Resolves the default of a model attribute that has no stored value, using the attribute's schema
 * entry. GetDefaultValue takes a plain DefaultValue, or a DefaultValueExpr that either names a
 * calculator type in braces or points to an attribute of another node. Calculators are created by
 * reflection once per expression and cached in a shared dictionary.
 */
using System;
using System.Collections.Generic;
using DevExpress.Persistent.Base;

namespace DevExpress.ExpressApp.Core.DictionaryHelpers {
	// Computes the value of an attribute the model does not hold; named in the schema as
	// DefaultValueExpr="{TypeName}Parameter".
	public class AttributeValueCalculator {
		private readonly string parameter;
		public AttributeValueCalculator(string parameter) {
			this.parameter = parameter;
		}
		public string Parameter {
			get { return parameter; }
		}
		/// <summary>
		/// The base result is the empty string; derived calculators override it.
		/// </summary>
		public virtual string DefaultValue(DictionaryAttribute attribute) {
			return string.Empty;
		}
	}
	// Lists the nodes an attribute may refer to; named in the schema as
	// RefNodeName="{TypeName}Parameter".
	public abstract class AttributeRefNodeProvider {
		private readonly string parameter;
		protected AttributeRefNodeProvider(string parameter) {
			this.parameter = parameter;
		}
		public string Parameter {
			get { return parameter; }
		}
		protected abstract ReadOnlyDictionaryNodeCollection GetNodesCollectionInternal(DictionaryNode node, string attributeName);
		/// <summary>
		/// Public entry point that forwards to the derived class's GetNodesCollectionInternal.
		/// </summary>
		public ReadOnlyDictionaryNodeCollection GetNodesCollection(DictionaryNode node, string attributeName) {
			return GetNodesCollectionInternal(node, attributeName);
		}
	}
	// The default of a missing attribute from its schema: DefaultValue, or DefaultValueExpr with
	// a calculator type or "SourceNode=<path>; SourceAttribute=@<name>".
	public static class DefaultValueHelper {
		private static readonly Dictionary<string, AttributeValueCalculator> calculators = new Dictionary<string, AttributeValueCalculator>();
		private static AttributeValueCalculator GetCalculator(string expression) {
			AttributeValueCalculator result;
			// The lock guards the shared cache, so concurrent callers create and store each
			// calculator once.
			lock(calculators) {
				if(!calculators.TryGetValue(expression, out result)) {
					int end = expression.IndexOf('}');
					// The text between the braces is the type name and the rest is the constructor
					// parameter. Example: "{T}p" gives end 2, type "T" and parameter "p".
					result = (AttributeValueCalculator)ReflectionHelper.CreateObject(expression.Substring(1, end - 1), expression.Substring(end + 1));
					calculators[expression] = result;
				}
			}
			return result;
		}
		public static string GetDefaultValue(DictionaryNode node, string attributeName) {
			NodeSchema schema = node.NodeSchema;
			DictionaryNode attributeSchema = schema != null ? schema.FindAttributeSchema(attributeName) : null;
			if(attributeSchema == null) {
				return null;
			}
			string expression = attributeSchema.GetAttributeValue("DefaultValueExpr", null);
			if(string.IsNullOrEmpty(expression)) {
				return attributeSchema.GetAttributeValue("DefaultValue", null);
			}
			if(expression.StartsWith("{")) {
				// A fresh attribute parented to the node gives the calculator access to the node
				// the default is for.
				DictionaryAttribute attribute = new DictionaryAttribute(attributeName);
				attribute.parent = node;
				return GetCalculator(expression).DefaultValue(attribute);
			}
			string sourceNode = null;
			string sourceAttribute = null;
			foreach(string part in expression.Split(';')) {
				// Splitting only on the first '=' keeps any '=' inside the value. Example:
				// "SourceNode=A; SourceAttribute=@B" reads node path "A" and attribute "B".
				string[] pair = part.Split(new char[] { '=' }, 2);
				if(pair.Length == 2 && pair[0].Trim() == "SourceNode") {
					sourceNode = pair[1].Trim();
				}
				else if(pair.Length == 2 && pair[0].Trim() == "SourceAttribute") {
					sourceAttribute = pair[1].Trim().TrimStart('@');
				}
			}
			// The path is resolved from the root node. The result is null when either part is
			// missing or the node is not found.
			DictionaryNode source = sourceNode != null ? node.GetRootNode().FindChildNodeByPath(sourceNode) as DictionaryNode : null;
			return source != null && sourceAttribute != null ? source.GetAttributeValue(sourceAttribute, null) : null;
		}
	}
}
