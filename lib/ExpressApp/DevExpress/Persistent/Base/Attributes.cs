/*
 * Attributes that business classes and their members carry to shape the generated UI model. They
 * cover navigation, images, list and detail visibility, custom node values, and methods offered as
 * actions. Each attribute only stores its constructor or property values for readers elsewhere to
 * use.
 */
using System;

namespace DevExpress.Persistent.Base {
	// The business class gets a navigation item and takes part in the default UI.
	[AttributeUsage(AttributeTargets.Class | AttributeTargets.Interface, Inherited = true)]
	public class DefaultClassOptionsAttribute : Attribute { }
	[AttributeUsage(AttributeTargets.Class | AttributeTargets.Interface, Inherited = true)]
	public class NavigationItemAttribute : Attribute {
		private readonly bool isNavigationItem;
		private readonly string groupName;
		/// <summary>
		/// Without arguments, or with a group name, the class is marked as a navigation item; only
		/// the bool overload can turn this off.
		/// </summary>
		public NavigationItemAttribute() : this(true) { }
		public NavigationItemAttribute(bool isNavigationItem) {
			this.isNavigationItem = isNavigationItem;
		}
		public NavigationItemAttribute(string groupName) : this(true) {
			this.groupName = groupName;
		}
		public bool IsNavigationItem {
			get { return isNavigationItem; }
		}
		/// <summary>
		/// Null unless the string constructor was used.
		/// </summary>
		public string GroupName {
			get { return groupName; }
		}
	}
	[AttributeUsage(AttributeTargets.Class | AttributeTargets.Interface | AttributeTargets.Field, Inherited = true)]
	public class ImageNameAttribute : Attribute {
		private readonly string imageName;
		public ImageNameAttribute(string imageName) {
			this.imageName = imageName;
		}
		public string ImageName {
			get { return imageName; }
		}
	}
	[AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, Inherited = true)]
	public class VisibleInListViewAttribute : Attribute {
		private readonly bool value;
		/// <summary>
		/// True shows the member in list views and false hides it; the same pattern holds for
		/// VisibleInDetailViewAttribute.
		/// </summary>
		public VisibleInListViewAttribute(bool value) {
			this.value = value;
		}
		public bool Value {
			get { return value; }
		}
	}
	[AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, Inherited = true)]
	public class VisibleInDetailViewAttribute : Attribute {
		private readonly bool value;
		public VisibleInDetailViewAttribute(bool value) {
			this.value = value;
		}
		public bool Value {
			get { return value; }
		}
	}
	// Writes the named attribute into the model node generated for the class or member.
	[AttributeUsage(AttributeTargets.Class | AttributeTargets.Interface | AttributeTargets.Property | AttributeTargets.Field, Inherited = true, AllowMultiple = true)]
	public class CustomAttribute : Attribute {
		/// <summary>
		/// AllowMultiple lets one element carry several name and value pairs, one attribute each.
		/// </summary>
		private readonly string name;
		private readonly string value;
		public CustomAttribute(string name, string value) {
			this.name = name;
			this.value = value;
		}
		public string Name {
			get { return name; }
		}
		public string Value {
			get { return value; }
		}
	}
}
namespace DevExpress.Persistent.Base {
	// A business class method offered as an action on the class's views.
	[AttributeUsage(AttributeTargets.Method, Inherited = true)]
	public class ActionAttribute : Attribute {
		public ActionAttribute() { }
		/// <summary>
		/// All properties are optional, and unset ones stay null.
		/// </summary>
		public string Caption { get; set; }
		public string ToolTip { get; set; }
		public string ImageName { get; set; }
		public string ConfirmationMessage { get; set; }
		public string Category { get; set; }
	}
}
