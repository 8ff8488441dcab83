/*
 * Resolves localized texts by id. A localizer finds its group under the model's Localization node
 * by walking the DictionaryPath of its parameters, then answers an id from a matching model item,
 * else the assembly's resources, else its own default text, else the id itself.
 * ExceptionLocalizerTemplate holds one localizer per localizer and id type for formatted exception
 * messages. ExceptionLocalizer keeps the registered localizers and hands each the model; until
 * SetModel runs, only resources and defaults answer.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Resources;

namespace DevExpress.ExpressApp {
	/// <summary>
	/// One step of a DictionaryPath: the child named NodeName whose AttributeName attribute equals
	/// AttributeValue.
	/// </summary>
	public class DictionaryPathItem {
		private readonly string nodeName;
		private readonly string attributeName;
		private readonly string attributeValue;
		public DictionaryPathItem(string nodeName, string attributeName, string attributeValue) {
			this.nodeName = nodeName;
			this.attributeName = attributeName;
			this.attributeValue = attributeValue;
		}
		public string NodeName {
			get { return nodeName; }
		}
		public string AttributeName {
			get { return attributeName; }
		}
		public string AttributeValue {
			get { return attributeValue; }
		}
	}
	// Steps from a node down to a descendant, each a child node of a name with a key value.
	public class DictionaryPath : List<DictionaryPathItem> {
		public DictionaryPath() { }
		/// <summary>
		/// Walks the steps in order and gives null once a step finds nothing; an empty path returns
		/// start itself.
		/// </summary>
		public DictionaryNode FindNode(DictionaryNode start) {
			DictionaryNode node = start;
			foreach(DictionaryPathItem item in this) {
				if(node == null) {
					return null;
				}
				node = node.FindChildNode(item.NodeName, item.AttributeName, item.AttributeValue);
			}
			return node;
		}
	}
}
namespace DevExpress.ExpressApp.Localization {
	public interface IXafResourceManagerParameters {
		string Name { get; }
		DictionaryPath ModelPath { get; }
		string BaseName { get; }
		string ItemsPrefix { get; }
		Assembly ResourceAssembly { get; }
	}
	public class XafResourceManagerParameters : IXafResourceManagerParameters {
		private readonly string name;
		private readonly DictionaryPath modelPath;
		private readonly string baseName;
		private readonly string itemsPrefix;
		private readonly Assembly resourceAssembly;
		public XafResourceManagerParameters(string name, DictionaryPath modelPath, string baseName, string itemsPrefix, Assembly resourceAssembly) {
			this.name = name;
			this.modelPath = modelPath;
			this.baseName = baseName;
			this.itemsPrefix = itemsPrefix;
			this.resourceAssembly = resourceAssembly;
		}
		public string Name {
			get { return name; }
		}
		public DictionaryPath ModelPath {
			get { return modelPath; }
		}
		public string BaseName {
			get { return baseName; }
		}
		public string ItemsPrefix {
			get { return itemsPrefix; }
		}
		public Assembly ResourceAssembly {
			get { return resourceAssembly; }
		}
	}
	// Texts by id: the model's Localization node (at the parameters' path) first, then the
	// assembly's resources, then the localizer's own defaults, else the id itself.
	public abstract class XafResourceLocalizer {
		private IXafResourceManagerParameters parameters;
		private ResourceManager resourceManager;
		private DictionaryNode localizationNode;
		protected abstract IXafResourceManagerParameters GetXafResourceManagerParameters();
		protected IXafResourceManagerParameters Parameters {
			// Built on first access; the ResourceManager is made only if the assembly embeds
			// BaseName plus ".resources", as DevExpress.ExpressApp.SystemExceptions.resources for
			// the system exceptions, since ResourceManager.GetString throws when it finds no
			// resources for its base name.
			get {
				if(parameters == null) {
					parameters = GetXafResourceManagerParameters();
					if(parameters.ResourceAssembly != null && !string.IsNullOrEmpty(parameters.BaseName)
						&& Array.IndexOf(parameters.ResourceAssembly.GetManifestResourceNames(), parameters.BaseName + ".resources") >= 0) {
						resourceManager = new ResourceManager(parameters.BaseName, parameters.ResourceAssembly);
					}
				}
				return parameters;
			}
		}
		public virtual void Activate() { }
		/// <summary>
		/// A null model, one without a Localization node, or a path that finds nothing leaves
		/// localizationNode null, so lookups skip the model; a later call replaces the node.
		/// </summary>
		public void SetModel(Dictionary model) {
			DictionaryNode localization = model != null ? model.RootNode.FindChildNode("Localization") : null;
			localizationNode = localization != null ? Parameters.ModelPath.FindNode(localization) : null;
		}
		protected virtual string GetDefaultText(string id) {
			return null;
		}
		public string GetLocalizedString(string id) {
			// Read first so the lazy getter has created resourceManager before it is tested below.
			IXafResourceManagerParameters current = Parameters;
			if(localizationNode != null) {
				// A matching model item wins over resources and defaults.
				DictionaryNode item = localizationNode.FindChildNode("LocalizationItem", "Name", id);
				if(item != null) {
					return item.GetAttributeValue("Value");
				}
			}
			if(resourceManager != null) {
				// The resource key is ItemsPrefix plus id, a null prefix counting as empty, in the
				// current UI culture.
				string text = resourceManager.GetString((current.ItemsPrefix ?? string.Empty) + id, CultureInfo.CurrentUICulture);
				if(text != null) {
					return text;
				}
			}
			string defaultText = GetDefaultText(id);
			// So a text found nowhere shows as its id.
			return defaultText != null ? defaultText : id;
		}
	}
	public abstract class UserVisibleExceptionResourceLocalizer : XafResourceLocalizer { }
	public enum ExceptionId { ViewNodeIsNull, UnableToFindController, ObjectSpaceIsDisposed }
	public class SystemExceptionResourceLocalizer : XafResourceLocalizer {
		/// <summary>
		/// Texts by ExceptionId name, used when neither the model nor the resources have the id.
		/// </summary>
		private static readonly Dictionary<string, string> defaultTexts = new Dictionary<string, string>();
		static SystemExceptionResourceLocalizer() {
			defaultTexts[ExceptionId.ViewNodeIsNull.ToString()] = "The '{0}' view is not found in the application model";
			defaultTexts[ExceptionId.UnableToFindController.ToString()] = "The '{0}' controller is not found";
			defaultTexts[ExceptionId.ObjectSpaceIsDisposed.ToString()] = "The object space is disposed";
		}
		protected override IXafResourceManagerParameters GetXafResourceManagerParameters() {
			DictionaryPath path = new DictionaryPath();
			path.Add(new DictionaryPathItem("LocalizationGroup", "Name", "Exceptions"));
			path.Add(new DictionaryPathItem("LocalizationGroup", "Name", "SystemExceptions"));
			// Empty ItemsPrefix, so resource keys are the bare ExceptionId names; the model group
			// is Exceptions, then SystemExceptions beneath it.
			return new XafResourceManagerParameters(null, path, "DevExpress.ExpressApp.SystemExceptions", "", GetType().Assembly);
		}
		protected override string GetDefaultText(string id) {
			string result;
			return defaultTexts.TryGetValue(id, out result) ? result : null;
		}
		public override void Activate() {
			// Replaces whatever instance the template held, so messages come from this localizer.
			ExceptionLocalizerTemplate<SystemExceptionResourceLocalizer, ExceptionId>.Instance = this;
		}
	}
	// The exception messages of one set of ids, read through the active localizer.
	public class ExceptionLocalizerTemplate<TLocalizer, TId> where TLocalizer : XafResourceLocalizer, new() {
		/// <summary>
		/// Static per closed generic type, so each TLocalizer and TId pair has its own instance.
		/// </summary>
		private static TLocalizer instance;
		public static TLocalizer Instance {
			get {
				// Created and activated on first use when none was assigned.
				if(instance == null) {
					instance = new TLocalizer();
					instance.Activate();
				}
				return instance;
			}
			set { instance = value; }
		}
		public static string GetExceptionMessage(TId id, params object[] args) {
			string text = Instance.GetLocalizedString(id.ToString());
			// Formats only when arguments are given: ViewNodeIsNull with "Contact_DetailView" and
			// no model or resource text gives The 'Contact_DetailView' view is not found in the
			// application model.
			return args != null && args.Length > 0 ? string.Format(text, args) : text;
		}
	}
	// The localizers of the loaded modules; each is activated when registered and reads the
	// application model's texts once the model is built.
	public static class ExceptionLocalizer {
		private static readonly List<XafResourceLocalizer> localizers = new List<XafResourceLocalizer>();
		public static void Register(Type localizerType) {
			// A type already registered is ignored; only exact type matches count.
			foreach(XafResourceLocalizer localizer in localizers) {
				if(localizer.GetType() == localizerType) {
					return;
				}
			}
			// Needs a public parameterless constructor; a localizer registered after SetModel gets
			// no model until SetModel runs again.
			XafResourceLocalizer result = (XafResourceLocalizer)Activator.CreateInstance(localizerType);
			result.Activate();
			localizers.Add(result);
		}
		public static void SetModel(Dictionary model) {
			foreach(XafResourceLocalizer localizer in localizers) {
				localizer.SetModel(model);
			}
		}
	}
}
