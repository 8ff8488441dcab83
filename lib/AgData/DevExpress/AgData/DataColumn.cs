using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;

namespace DevExpress.AgData {
	/// <summary>
	/// One property of the data source's rows, read and written through its property descriptor.
	/// </summary>
	public class DataColumn {
		readonly PropertyDescriptor descriptor;
		public DataColumn(PropertyDescriptor descriptor) {
			this.descriptor = descriptor;
		}
		public string Name { get { return descriptor.Name; } }
		public Type Type { get { return descriptor.PropertyType; } }
		public bool ReadOnly { get { return descriptor.IsReadOnly; } }
		public PropertyDescriptor PropertyDescriptor { get { return descriptor; } }
		public object GetValue(object row) {
			return row == null ? null : descriptor.GetValue(row);
		}
		public void SetValue(object row, object value) {
			descriptor.SetValue(row, value);
		}
		public override string ToString() { return Name; }
	}
	public class DataColumnCollection : Collection<DataColumn> {
		/// <summary>
		/// The column of that name, or null.
		/// </summary>
		public DataColumn this[string name] {
			get {
				foreach(DataColumn column in this)
					if(column.Name == name) return column;
				return null;
			}
		}
	}
}
