using System;
using System.Collections;
using System.ComponentModel;
using System.Reflection;
using DevExpress.Data.Filtering.Exceptions;

namespace DevExpress.Data.Filtering.Helpers {
	/// <summary>
	/// How an evaluator reads a property path ("Customer.Name") of the object it evaluates.
	/// </summary>
	public abstract class EvaluatorContextDescriptor {
		public abstract object GetPropertyValue(object source, string propertyPath);
		public virtual IEnumerable GetCollectionContexts(object source, string collectionName) {
			return (IEnumerable)GetPropertyValue(source, collectionName);
		}
	}
	/// <summary>
	/// Reads the path through the objects' properties (their type descriptors) or public fields;
	/// a null on the way gives null, a name the object does not have raises
	/// InvalidPropertyPathException. "This" is the object itself.
	/// </summary>
	public class EvaluatorContextDescriptorDefault : EvaluatorContextDescriptor {
		public EvaluatorContextDescriptorDefault() { }
		public EvaluatorContextDescriptorDefault(Type objectType) {
			ObjectType = objectType;
		}
		public Type ObjectType { get; private set; }
		public override object GetPropertyValue(object source, string propertyPath) {
			object current = source;
			foreach(string name in propertyPath.Split('.')) {
				if(current == null || current is DBNull)
					return null;
				if(name == "This")
					continue;
				PropertyDescriptor property = TypeDescriptor.GetProperties(current).Find(name, false);
				if(property != null) {
					current = property.GetValue(current);
					continue;
				}
				FieldInfo field = current.GetType().GetField(name, BindingFlags.Public | BindingFlags.Instance);
				if(field == null)
					throw new InvalidPropertyPathException("The '" + current.GetType().FullName + "' type has no '" + name + "' member (path '" + propertyPath + "')");
				current = field.GetValue(current);
			}
			return current;
		}
	}
}
