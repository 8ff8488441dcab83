/*
 * Produces display texts from a static application model set by the caller. CaptionHelper looks up
 * Localization groups, BOModel class captions and member captions, and falls back to built-in
 * defaults or names passed through SplitCamelCase. EnumDescriptor builds enum value captions on
 * top of CaptionHelper and reads value images from ImageNameAttribute. While ApplicationModel is
 * null, every lookup uses the fallbacks.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using DevExpress.ExpressApp.DC;
using DevExpress.Persistent.Base;
using DevExpress.ExpressApp.Model.NodeGenerators;

namespace DevExpress.ExpressApp.Utils {
	// Captions and texts from the application model's BOModel and Localization nodes, with the
	// names split into words when the model has none.
	public static class CaptionHelper {
		/// <summary>
		/// Keys are "group\item", built with a backslash exactly as GetLocalizedText builds its
		/// lookup key.
		/// </summary>
		private static readonly Dictionary<string, string> defaultTexts = new Dictionary<string, string>();
		private static Dictionary applicationModel;
		static CaptionHelper() {
			defaultTexts["Messages\\ThereAreNoRecordsToDisplay"] = "There are no records to display";
			defaultTexts["Texts\\True"] = "True";
			defaultTexts["Texts\\False"] = "False";
		}
		public static Dictionary ApplicationModel {
			get { return applicationModel; }
			set { applicationModel = value; }
		}
		private static DictionaryNode FindLocalizationGroup(string groupPath) {
			DictionaryNode node = applicationModel != null ? applicationModel.RootNode.FindChildNode("Localization") : null;
			// Either slash splits the path into nested LocalizationGroup names.
			// "Enums\My.Ns.Color" finds the Enums group, then its My.Ns.Color group, because dots
			// do not split.
			foreach(string name in groupPath.Split('\\', '/')) {
				if(node == null) {
					return null;
				}
				node = node.FindChildNode("LocalizationGroup", "Name", name);
			}
			return node;
		}
		public static string GetLocalizedText(string groupPath, string itemName) {
			DictionaryNode group = FindLocalizationGroup(groupPath);
			DictionaryNode item = group != null ? group.FindChildNode("LocalizationItem", "Name", itemName) : null;
			if(item != null) {
				return item.GetAttributeValue("Value");
			}
			string result;
			// The default key always uses a backslash, so "Texts/True" can find a model group but
			// not the default. Without either, the item name itself comes back: ("Texts", "Maybe")
			// gives "Maybe".
			return defaultTexts.TryGetValue(groupPath + "\\" + itemName, out result) ? result : itemName;
		}
		public static string GetBoolText(bool value) {
			// bool.ToString gives "True" or "False", matching both the model item names and the
			// defaults.
			return GetLocalizedText("Texts", value.ToString());
		}
		private static DictionaryNode FindClassNode(string className) {
			DictionaryNode boModel = applicationModel != null ? applicationModel.RootNode.FindChildNode("BOModel") : null;
			return boModel != null ? boModel.FindChildNode("Class", "Name", className) : null;
		}
		public static string GetClassCaption(string className) {
			DictionaryNode classNode = FindClassNode(className);
			string caption = classNode != null ? classNode.GetAttributeValue("Caption") : null;
			if(!string.IsNullOrEmpty(caption)) {
				return caption;
			}
			// Only the part after the last dot is split: "My.Ns.OrderItem" passes "OrderItem". A
			// name without a dot gives LastIndexOf -1, so Substring(0) keeps the whole name.
			return ModelGenerator.SplitCamelCase(className.Substring(className.LastIndexOf('.') + 1));
		}
		// The caption of a member or member path ("Department.Title").
		public static string GetMemberCaption(ITypeInfo typeInfo, string memberName) {
			List<string> captions = new List<string>();
			ITypeInfo current = typeInfo;
			// Each segment is looked up in the class reached so far. For "Department.Title",
			// Title's caption comes from Department's type, and the parts are joined with a space.
			// Once a member or type is not found, the remaining segments use SplitCamelCase.
			foreach(string part in memberName.Split('.')) {
				DictionaryNode classNode = current != null ? FindClassNode(current.FullName) : null;
				DictionaryNode memberNode = classNode != null ? classNode.FindChildNode("Member", "Name", part) : null;
				string caption = memberNode != null ? memberNode.GetAttributeValue("Caption") : null;
				captions.Add(string.IsNullOrEmpty(caption) ? ModelGenerator.SplitCamelCase(part) : caption);
				IMemberInfo member = current != null ? current.FindMember(part) : null;
				current = member != null ? member.MemberTypeInfo : null;
			}
			return string.Join(" ", captions.ToArray());
		}
	}
	// The captions and images of an enum's values: the model's Localization/Enums/<type> items,
	// else the values' names split into words.
	public class EnumDescriptor {
		private readonly Type enumType;
		public EnumDescriptor(Type enumType) {
			// A nullable enum type is unwrapped, so int? style types like Color? describe Color.
			this.enumType = Nullable.GetUnderlyingType(enumType) ?? enumType;
		}
		public Type EnumType {
			get { return enumType; }
		}
		public string GetCaption(object value) {
			if(value == null) {
				return string.Empty;
			}
			string name = Enum.GetName(enumType, value);
			// A value that is not a named member, such as a combination of flags, shows its
			// ToString text.
			if(name == null) {
				return value.ToString();
			}
			string text = CaptionHelper.GetLocalizedText("Enums\\" + enumType.FullName, name);
			// GetLocalizedText returns the name itself when the model has no item, so an equal
			// result falls back to the split name. A model caption that happens to equal the name
			// is split as well.
			return text != name ? text : ModelGenerator.SplitCamelCase(name);
		}
		public string[] Captions {
			get {
				List<string> result = new List<string>();
				foreach(object value in Enum.GetValues(enumType)) {
					result.Add(GetCaption(value));
				}
				return result.ToArray();
			}
		}
		public object ParseCaption(string caption) {
			foreach(object value in Enum.GetValues(enumType)) {
				// Captions are compared in the order Enum.GetValues returns values. Text matching
				// no caption goes to Enum.Parse, which throws for text that is not a member name
				// either.
				if(GetCaption(value) == caption) {
					return value;
				}
			}
			return Enum.Parse(enumType, caption);
		}
		public ImageInfo GetImageInfo(object value) {
			FieldInfo field = value != null ? enumType.GetField(Enum.GetName(enumType, value) ?? string.Empty) : null;
			ImageNameAttribute attribute = field != null ? (ImageNameAttribute)Attribute.GetCustomAttribute(field, typeof(ImageNameAttribute)) : null;
			return attribute != null ? ImageLoader.Instance.GetImageInfo(attribute.ImageName) : ImageInfo.Empty;
		}
	}
}
