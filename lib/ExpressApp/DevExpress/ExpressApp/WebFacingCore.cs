using System;
using System.Collections.Generic;
using System.Threading;
using System.Web;

namespace DevExpress.ExpressApp {
	/// <summary>
	/// Whether the current user may create or read objects; with no security system every
	/// operation is allowed.
	/// </summary>
	public static class DataManipulationRight {
		public static bool CanCreate(View view, Type objectType, CollectionSourceBase collectionSource, out string message) {
			message = null;
			if(view != null && !view.AllowNew) {
				message = "The object cannot be created in this view.";
				return false;
			}
			return true;
		}
		public static bool CanRead(Type objectType, string memberName, object targetObject, CollectionSourceBase collectionSource) {
			return true;
		}
	}
}
namespace DevExpress.ExpressApp {
	public class ModuleTypeList : List<Type> {
		public ModuleTypeList(params Type[] types) : base(types) { }
	}
	/// <summary>
	/// A store of text values by key (user settings kept between requests).
	/// </summary>
	public interface IKeyValueStorage {
		string Load(string key);
		void Save(string key, string value);
	}
	/// <summary>
	/// Keeps and gives back a user's model differences by key.
	/// </summary>
	public interface IUserDiffsStore {
		DictionaryNode LoadDiffs(string key);
		void SaveDiffs(string key, DictionaryNode diffs);
	}
	/// <summary>
	/// An editor whose control settings can be saved as model differences and put back.
	/// </summary>
	public interface ISupportUserDiffsStore {
		DictionaryNode GetUserDiffs(object control);
		void SetModelWithUserDiffs(DictionaryNode diffs);
	}
	public interface IRequiredPersistentTypesProvider {
		IList<Type> GetRequiredPersistentTypes();
	}
	/// <summary>
	/// A collection source whose data the consumer loads page by page from the data store.
	/// </summary>
	public class ServerCollectionSource : CollectionSource {
		public ServerCollectionSource(ObjectSpace objectSpace, Type objectType) : base(objectSpace, objectType) { }
	}
}
namespace DevExpress.Persistent.Base {
	public interface IValueManager<T> {
		T Value { get; set; }
	}
	/// <summary>
	/// Values kept per web session when there is an HTTP context (per thread otherwise).
	/// </summary>
	public static class ValueManager {
		class SessionValueManager<T> : IValueManager<T> {
			readonly string key = "ValueManager:" + typeof(T).FullName + ":" + Guid.NewGuid().ToString("N");
			readonly ThreadLocal<T> threadValue = new ThreadLocal<T>();
			public T Value {
				get {
					HttpContext context = HttpContext.Current;
					if(context != null && context.Session != null) {
						object value = context.Session[key];
						return value == null ? default(T) : (T)value;
					}
					return threadValue.Value;
				}
				set {
					HttpContext context = HttpContext.Current;
					if(context != null && context.Session != null) {
						context.Session[key] = value;
					}
					else {
						threadValue.Value = value;
					}
				}
			}
		}
		public static IValueManager<T> CreateValueManager<T>() {
			return new SessionValueManager<T>();
		}
	}
}
namespace DevExpress.ExpressApp.Core.Design {
	/// <summary>
	/// Edits an action container's ID in a property grid as plain text.
	/// </summary>
	public class ContainerIdConverter : System.ComponentModel.StringConverter {
	}
}
namespace DevExpress.ExpressApp {
	public partial class ApplicationModulesManager {
		/// <summary>
		/// A controller that derives from another registered controller replaces it.
		/// </summary>
		void RemoveReplacedControllerTypes() {
			controllerTypes.RemoveAll(delegate(Type type) {
				return controllerTypes.Exists(delegate(Type other) { return other != type && type.IsAssignableFrom(other); });
			});
		}
	}
	/// <summary>
	/// The framework's value log (Tracing.Tracer.LogValue writes "name: value" to the trace).
	/// </summary>
	public sealed class Tracing {
		static readonly Tracing tracer = new Tracing();
		public static Tracing Tracer {
			get { return tracer; }
		}
		public void LogValue(string name, object value) {
			DevExpress.Persistent.Base.Tracing.Tracer.LogText("{0}: {1}", name, value);
		}
	}
}
namespace DevExpress.ExpressApp.Layout {
	public enum FlowDirection { Horizontal, Vertical }
}
namespace DevExpress.Persistent.Base {
	public static class SimpleTypes {
		/// <summary>
		/// A class other than string (a reference to an object rather than a value).
		/// </summary>
		public static bool IsClass(Type type) {
			return type != null && type.IsClass && type != typeof(string) && !typeof(System.Array).IsAssignableFrom(type);
		}
	}
	public static class CollectionsHelper {
		/// <summary>
		/// Sorts a list in place by the property (a path) in the direction;
		/// lists that cannot be sorted stay as they are.
		/// </summary>
		public static void TrySort(System.Collections.ICollection collection, string propertyName, System.ComponentModel.ListSortDirection direction) {
			System.Collections.IList list = collection as System.Collections.IList;
			if(list == null || list.IsReadOnly || list.IsFixedSize || string.IsNullOrEmpty(propertyName)) {
				return;
			}
			List<object> items = new List<object>();
			foreach(object item in list) {
				items.Add(item);
			}
			bool descending = direction == System.ComponentModel.ListSortDirection.Descending;
			object[] array = items.ToArray();
			int[] order = new int[array.Length];
			for(int i = 0; i < order.Length; i++) {
				order[i] = i;
			}
			Array.Sort(order, delegate(int a, int b) {
				int compare = System.Collections.Comparer.Default.Compare(GetValue(array[a], propertyName), GetValue(array[b], propertyName));
				return compare != 0 ? (descending ? -compare : compare) : a.CompareTo(b);
			});
			list.Clear();
			foreach(int index in order) {
				list.Add(array[index]);
			}
		}
		static object GetValue(object obj, string path) {
			foreach(string part in path.Split('.')) {
				if(obj == null) {
					return null;
				}
				System.ComponentModel.PropertyDescriptor property = System.ComponentModel.TypeDescriptor.GetProperties(obj).Find(part, false);
				obj = property != null ? property.GetValue(obj) : null;
			}
			return obj is IComparable || obj == null ? obj : obj.ToString();
		}
	}
	public enum ImageEditorMode { PictureEdit, DropDownPictureEdit, PopupPictureEdit, RemoteImageUrlEditor }
}
namespace DevExpress.ExpressApp.Model {
	/// <summary>
	/// Renames type names in a saved model (after a class was renamed): property editor, detail
	/// item, list editor and controller type names.
	/// </summary>
	public static class ModelConverterHelper {
		static void Update(DictionaryNode node, string attributeName, Predicate<DictionaryNode> filter, Dictionary<string, Type> names) {
			if(filter(node)) {
				string value = node.GetAttributeValue(attributeName);
				Type type;
				if(!string.IsNullOrEmpty(value) && names.TryGetValue(value, out type)) {
					node.SetAttribute(attributeName, type.FullName);
				}
			}
			foreach(DictionaryNode child in node.ChildNodes) {
				Update(child, attributeName, filter, names);
			}
		}
		public static void UpdatePropertyEditorTypeNames(DictionaryNode rootNode, Dictionary<string, Type> names) {
			Update(rootNode, "PropertyEditorType", delegate { return true; }, names);
		}
		public static void UpdateDetailItemTypeNames(DictionaryNode rootNode, string[] itemNodeNames, Dictionary<string, Type> names) {
			Update(rootNode, "Type", delegate(DictionaryNode node) { return Array.IndexOf(itemNodeNames, node.Name) >= 0; }, names);
		}
		public static void UpdateListEditorTypeNames(DictionaryNode rootNode, Dictionary<string, Type> names) {
			Update(rootNode, "EditorType", delegate { return true; }, names);
		}
		public static void UpdateControllerNames(DictionaryNode rootNode, Dictionary<string, Type> names) {
			Update(rootNode, "Name", delegate(DictionaryNode node) { return node.Name == "Controller"; }, names);
		}
	}
}
namespace DevExpress.ExpressApp.Editors {
	/// <summary>
	/// Marks a string member that holds criteria on the class named by another member.
	/// </summary>
	[AttributeUsage(AttributeTargets.Property)]
	public class CriteriaObjectTypeMemberAttribute : Attribute {
		public CriteriaObjectTypeMemberAttribute(string memberName) {
			MemberName = memberName;
		}
		public string MemberName { get; private set; }
	}
}
namespace DevExpress.ExpressApp.DC {
	public class MemberNotFoundException : Exception {
		public MemberNotFoundException(Type type, string memberName)
			: base(string.Format("The '{0}' member is not found in the '{1}' class", memberName, type != null ? type.FullName : null)) {
		}
	}
}
namespace DevExpress.ExpressApp.Utils {
	public static partial class Guard {
		public static void NotDisposed(object obj) {
			IDisposableExt disposable = obj as IDisposableExt;
			if(disposable != null && disposable.IsDisposed) {
				throw new ObjectDisposedException(obj.GetType().FullName);
			}
		}
	}
}
namespace DevExpress.ExpressApp {
	public partial class DictionaryNode {
		/// <summary>
		/// A copy of the node with its attributes and child nodes.
		/// </summary>
		public DictionaryNode CopyValues() {
			return Clone();
		}
	}
	public static class ChoiceActionItemCollectionExtensions {
		public static void AddRange(this DevExpress.ExpressApp.Actions.ChoiceActionItemCollection collection, System.Collections.Generic.IEnumerable<DevExpress.ExpressApp.Actions.ChoiceActionItem> items) {
			foreach(DevExpress.ExpressApp.Actions.ChoiceActionItem item in items) {
				collection.Add(item);
			}
		}
	}
}
namespace DevExpress.Persistent.Base {
	public static class StringHelper {
		/// <summary>
		/// "true"/"false" in any case; the default for anything else.
		/// </summary>
		public static bool ParseToBool(string text, bool defaultValue) {
			bool result;
			return bool.TryParse(text, out result) ? result : defaultValue;
		}
	}
}
