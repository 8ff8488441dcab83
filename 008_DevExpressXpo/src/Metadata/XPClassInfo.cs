/*
 * Builds and serves the metadata of one class. Initialize works out persistence, the nearest
 * persistent base, the inheritance mapping, the table name, the members and the key. It must run
 * once after construction, and it may call back into the dictionary for ancestors. Members are
 * gathered by reflection from the root type down, and the session's service fields are added after
 * them. The other methods read that member list: filtered views, the referenced classes, recursive
 * touching, instance creation and the columns, keys and indexes put into a DBTable.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using DevExpress.Xpo.DB;
using DevExpress.Xpo.Helpers;
using DevExpress.Xpo.Metadata.Helpers;

namespace DevExpress.Xpo.Metadata {
	/// <summary>
	/// The metadata of one class: its members, key, table and the service fields (deletion mark,
	/// lock value, stored type) that persistent objects carry.
	/// </summary>
	public class XPClassInfo {
		/// <summary>
		/// These names are both the member names of the lock service fields and the keys the lock
		/// properties look them up by.
		/// </summary>
		public const string OptimisticLockFieldName = "OptimisticLockField";
		public const string OptimisticLockFieldInDataLayerName = "OptimisticLockFieldInDataLayer";
		readonly XPDictionary dictionary;
		readonly Type classType;
		readonly List<XPMemberInfo> members = new List<XPMemberInfo>();
		/// <summary>
		/// The fields below stay at their defaults until Initialize runs.
		/// </summary>
		XPClassInfo baseClass;
		XPMemberInfo keyProperty;
		bool isPersistent;
		string tableName;
		MapInheritanceType tableMapType;
		/// <summary>
		/// XPDictionary.GetClassInfo caches the new instance before calling Initialize, so a lookup
		/// of the same type during initialization finds this object.
		/// </summary>
		internal XPClassInfo(XPDictionary dictionary, Type classType) {
			this.dictionary = dictionary;
			this.classType = classType;
		}
		/// <summary>
		/// Value types and string are never persistent. [NonPersistent] on the type wins, and
		/// [Persistent] counts only when declared on the type itself (inherit false).
		/// </summary>
		internal static bool IsPersistentType(Type type) {
			if(type == null || type.IsPrimitive || type.IsValueType || type == typeof(string))
				return false;
			if(type.IsDefined(typeof(NonPersistentAttribute), false))
				return false;
			return typeof(PersistentBase).IsAssignableFrom(type) || type.IsDefined(typeof(PersistentAttribute), false);
		}
		internal void Initialize() {
			// Abstract classes still get metadata but report IsPersistent false.
			isPersistent = IsPersistentType(classType) && !classType.IsAbstract;
			// Non-persistent intermediate types are skipped, and the walk stops at the first
			// persistent ancestor.
			for(Type t = classType.BaseType; t != null && baseClass == null; t = t.BaseType)
				if(IsPersistentType(t))
					baseClass = dictionary.GetClassInfo(t);
			MapInheritanceAttribute map = (MapInheritanceAttribute)Attribute.GetCustomAttribute(classType, typeof(MapInheritanceAttribute), false);
			// For a class with no persistent base, MapInheritance is ignored and the class keeps
			// its own table.
			tableMapType = map != null && baseClass != null ? map.MapType : MapInheritanceType.OwnTable;
			PersistentAttribute persistent = (PersistentAttribute)Attribute.GetCustomAttribute(classType, typeof(PersistentAttribute), false);
			// A ParentTable class reuses its base's table name, which is set because GetClassInfo
			// initializes the base first. Otherwise [Persistent("Orders")] gives "Orders" and no
			// mapping gives the simple type name.
			tableName = tableMapType == MapInheritanceType.ParentTable ? baseClass.TableName
				: persistent != null && !string.IsNullOrEmpty(persistent.MapTo) ? persistent.MapTo : classType.Name;
			List<Type> hierarchy = new List<Type>();
			// Types are inserted at the front, so the list runs from the root type to this class.
			for(Type t = classType; t != null && t != typeof(object); t = t.BaseType)
				hierarchy.Insert(0, t);
			foreach(Type t in hierarchy) {
				foreach(MemberInfo mi in t.GetMembers(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly)) {
					// Indexers and readonly fields are excluded; only public instance members
					// declared on each level are read.
					if(mi is PropertyInfo && ((PropertyInfo)mi).GetIndexParameters().Length == 0 || mi is FieldInfo && !((FieldInfo)mi).IsInitOnly)
						if(GetMember(mi.Name) == null)
							members.Add(new XPMemberInfo(this, mi));
				}
			}
			// The gcRecord and optimisticLockField members are persistent. The data-layer lock
			// copy is not, so it is stored nowhere.
			if(typeof(PersistentBase).IsAssignableFrom(classType)) {
				members.Add(new XPMemberInfo(this, GCRecordField.StaticName, typeof(int?), true,
					o => ((PersistentBase)o).gcRecord, (o, v) => ((PersistentBase)o).gcRecord = (int?)v));
				members.Add(new XPMemberInfo(this, OptimisticLockFieldName, typeof(int?), true,
					o => ((PersistentBase)o).optimisticLockField, (o, v) => ((PersistentBase)o).optimisticLockField = (int?)v));
				members.Add(new XPMemberInfo(this, OptimisticLockFieldInDataLayerName, typeof(int?), false,
					o => ((PersistentBase)o).optimisticLockFieldInDataLayer, (o, v) => ((PersistentBase)o).optimisticLockFieldInDataLayer = (int?)v));
			}
			if(typeof(XPObject).IsAssignableFrom(classType))
				members.Add(new XPMemberInfo(this, XPObjectType.ObjectTypePropertyName, typeof(XPObjectType), true,
					o => ((XPObject)o).objectType, (o, v) => ((XPObject)o).objectType = (XPObjectType)v));
			// If several members carry [Key], the last one in list order becomes the key.
			foreach(XPMemberInfo mi in members)
				if(mi.IsKey)
					keyProperty = mi;
			// The fallback looks up the base key by name among this class's own members; a base
			// without a key passes null, which matches no member.
			if(keyProperty == null && baseClass != null)
				keyProperty = GetMember(baseClass.KeyProperty == null ? null : baseClass.KeyProperty.Name);
		}
		public XPDictionary Dictionary { get { return dictionary; } }
		public Type ClassType { get { return classType; } }
		public string FullName { get { return classType.FullName; } }
		public string AssemblyName { get { return classType.Assembly.GetName().Name; } }
		public bool IsPersistent { get { return isPersistent; } }
		public XPClassInfo BaseClass { get { return baseClass; } }
		public string TableName { get { return tableName; } }
		public MapInheritanceType TableMapType { get { return tableMapType; } }
		/// <summary>
		/// The class whose table holds this class's rows.
		/// </summary>
		public XPClassInfo TableClass { get { return tableMapType == MapInheritanceType.ParentTable ? baseClass.TableClass : this; } }
		/// <summary>
		/// The classes of one hierarchy share their keys (one key across the tables that store
		/// them), so they share one identity map.
		/// </summary>
		public XPClassInfo IdClass { get { return baseClass != null ? baseClass.IdClass : this; } }
		public XPMemberInfo KeyProperty { get { return keyProperty; } }
		/// <summary>
		/// The read-only wrapper is a live view of the list, not a copy.
		/// </summary>
		public IList<XPMemberInfo> Members { get { return members.AsReadOnly(); } }
		public XPMemberInfo GetMember(string name) {
			// This is a linear, case-sensitive search that returns the first member of that name.
			foreach(XPMemberInfo mi in members)
				if(mi.Name == name)
					return mi;
			return null;
		}
		public ICollection<XPMemberInfo> PersistentProperties {
			// FindAll builds a new list on each call, so changes to it do not reach the class.
			get { return members.FindAll(mi => mi.IsPersistent); }
		}
		public ICollection<XPMemberInfo> ObjectProperties {
			get { return members.FindAll(mi => mi.IsPersistent && mi.ReferenceType != null); }
		}
		public ICollection<XPMemberInfo> CollectionProperties {
			get { return members.FindAll(mi => mi.IsCollection); }
		}
		/// <summary>
		/// Each of these is a presence check by member name; the members exist only for the class
		/// kinds that Initialize adds them to.
		/// </summary>
		public bool IsGCRecordObject { get { return GetMember(GCRecordField.StaticName) != null; } }
		public bool IsTypedObject { get { return GetMember(XPObjectType.ObjectTypePropertyName) != null; } }
		public XPMemberInfo OptimisticLockField { get { return GetMember(OptimisticLockFieldName); } }
		public XPMemberInfo OptimisticLockFieldInDataLayer { get { return GetMember(OptimisticLockFieldInDataLayerName); } }
		public object GetId(object theObject) {
			// This needs a key member; a class without one has no KeyProperty to read.
			return keyProperty.GetValue(theObject);
		}
		public bool IsAssignableTo(XPClassInfo other) {
			return other.ClassType.IsAssignableFrom(classType);
		}
		/// <summary>
		/// The classes this class's persistent members refer to.
		/// </summary>
		public ICollection<XPClassInfo> GetRefTypes() {
			// Each referenced class appears once, in the order of its first reference.
			List<XPClassInfo> result = new List<XPClassInfo>();
			foreach(XPMemberInfo mi in ObjectProperties)
				if(!result.Contains(mi.ReferenceType))
					result.Add(mi.ReferenceType);
			return result;
		}
		/// <summary>
		/// Reads the metadata of this class and, once each, of every class it refers to.
		/// </summary>
		public void TouchRecursive(Dictionary<XPClassInfo, XPClassInfo> touched) {
			// Marking the class before recursing stops cycles: with A referring to B and B to A,
			// each is touched once.
			if(touched.ContainsKey(this))
				return;
			touched.Add(this, this);
			foreach(XPClassInfo ci in GetRefTypes())
				ci.TouchRecursive(touched);
			if(baseClass != null)
				baseClass.TouchRecursive(touched);
		}
		public object CreateNewObject(Session session) {
			// A constructor taking a Session, of any visibility, is preferred; otherwise the
			// parameterless constructor, private ones included, is used.
			ConstructorInfo ctor = classType.GetConstructor(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, null, new Type[] { typeof(Session) }, null);
			object result = ctor != null ? ctor.Invoke(new object[] { session }) : Activator.CreateInstance(classType, true);
			PersistentBase persistent = result as PersistentBase;
			// The session field is set even when the constructor already received the session.
			if(persistent != null)
				persistent.session = session;
			return result;
		}
		internal void FillTable(DBTable table) {
			foreach(XPMemberInfo mi in PersistentProperties) {
				// Each persistent member becomes one column named by its MappingField.
				DBColumn column = new DBColumn(mi.MappingField, mi.IsKey, mi.StorageType, mi.Size);
				column.IsIdentity = mi.IsIdentity;
				table.AddColumn(column);
				if(mi.IsKey)
					table.PrimaryKey = mi.MappingField;
				// The foreign key points at the referenced class's table and key column. Several
				// classes can fill one table, so a column that already has a foreign key gets no
				// second one.
				if(mi.ReferenceType != null && !table.ForeignKeys.Exists(fk => fk.Column == mi.MappingField))
					table.ForeignKeys.Add(new DBForeignKey(mi.MappingField, mi.ReferenceType.TableName, mi.ReferenceType.KeyProperty.MappingField));
				IndexedAttribute indexed = (IndexedAttribute)mi.GetAttributeInfo(typeof(IndexedAttribute));
				// Only an index whose first column is this field counts as existing, so each
				// indexed field adds one index at most.
				if(indexed != null && !table.Indexes.Exists(i => i.Columns[0] == mi.MappingField))
					table.Indexes.Add(new DBIndex(mi.MappingField, indexed.Unique));
			}
		}
		public override string ToString() {
			return FullName;
		}
	}
}
