using System;
using DevExpress.Xpo.Metadata;

namespace DevExpress.Xpo {
	/// <summary>
	/// Marks a class or member as stored; the name, when given, is the table or column it maps to.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class | AttributeTargets.Property | AttributeTargets.Field, Inherited = true)]
	public sealed class PersistentAttribute : Attribute {
		public PersistentAttribute() { }
		public PersistentAttribute(string mapTo) {
			MapTo = mapTo;
		}
		public string MapTo { get; private set; }
	}
	[AttributeUsage(AttributeTargets.Class | AttributeTargets.Property | AttributeTargets.Field, Inherited = true)]
	public sealed class NonPersistentAttribute : Attribute {
	}
	/// <summary>
	/// The key member; with autoGenerate the key is made on insert (by the store for an integer,
	/// by the session for a Guid).
	/// </summary>
	[AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, Inherited = true)]
	public sealed class KeyAttribute : Attribute {
		public KeyAttribute() { }
		public KeyAttribute(bool autoGenerate) {
			AutoGenerate = autoGenerate;
		}
		public bool AutoGenerate { get; private set; }
	}
	[AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, Inherited = true)]
	public sealed class IndexedAttribute : Attribute {
		public bool Unique { get; set; }
	}
	[AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, Inherited = true)]
	public sealed class SizeAttribute : Attribute {
		public SizeAttribute(int size) {
			Size = size;
		}
		public int Size { get; private set; }
	}
	[AttributeUsage(AttributeTargets.Class | AttributeTargets.Property | AttributeTargets.Field, Inherited = true)]
	public sealed class MemberDesignTimeVisibilityAttribute : Attribute {
		public MemberDesignTimeVisibilityAttribute(bool isVisible) {
			IsVisible = isVisible;
		}
		public bool IsVisible { get; private set; }
	}
	/// <summary>
	/// The member's value is loaded on first read, through the XPDelayedProperty kept in the field
	/// FieldName; members of one group load together.
	/// </summary>
	[AttributeUsage(AttributeTargets.Property, Inherited = true)]
	public sealed class DelayedAttribute : Attribute {
		public DelayedAttribute() { }
		public DelayedAttribute(string fieldName) {
			FieldName = fieldName;
		}
		public DelayedAttribute(string fieldName, string groupName) : this(fieldName) {
			GroupName = groupName;
		}
		public string FieldName { get; private set; }
		public string GroupName { get; private set; }
	}
	/// <summary>
	/// The referenced objects belong to the owner: they are saved and deleted with it.
	/// </summary>
	[AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, Inherited = true)]
	public sealed class AggregatedAttribute : Attribute {
	}
	/// <summary>
	/// Joins a reference member and a collection member (of the referenced class) of one
	/// one-to-many relation.
	/// </summary>
	[AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, Inherited = true)]
	public sealed class AssociationAttribute : Attribute {
		public AssociationAttribute(string name) {
			Name = name;
		}
		public string Name { get; private set; }
	}
	[AttributeUsage(AttributeTargets.Class, Inherited = false)]
	public sealed class MapInheritanceAttribute : Attribute {
		public MapInheritanceAttribute(MapInheritanceType mapType) {
			MapType = mapType;
		}
		public MapInheritanceType MapType { get; private set; }
	}
}
