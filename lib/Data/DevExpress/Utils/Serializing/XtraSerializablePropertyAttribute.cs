using System;

namespace DevExpress.Utils.Serializing {
	public enum XtraSerializationVisibility {
		Hidden,
		Visible,
		Content
	}
	[Flags]
	public enum XtraSerializationFlags {
		None = 0,
		DefaultValue = 1
	}
	/// <summary>
	/// Marks a property for the layout serializer: whether and how its value is written.
	/// </summary>
	[AttributeUsage(AttributeTargets.Property)]
	public class XtraSerializablePropertyAttribute : Attribute {
		readonly XtraSerializationVisibility visibility;
		readonly XtraSerializationFlags flags;
		public XtraSerializablePropertyAttribute() : this(XtraSerializationVisibility.Visible, XtraSerializationFlags.None) { }
		public XtraSerializablePropertyAttribute(XtraSerializationVisibility visibility) : this(visibility, XtraSerializationFlags.None) { }
		public XtraSerializablePropertyAttribute(XtraSerializationFlags flags) : this(XtraSerializationVisibility.Visible, flags) { }
		public XtraSerializablePropertyAttribute(XtraSerializationVisibility visibility, XtraSerializationFlags flags) {
			this.visibility = visibility;
			this.flags = flags;
		}
		public XtraSerializationVisibility Visibility { get { return visibility; } }
		public XtraSerializationFlags Flags { get { return flags; } }
	}
	public interface IXtraSupportShouldSerialize {
		bool ShouldSerialize(string propertyName);
	}
	/// <summary>
	/// Web auto-format marks: whether a property takes part in an auto-format scheme, and which
	/// class holds URL properties of a scheme.
	/// </summary>
	[AttributeUsage(AttributeTargets.Property)]
	public class AutoFormatEnableAttribute : Attribute {
	}
	[AttributeUsage(AttributeTargets.Property)]
	public class AutoFormatDisableAttribute : Attribute {
	}
	[AttributeUsage(AttributeTargets.Class)]
	public class AutoFormatUrlPropertyClassAttribute : Attribute {
	}
}
