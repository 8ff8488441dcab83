/*
 * Wraps one member of a class and decides whether it is stored, under which column, with what
 * size, key role and storage type. Reflected members get reflection accessors; service members get
 * the accessors XPClassInfo passes in and have no MemberInfo, so every attribute query on them
 * gives null or false. GetValue and SetValue route delayed members through their holder and others
 * through the accessors. The reference and collection properties look up classes through the
 * owner's dictionary, and the association lookup relies on them to find the other end.
 */
using System;
using System.Collections;
using System.Reflection;
using DevExpress.Xpo.Metadata.Helpers;

namespace DevExpress.Xpo.Metadata {
	/// <summary>
	/// One member of a class: a public property or field, or a service field the session keeps
	/// on persistent objects. Reads and writes go through the member's accessor; a delayed member
	/// goes through its XPDelayedProperty holder.
	/// </summary>
	public class XPMemberInfo {
		/// <summary>
		/// This is the column size of a string member without [Size].
		/// </summary>
		public const int DefaultStringSize = 100;
		readonly XPClassInfo owner;
		readonly string name;
		readonly Type memberType;
		readonly MemberInfo member;
		/// <summary>
		/// A null getter or setter makes the member unreadable or unwritable, and GetValue or
		/// SetValue then throws.
		/// </summary>
		readonly Func<object, object> getter;
		readonly Action<object, object> setter;
		readonly bool isPersistent;
		internal XPMemberInfo(XPClassInfo owner, MemberInfo member) {
			this.owner = owner;
			this.member = member;
			this.name = member.Name;
			PropertyInfo property = member as PropertyInfo;
			if(property != null) {
				memberType = property.PropertyType;
				// GetGetMethod and GetSetMethod without arguments return only public accessors, so
				// a property with a private setter gets no setter here.
				if(property.CanRead && property.GetGetMethod() != null)
					getter = o => property.GetValue(o, null);
				if(property.CanWrite && property.GetSetMethod() != null)
					setter = (o, v) => property.SetValue(o, v, null);
			} else {
				FieldInfo field = (FieldInfo)member;
				memberType = field.FieldType;
				// Fields always get both accessors; readonly fields never reach here because
				// XPClassInfo skips them.
				getter = field.GetValue;
				setter = field.SetValue;
			}
			bool declared = IsDefined(typeof(PersistentAttribute)) || IsDefined(typeof(DelayedAttribute)) || IsDefined(typeof(KeyAttribute));
			// A public string Name { get; set; } is persistent. A get-only int is not unless
			// [Persistent], [Delayed] or [Key] declares it, and any [NonPersistent] member is not.
			isPersistent = !IsDefined(typeof(NonPersistentAttribute)) && (setter != null || declared)
				&& (IsStorable(memberType) || XPClassInfo.IsPersistentType(memberType));
		}
		internal XPMemberInfo(XPClassInfo owner, string name, Type memberType, bool isPersistent, Func<object, object> getter, Action<object, object> setter) {
			this.owner = owner;
			this.name = name;
			this.memberType = memberType;
			this.isPersistent = isPersistent;
			this.getter = getter;
			this.setter = setter;
		}
		static bool IsStorable(Type type) {
			// Unwrapping Nullable lets int? and DateTime? count as storable like int and DateTime.
			type = Nullable.GetUnderlyingType(type) ?? type;
			return type.IsPrimitive || type.IsEnum || type == typeof(string) || type == typeof(decimal) || type == typeof(DateTime)
				|| type == typeof(Guid) || type == typeof(TimeSpan) || type == typeof(byte[]);
		}
		bool IsDefined(Type attributeType) {
			return member != null && Attribute.IsDefined(member, attributeType);
		}
		public XPClassInfo Owner { get { return owner; } }
		public string Name { get { return name; } }
		public Type MemberType { get { return memberType; } }
		public bool IsPersistent { get { return isPersistent; } }
		/// <summary>
		/// A delayed member stays writable without a setter, because its value goes through the
		/// holder.
		/// </summary>
		public bool IsReadOnly { get { return setter == null && !IsDelayed; } }
		public Attribute GetAttributeInfo(Type attributeType) {
			return member == null ? null : Attribute.GetCustomAttribute(member, attributeType);
		}
		public bool HasAttribute(Type attributeType) {
			return IsDefined(attributeType);
		}
		public string MappingField {
			get {
				PersistentAttribute attr = (PersistentAttribute)GetAttributeInfo(typeof(PersistentAttribute));
				// [Persistent("CustName")] gives "CustName"; with no mapping the member name is
				// the column.
				return attr != null && !string.IsNullOrEmpty(attr.MapTo) ? attr.MapTo : name;
			}
		}
		public int Size {
			get {
				SizeAttribute attr = (SizeAttribute)GetAttributeInfo(typeof(SizeAttribute));
				// A string without [Size] gives 100, [Size(255)] gives 255, and a non-string
				// without [Size] gives 0.
				return attr != null ? attr.Size : memberType == typeof(string) ? DefaultStringSize : 0;
			}
		}
		public bool IsKey { get { return IsDefined(typeof(KeyAttribute)); } }
		public bool IsAutoGenerate {
			get {
				KeyAttribute attr = (KeyAttribute)GetAttributeInfo(typeof(KeyAttribute));
				return attr != null && attr.AutoGenerate;
			}
		}
		/// <summary>
		/// An auto-generated integer key, whose value the data store generates on insert.
		/// </summary>
		public bool IsIdentity {
			get {
				Type type = Nullable.GetUnderlyingType(memberType) ?? memberType;
				return IsAutoGenerate && (type == typeof(int) || type == typeof(long));
			}
		}
		public bool IsDelayed { get { return IsDefined(typeof(DelayedAttribute)); } }
		public bool IsAggregated { get { return IsDefined(typeof(AggregatedAttribute)); } }
		public XPClassInfo ReferenceType {
			// Non-persistent members never report a reference, and scalar types give null because
			// QueryClassInfo returns null for them.
			get { return isPersistent ? owner.Dictionary.QueryClassInfo(memberType) : null; }
		}
		public bool IsCollection { get { return typeof(XPBaseCollection).IsAssignableFrom(memberType); } }
		/// <summary>
		/// For a collection member marked [Association("name")]: the element class.
		/// </summary>
		public XPClassInfo CollectionElementType {
			get {
				// A non-generic collection type has no element class here.
				if(!IsCollection || !memberType.IsGenericType)
					return null;
				// The element class is the first generic argument of the collection type.
				return owner.Dictionary.GetClassInfo(memberType.GetGenericArguments()[0]);
			}
		}
		/// <summary>
		/// The reference member of the element class that holds the other end of this collection's
		/// association (the same association name).
		/// </summary>
		public XPMemberInfo GetAssociatedMember() {
			AssociationAttribute attr = (AssociationAttribute)GetAttributeInfo(typeof(AssociationAttribute));
			XPClassInfo other = IsCollection ? CollectionElementType : ReferenceType;
			if(attr == null || other == null)
				return null;
			foreach(XPMemberInfo mi in other.Members) {
				AssociationAttribute otherAttr = (AssociationAttribute)mi.GetAttributeInfo(typeof(AssociationAttribute));
				// Skipping this member lets an association whose two ends sit in the same class
				// find the other end; the first match wins.
				if(otherAttr != null && otherAttr.Name == attr.Name && mi != this)
					return mi;
			}
			return null;
		}
		public ValueConverter Converter {
			get {
				Type type = Nullable.GetUnderlyingType(memberType) ?? memberType;
				// A new converter is made on each call, and only enum types get one.
				return type.IsEnum ? new EnumsConverter(type) : null;
			}
		}
		/// <summary>
		/// The type of the stored value: a reference stores its target's key, an enum its number.
		/// </summary>
		public Type StorageType {
			get {
				XPClassInfo refType = ReferenceType;
				if(refType != null)
					return refType.KeyProperty.StorageType;
				ValueConverter converter = Converter;
				if(converter != null)
					return converter.StorageType;
				// Otherwise the Nullable wrapper is dropped, so int? is stored as int.
				return Nullable.GetUnderlyingType(memberType) ?? memberType;
			}
		}
		public object GetValue(object theObject) {
			// Delayed members never use the getter, even when one exists.
			if(IsDelayed)
				return XPDelayedProperty.GetDelayedPropertyContainer(theObject, this).Value;
			if(getter == null)
				throw new InvalidOperationException("Member '" + name + "' cannot be read");
			return getter(theObject);
		}
		public void SetValue(object theObject, object value) {
			if(IsDelayed) {
				XPDelayedProperty.GetDelayedPropertyContainer(theObject, this).Value = value;
				return;
			}
			if(setter == null)
				throw new InvalidOperationException("Member '" + name + "' cannot be written");
			// The value goes to the property or field setter unconverted, so it must already have
			// the member's type.
			setter(theObject, value);
		}
		public override string ToString() {
			// This gives text such as "Shop.Order.Customer".
			return owner.FullName + "." + name;
		}
	}
}
