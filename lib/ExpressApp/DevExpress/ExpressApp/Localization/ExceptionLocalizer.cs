using System;
using System.Collections.Generic;
using System.Reflection;
using System.Resources;

namespace DevExpress.ExpressApp.Localization {
	public interface IXafResourceManagerParameters {
		string Name { get; }
		DictionaryPath NodePath { get; }
		string BaseName { get; }
		string ResourcePrefix { get; }
		Assembly Assembly { get; }
	}
	public class DictionaryPathItem {
		public DictionaryPathItem(string nodeName, string attributeName, string attributeValue) {
			NodeName = nodeName;
			AttributeName = attributeName;
			AttributeValue = attributeValue;
		}
		public string NodeName { get; private set; }
		public string AttributeName { get; private set; }
		public string AttributeValue { get; private set; }
	}
	// Steps from the model's Localization node down to a group.
	public class DictionaryPath : List<DictionaryPathItem> {
		public DictionaryPath() { }
		public DictionaryNode FindNode(DictionaryNode localizationNode) {
			DictionaryNode node = localizationNode;
			foreach(DictionaryPathItem item in this) {
				if(node == null) {
					break;
				}
				node = node.FindChildNode(item.NodeName, item.AttributeName, item.AttributeValue);
			}
			return node;
		}
	}
	public class XafResourceManagerParameters : IXafResourceManagerParameters {
		public XafResourceManagerParameters(string name, DictionaryPath nodePath, string baseName, string resourcePrefix, Assembly assembly) {
			Name = name;
			NodePath = nodePath;
			BaseName = baseName;
			ResourcePrefix = resourcePrefix;
			Assembly = assembly;
		}
		public string Name { get; private set; }
		public DictionaryPath NodePath { get; private set; }
		public string BaseName { get; private set; }
		public string ResourcePrefix { get; private set; }
		public Assembly Assembly { get; private set; }
	}
	// Texts of the exceptions the user sees: a LocalizationItem of the model's group, else the
	// assembly's resource, else the name itself.
	public abstract class UserVisibleExceptionResourceLocalizer {
		private IXafResourceManagerParameters parameters;
		protected abstract IXafResourceManagerParameters GetXafResourceManagerParameters();
		public abstract void Activate();
		public IXafResourceManagerParameters Parameters {
			get {
				if(parameters == null) {
					parameters = GetXafResourceManagerParameters();
				}
				return parameters;
			}
		}
		public Dictionary Model { get; set; }
		public string GetLocalizedString(string name) {
			if(Model != null) {
				DictionaryNode localizationNode = Model.RootNode.FindChildNode("Localization");
				DictionaryNode groupNode = localizationNode != null ? Parameters.NodePath.FindNode(localizationNode) : null;
				DictionaryNode itemNode = groupNode != null ? groupNode.FindChildNode("LocalizationItem", "Name", name) : null;
				if(itemNode != null) {
					return itemNode.GetAttributeValue("Value");
				}
			}
			if(Parameters.Assembly != null && Array.IndexOf(Parameters.Assembly.GetManifestResourceNames(), Parameters.BaseName + ".resources") >= 0) {
				string result = new ResourceManager(Parameters.BaseName, Parameters.Assembly).GetString(Parameters.ResourcePrefix + name);
				if(result != null) {
					return result;
				}
			}
			return name;
		}
	}
	public static class ExceptionLocalizer {
		private static readonly List<UserVisibleExceptionResourceLocalizer> localizers = new List<UserVisibleExceptionResourceLocalizer>();
		public static IList<UserVisibleExceptionResourceLocalizer> Localizers {
			get { return localizers; }
		}
		// Creates the localizer of the type once and activates it.
		public static void Register(Type localizerType) {
			if(localizers.Exists(delegate(UserVisibleExceptionResourceLocalizer item) { return item.GetType() == localizerType; })) {
				return;
			}
			UserVisibleExceptionResourceLocalizer localizer = (UserVisibleExceptionResourceLocalizer)Activator.CreateInstance(localizerType);
			localizers.Add(localizer);
			localizer.Activate();
		}
	}
	public class ExceptionLocalizerTemplate<TLocalizer, TId> where TLocalizer : UserVisibleExceptionResourceLocalizer {
		public static TLocalizer Instance { get; set; }
		public static string GetExceptionMessage(TId id, params object[] args) {
			string template = Instance != null ? Instance.GetLocalizedString(id.ToString()) : id.ToString();
			return args != null && args.Length > 0 ? string.Format(template, args) : template;
		}
	}
}
