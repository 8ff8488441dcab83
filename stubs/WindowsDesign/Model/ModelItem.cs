// Stand-in for the WPF designer's editing model (Microsoft.Windows.Design.Model.ModelItem,
// ModelPropertyCollection, ModelProperty, ModelItemCollection): here a model item edits the live object
// it wraps, through its properties as TypeDescriptor sees them.
using System;
using System.Collections;
using System.ComponentModel;

namespace Microsoft.Windows.Design.Model {
	public class ModelItem {
		readonly object instance;
		readonly ModelPropertyCollection properties;
		internal ModelItem(object instance) {
			if(instance == null)
				throw new ArgumentNullException("instance");
			this.instance = instance;
			this.properties = new ModelPropertyCollection(this);
		}
		public ModelPropertyCollection Properties { get { return properties; } }
		public Type ItemType { get { return instance.GetType(); } }
		public object GetCurrentValue() { return instance; }
	}
	public class ModelPropertyCollection {
		readonly ModelItem parent;
		internal ModelPropertyCollection(ModelItem parent) {
			this.parent = parent;
		}
		public ModelProperty this[string propertyName] {
			get {
				PropertyDescriptor descriptor = TypeDescriptor.GetProperties(parent.GetCurrentValue())[propertyName];
				if(descriptor == null)
					throw new ArgumentException(parent.ItemType.Name + " has no property " + propertyName, "propertyName");
				return new ModelProperty(parent, descriptor);
			}
		}
	}
	public class ModelProperty {
		readonly ModelItem parent;
		readonly PropertyDescriptor descriptor;
		internal ModelProperty(ModelItem parent, PropertyDescriptor descriptor) {
			this.parent = parent;
			this.descriptor = descriptor;
		}
		public string Name { get { return descriptor.Name; } }
		public ModelItemCollection Collection {
			get {
				IList list = descriptor.GetValue(parent.GetCurrentValue()) as IList;
				if(list == null)
					throw new InvalidOperationException(Name + " is not a collection");
				return new ModelItemCollection(list);
			}
		}
		public ModelItem SetValue(object value) {
			descriptor.SetValue(parent.GetCurrentValue(), value);
			return value == null ? null : new ModelItem(value);
		}
	}
	public class ModelItemCollection {
		readonly IList list;
		internal ModelItemCollection(IList list) {
			this.list = list;
		}
		public ModelItem Add(object value) {
			list.Add(value);
			return new ModelItem(value);
		}
	}
}
