/*
 * Describes CLR types and their public properties through ITypeInfo and IMemberInfo, built by
 * reflection and kept in one registry per XafTypesInfo. FindTypeInfo creates entries on demand,
 * and LoadTypes registers every type an assembly exposes. Queries such as Descendants and
 * PersistentTypes look only at what has been registered so far, so their results grow as more
 * assemblies load. Attributes are read once when an entry is created and cached in a list that
 * AddAttribute may extend. Each member wrapper refers back to its owning TypeInfo, and each
 * TypeInfo refers to the registry that created it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;
using DevExpress.Xpo;

namespace DevExpress.ExpressApp.DC {
	public interface IAssemblyInfo {
		Assembly Assembly { get; }
		string FullName { get; }
		bool AllTypesLoaded { get; }
	}
	public interface IMemberInfo {
		string Name { get; }
		string DisplayName { get; }
		Type MemberType { get; }
		ITypeInfo MemberTypeInfo { get; }
		ITypeInfo Owner { get; }
		bool IsVisible { get; }
		bool IsReadOnly { get; }
		bool IsPublic { get; }
		bool IsPersistent { get; }
		bool IsAggregated { get; }
		bool IsList { get; }
		Type ListElementType { get; }
		bool IsManyToMany { get; }
		object GetValue(object obj);
		void SetValue(object obj, object value);
		T FindAttribute<T>() where T : Attribute;
		IEnumerable<T> FindAttributes<T>() where T : Attribute;
	}
	public interface ITypeInfo {
		Type Type { get; }
		string Name { get; }
		string FullName { get; }
		ITypeInfo Base { get; }
		IAssemblyInfo AssemblyInfo { get; }
		bool IsPersistent { get; }
		bool IsAbstract { get; }
		bool IsInterface { get; }
		bool IsVisible { get; }
		IEnumerable<IMemberInfo> Members { get; }
		IEnumerable<IMemberInfo> OwnMembers { get; }
		IEnumerable<ITypeInfo> Descendants { get; }
		IEnumerable<ITypeInfo> Implementors { get; }
		IMemberInfo KeyMember { get; }
		IMemberInfo DefaultMember { get; }
		IMemberInfo FindMember(string name);
		T FindAttribute<T>() where T : Attribute;
		IEnumerable<T> FindAttributes<T>() where T : Attribute;
		void AddAttribute(Attribute attribute);
		bool IsAssignableFrom(ITypeInfo typeInfo);
	}
	public interface ITypesInfo {
		ITypeInfo FindTypeInfo(Type type);
		ITypeInfo FindTypeInfo(string typeName);
		IAssemblyInfo FindAssemblyInfo(Assembly assembly);
		void LoadTypes(Assembly assembly);
		IEnumerable<ITypeInfo> PersistentTypes { get; }
	}
	public class AssemblyInfo : IAssemblyInfo {
		private readonly Assembly assembly;
		/// <summary>
		/// Set by XafTypesInfo.LoadTypes after the assembly's types have been registered.
		/// </summary>
		internal bool allTypesLoaded;
		public AssemblyInfo(Assembly assembly) {
			this.assembly = assembly;
		}
		public Assembly Assembly {
			get { return assembly; }
		}
		public string FullName {
			get { return assembly.FullName; }
		}
		public bool AllTypesLoaded {
			get { return allTypesLoaded; }
		}
	}
	public partial class XafMemberInfo : IMemberInfo {
		private readonly TypeInfo owner;
		private readonly PropertyInfo property;
		private readonly List<Attribute> attributes;
		public XafMemberInfo(TypeInfo owner, PropertyInfo property) {
			this.owner = owner;
			this.property = property;
			// Attributes, including inherited ones, are read once here. Later lookups scan this
			// list in order and return the first match.
			attributes = new List<Attribute>((Attribute[])Attribute.GetCustomAttributes(property, true));
		}
		public string Name {
			get { return property.Name; }
		}
		public string DisplayName {
			get {
				DisplayNameAttribute attribute = FindAttribute<DisplayNameAttribute>();
				return attribute != null ? attribute.DisplayName : string.Empty;
			}
		}
		public Type MemberType {
			get { return property.PropertyType; }
		}
		public Type DeclaringType {
			get { return property.DeclaringType; }
		}
		public ITypeInfo MemberTypeInfo {
			get { return owner.TypesInfo.FindTypeInfo(property.PropertyType); }
		}
		public ITypeInfo Owner {
			get { return owner; }
		}
		public bool IsVisible {
			get {
				BrowsableAttribute browsable = FindAttribute<BrowsableAttribute>();
				return IsPublic && (browsable == null || browsable.Browsable);
			}
		}
		public bool IsReadOnly {
			// GetSetMethod() returns only a public setter, so a property with a private setter
			// also counts as read-only.
			get { return !property.CanWrite || property.GetSetMethod() == null; }
		}
		public bool IsPublic {
			// GetGetMethod() without arguments finds only a public getter.
			get { return property.GetGetMethod() != null; }
		}
		public bool IsPersistent {
			// A member is stored only if its owner is persistent, it is not marked NonPersistent,
			// it is writable or explicitly marked Persistent, and it is not a list.
			get { return owner.IsPersistent && FindAttribute<NonPersistentAttribute>() == null && (!IsReadOnly || FindAttribute<PersistentAttribute>() != null) && !IsList; }
		}
		public bool IsAggregated {
			get { return FindAttribute<AggregatedAttribute>() != null; }
		}
		public bool IsList {
			// Any IEnumerable except string and byte[] counts as a list. Example: a List<Order>
			// property is a list, and a string property is not.
			get { return property.PropertyType != typeof(string) && typeof(IEnumerable).IsAssignableFrom(property.PropertyType) && property.PropertyType != typeof(byte[]); }
		}
		public Type ListElementType {
			get {
				if(!IsList) {
					return null;
				}
				Type type = property.PropertyType;
				if(type.IsArray) {
					return type.GetElementType();
				}
				// Walks up the base types to the first generic type with exactly one argument.
				// Example: a class deriving from List<Order> gives Order. A Dictionary<K,V> has
				// two arguments and no such base, so the result is object.
				for(Type current = type; current != null; current = current.BaseType) {
					if(current.IsGenericType && current.GetGenericArguments().Length == 1) {
						return current.GetGenericArguments()[0];
					}
				}
				return typeof(object);
			}
		}
		public object GetValue(object obj) {
			// A null object yields null rather than an exception.
			return obj == null ? null : property.GetValue(obj, null);
		}
		public void SetValue(object obj, object value) {
			property.SetValue(obj, value, null);
		}
		public T FindAttribute<T>() where T : Attribute {
			foreach(Attribute attribute in attributes) {
				if(attribute is T) {
					return (T)attribute;
				}
			}
			return null;
		}
		public IEnumerable<T> FindAttributes<T>() where T : Attribute {
			List<T> result = new List<T>();
			foreach(Attribute attribute in attributes) {
				if(attribute is T) {
					result.Add((T)attribute);
				}
			}
			return result;
		}
		public override string ToString() {
			return owner.Name + "." + Name;
		}
	}
	public partial class TypeInfo : ITypeInfo {
		private readonly XafTypesInfo typesInfo;
		private readonly Type type;
		private readonly List<Attribute> attributes;
		private List<IMemberInfo> members;
		public TypeInfo(XafTypesInfo typesInfo, Type type) {
			this.typesInfo = typesInfo;
			this.type = type;
			// Inherited attributes are included. AddAttribute appends to this same list, so added
			// attributes are found after the original ones.
			attributes = new List<Attribute>((Attribute[])Attribute.GetCustomAttributes(type, true));
		}
		internal XafTypesInfo TypesInfo {
			get { return typesInfo; }
		}
		public Type Type {
			get { return type; }
		}
		public string Name {
			get { return type.Name; }
		}
		public string FullName {
			get { return type.FullName; }
		}
		public ITypeInfo Base {
			get { return type.BaseType != null ? typesInfo.FindTypeInfo(type.BaseType) : null; }
		}
		public IAssemblyInfo AssemblyInfo {
			get { return typesInfo.FindAssemblyInfo(type.Assembly); }
		}
		// A class of the ORM (or one marked persistent) that is not marked non-persistent.
		public bool IsPersistent {
			get {
				// Persistent means a class that implements IXPObject or carries
				// PersistentAttribute, and does not itself declare NonPersistentAttribute. Because
				// inherit is false, a NonPersistent mark on a base class does not count.
				return type.IsClass && (typeof(IXPObject).IsAssignableFrom(type) || FindAttribute<PersistentAttribute>() != null)
					&& !Attribute.IsDefined(type, typeof(NonPersistentAttribute), false);
			}
		}
		public bool IsAbstract {
			get { return type.IsAbstract; }
		}
		public bool IsInterface {
			get { return type.IsInterface; }
		}
		public bool IsVisible {
			get {
				BrowsableAttribute browsable = FindAttribute<BrowsableAttribute>();
				return type.IsPublic && (browsable == null || browsable.Browsable);
			}
		}
		public IEnumerable<IMemberInfo> Members {
			get {
				// Built on first access and cached: the public instance properties that have no
				// index parameters.
				if(members == null) {
					members = new List<IMemberInfo>();
					foreach(PropertyInfo property in type.GetProperties(BindingFlags.Public | BindingFlags.Instance)) {
						if(property.GetIndexParameters().Length == 0) {
							members.Add(new XafMemberInfo(this, property));
						}
					}
				}
				return members;
			}
		}
		public IEnumerable<IMemberInfo> OwnMembers {
			get {
				List<IMemberInfo> result = new List<IMemberInfo>();
				foreach(IMemberInfo member in Members) {
					// Keeps the members declared on this type itself and drops inherited ones.
					if(type.GetProperty(member.Name, BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly) != null) {
						result.Add(member);
					}
				}
				return result;
			}
		}
		public IEnumerable<ITypeInfo> Descendants {
			get {
				List<ITypeInfo> result = new List<ITypeInfo>();
				// Scans a snapshot of the registered types, so a descendant from an assembly not
				// yet loaded is missing. For an interface this yields its implementing types,
				// which is why Implementors gives the same result.
				foreach(TypeInfo info in typesInfo.LoadedTypes) {
					if(info != this && type.IsAssignableFrom(info.Type)) {
						result.Add(info);
					}
				}
				return result;
			}
		}
		public IEnumerable<ITypeInfo> Implementors {
			get { return Descendants; }
		}
		public IMemberInfo KeyMember {
			get {
				// The first member marked with KeyAttribute wins; otherwise a member named Oid, or
				// null.
				foreach(IMemberInfo member in Members) {
					if(member.FindAttribute<KeyAttribute>() != null) {
						return member;
					}
				}
				return FindMember("Oid");
			}
		}
		public IMemberInfo DefaultMember {
			get {
				// Tries DefaultPropertyAttribute first, then a member named Name, then Title; null
				// when none exists.
				DefaultPropertyAttribute attribute = FindAttribute<DefaultPropertyAttribute>();
				if(attribute != null) {
					return FindMember(attribute.Name);
				}
				IMemberInfo result = FindMember("Name");
				return result != null ? result : FindMember("Title");
			}
		}
		public IMemberInfo FindMember(string name) {
			// Dotted names are member paths and go to FindMemberPath. Plain names are compared
			// case-sensitively.
			if(name != null && name.IndexOf('.') >= 0) {
				return FindMemberPath(name);
			}
			foreach(IMemberInfo member in Members) {
				if(member.Name == name) {
					return member;
				}
			}
			return null;
		}
		public T FindAttribute<T>() where T : Attribute {
			foreach(Attribute attribute in attributes) {
				if(attribute is T) {
					return (T)attribute;
				}
			}
			return null;
		}
		public IEnumerable<T> FindAttributes<T>() where T : Attribute {
			List<T> result = new List<T>();
			foreach(Attribute attribute in attributes) {
				if(attribute is T) {
					result.Add((T)attribute);
				}
			}
			return result;
		}
		public void AddAttribute(Attribute attribute) {
			attributes.Add(attribute);
		}
		public bool IsAssignableFrom(ITypeInfo typeInfo) {
			return typeInfo != null && type.IsAssignableFrom(typeInfo.Type);
		}
		public override string ToString() {
			return FullName;
		}
	}
	// Type information of the application's business classes, filled as assemblies load.
	public partial class XafTypesInfo : ITypesInfo {
		/// <summary>
		/// Shared registry. Reset replaces it, and TypeInfo objects created before that keep
		/// referring to the old one.
		/// </summary>
		private static XafTypesInfo instance = new XafTypesInfo();
		private readonly Dictionary<Type, TypeInfo> types = new Dictionary<Type, TypeInfo>();
		private readonly Dictionary<Assembly, AssemblyInfo> assemblies = new Dictionary<Assembly, AssemblyInfo>();
		public static ITypesInfo Instance {
			get { return instance; }
		}
		public static Type CastTypeInfoToType(ITypeInfo typeInfo) {
			return typeInfo != null ? typeInfo.Type : null;
		}
		public static ITypeInfo CastTypeToTypeInfo(Type type) {
			return Instance.FindTypeInfo(type);
		}
		public static void Reset() {
			instance = new XafTypesInfo();
		}
		internal IEnumerable<TypeInfo> LoadedTypes {
			get { return new List<TypeInfo>(types.Values); }
		}
		public ITypeInfo FindTypeInfo(Type type) {
			if(type == null) {
				return null;
			}
			TypeInfo result;
			// Any type asked for gets an entry, so it then appears in LoadedTypes, Descendants and
			// PersistentTypes.
			if(!types.TryGetValue(type, out result)) {
				result = new TypeInfo(this, type);
				types[type] = result;
			}
			return result;
		}
		public ITypeInfo FindTypeInfo(string typeName) {
			// Full names are tried before short names, and among equal short names the first in
			// dictionary order wins. If neither matches, Type.GetType is asked without throwing,
			// and a type it finds is registered.
			foreach(TypeInfo info in types.Values) {
				if(info.FullName == typeName) {
					return info;
				}
			}
			foreach(TypeInfo info in types.Values) {
				if(info.Name == typeName) {
					return info;
				}
			}
			Type type = Type.GetType(typeName, false);
			return type != null ? FindTypeInfo(type) : null;
		}
		public IAssemblyInfo FindAssemblyInfo(Assembly assembly) {
			AssemblyInfo result;
			if(!assemblies.TryGetValue(assembly, out result)) {
				result = new AssemblyInfo(assembly);
				assemblies[assembly] = result;
			}
			return result;
		}
		public void LoadTypes(Assembly assembly) {
			AssemblyInfo info = (AssemblyInfo)FindAssemblyInfo(assembly);
			// Each assembly is scanned only once.
			if(info.allTypesLoaded) {
				return;
			}
			Type[] assemblyTypes;
			try {
				assemblyTypes = assembly.GetExportedTypes();
			}
			catch(ReflectionTypeLoadException e) {
				// When some types cannot load, the loadable ones carried by the exception are kept
				// and the null entries dropped.
				assemblyTypes = Array.FindAll(e.Types, delegate(Type t) { return t != null; });
			}
			foreach(Type type in assemblyTypes) {
				FindTypeInfo(type);
			}
			info.allTypesLoaded = true;
		}
		public IEnumerable<ITypeInfo> PersistentTypes {
			get {
				List<ITypeInfo> result = new List<ITypeInfo>();
				// Only registered types are checked, so persistent types from assemblies not yet
				// loaded are absent.
				foreach(TypeInfo info in types.Values) {
					if(info.IsPersistent) {
						result.Add(info);
					}
				}
				return result;
			}
		}
	}
}
