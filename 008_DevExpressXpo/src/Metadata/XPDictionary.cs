using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using DevExpress.Xpo.DB;
using DevExpress.Xpo.Exceptions;
using DevExpress.Xpo.Metadata.Helpers;
using DevExpress.Xpo.Helpers;

namespace DevExpress.Xpo.Metadata {
	public class ClassInfoEventArgs : EventArgs {
		public ClassInfoEventArgs(XPClassInfo classInfo) {
			ClassInfo = classInfo;
		}
		public XPClassInfo ClassInfo { get; private set; }
	}
	public abstract class ValueConverter {
		public abstract object ConvertFromStorageType(object value);
		public abstract object ConvertToStorageType(object value);
		public abstract Type StorageType { get; }
	}
	/// <summary>
	/// The metadata of the persistent classes, read from the classes by reflection on first use.
	/// </summary>
	public class XPDictionary {
		readonly Dictionary<Type, XPClassInfo> classes = new Dictionary<Type, XPClassInfo>();
		public event ClassInfoEventHandler ClassInfoChanged;
		public XPClassInfo GetClassInfo(Type classType) {
			lock(classes) {
				XPClassInfo result;
				if(!classes.TryGetValue(classType, out result)) {
					result = new XPClassInfo(this, classType);
					classes.Add(classType, result);
					result.Initialize();
				}
				return result;
			}
		}
		public XPClassInfo GetClassInfo(object theObject) {
			IXPClassInfoProvider provider = theObject as IXPClassInfoProvider;
			if(provider != null && provider.ClassInfo != null)
				return provider.ClassInfo;
			return GetClassInfo(theObject.GetType());
		}
		public XPClassInfo GetClassInfo(string assemblyName, string typeName) {
			XPClassInfo result = QueryClassInfo(assemblyName, typeName);
			if(result == null)
				throw new InvalidOperationException("Class '" + typeName + "' of assembly '" + assemblyName + "' is not found");
			return result;
		}
		/// <summary>
		/// The metadata of a persistent object's class; null for null and for values that are no
		/// persistent objects.
		/// </summary>
		public XPClassInfo QueryClassInfo(object theObject) {
			if(theObject == null || theObject is XPClassInfo)
				return null;
			return QueryClassInfo(theObject.GetType());
		}
		public XPClassInfo QueryClassInfo(Type classType) {
			return XPClassInfo.IsPersistentType(classType) ? GetClassInfo(classType) : null;
		}
		public XPClassInfo QueryClassInfo(string assemblyName, string typeName) {
			lock(classes) {
				foreach(XPClassInfo ci in classes.Values)
					if(ci.FullName == typeName && ci.AssemblyName == assemblyName)
						return ci;
			}
			foreach(Assembly assembly in AppDomain.CurrentDomain.GetAssemblies()) {
				if(assembly.GetName().Name != assemblyName)
					continue;
				Type type = assembly.GetType(typeName);
				if(type != null)
					return GetClassInfo(type);
			}
			return null;
		}
		protected internal void OnClassInfoChanged(XPClassInfo classInfo) {
			if(ClassInfoChanged != null)
				ClassInfoChanged(this, new ClassInfoEventArgs(classInfo));
		}
		/// <summary>
		/// The given persistent classes with the classes whose tables they need (referenced classes,
		/// the parent of a class stored in its parent's table, the type records), less those
		/// already ensured.
		/// </summary>
		public ICollection<XPClassInfo> ExpandTypesToEnsure(XPClassInfo[] types, Dictionary<XPClassInfo, bool> ensured) {
			List<XPClassInfo> result = new List<XPClassInfo>();
			Queue<XPClassInfo> queue = new Queue<XPClassInfo>(types);
			while(queue.Count > 0) {
				XPClassInfo ci = queue.Dequeue();
				if(ci == null || !ci.IsPersistent || ensured.ContainsKey(ci) || result.Contains(ci))
					continue;
				result.Add(ci);
				foreach(XPClassInfo refType in ci.GetRefTypes())
					queue.Enqueue(refType);
				if(ci.TableMapType == MapInheritanceType.ParentTable)
					queue.Enqueue(ci.BaseClass);
			}
			return result;
		}
		/// <summary>
		/// One table per table name; classes stored in their parent's table add their columns to it.
		/// </summary>
		public static DBTable[] CollectTables(ICollection<XPClassInfo> classes) {
			List<DBTable> tables = new List<DBTable>();
			Dictionary<string, XPClassInfo> owners = new Dictionary<string, XPClassInfo>(StringComparer.OrdinalIgnoreCase);
			foreach(XPClassInfo ci in classes) {
				XPClassInfo owner;
				if(owners.TryGetValue(ci.TableName, out owner) && owner != ci.TableClass)
					throw new SameTableNameException(owner, ci.TableClass);
				owners[ci.TableName] = ci.TableClass;
				DBTable table = tables.Find(t => string.Equals(t.Name, ci.TableName, StringComparison.OrdinalIgnoreCase));
				if(table == null) {
					table = new DBTable(ci.TableName);
					tables.Add(table);
				}
				ci.FillTable(table);
			}
			return tables.ToArray();
		}
	}
}
