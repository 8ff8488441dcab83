using System;
using System.Collections.Generic;
using System.Threading;
using System.Web;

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
namespace DevExpress.ExpressApp.Security {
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
	/// <summary>
	/// The logon window's Accept (log on) and Cancel actions.
	/// </summary>
	public class LogonController : WindowController {
		readonly DevExpress.ExpressApp.Actions.SimpleAction acceptAction;
		readonly DevExpress.ExpressApp.Actions.SimpleAction cancelAction;
		public LogonController() {
			acceptAction = new DevExpress.ExpressApp.Actions.SimpleAction(this, "Logon", DevExpress.Persistent.Base.PredefinedCategory.PopupActions);
			acceptAction.Caption = "Log On";
			cancelAction = new DevExpress.ExpressApp.Actions.SimpleAction(this, "Cancel", DevExpress.Persistent.Base.PredefinedCategory.PopupActions);
			cancelAction.Caption = "Cancel";
		}
		public DevExpress.ExpressApp.Actions.SimpleAction AcceptAction {
			get { return acceptAction; }
		}
		public DevExpress.ExpressApp.Actions.SimpleAction CancelAction {
			get { return cancelAction; }
		}
		protected virtual void WindowViewChanged() {
		}
		void Window_ViewChanged(object sender, EventArgs e) {
			WindowViewChanged();
		}
		protected override void OnActivated() {
			base.OnActivated();
			Window.ViewChanged += Window_ViewChanged;
			WindowViewChanged();
		}
		protected override void OnDeactivating() {
			Window.ViewChanged -= Window_ViewChanged;
			base.OnDeactivating();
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
