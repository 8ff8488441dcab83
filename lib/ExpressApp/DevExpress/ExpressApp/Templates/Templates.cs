/*
 * Defines the template interfaces, the TemplateContext name type, and Frame with its Window
 * subclass. A Frame keeps its controllers, one view and one template. SetView disposes the
 * previous view, raises ViewChanging and ViewChanged, and passes the new view to the template when
 * one is set. SetTemplate first places every controller action into the template's containers,
 * then shows the current view. Dispose raises Disposing, then disposes the controllers and the
 * view, and after that SetView refuses new views.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using DevExpress.ExpressApp.Actions;

namespace DevExpress.ExpressApp.Templates {
	public interface IActionContainer {
		string ContainerId { get; }
		ReadOnlyCollection<ActionBase> Actions { get; }
		void Register(ActionBase action);
	}
	public interface IFrameTemplate {
		IActionContainer DefaultContainer { get; }
		ICollection<IActionContainer> GetContainers();
		void SetView(View view);
	}
	public interface IWindowTemplate : IFrameTemplate {
		bool IsSizeable { get; set; }
		void SetCaption(string caption);
		void SetStatus(ICollection<string> statusMessages);
	}
	public interface IViewSiteTemplate {
		object ViewSiteControl { get; }
	}
	public interface ISupportStoreSettings {
		void SetSettings(DictionaryNode settingsNode);
		void ReloadSettings();
		void SaveSettings();
	}
	public interface ISupportViewControlAdding {
		event EventHandler ViewControlAdding;
	}
}
namespace DevExpress.ExpressApp {
	/// <summary>
	/// Equality compares Name only, and Name turns a null field into an empty string. So
	/// default(TemplateContext) equals Undefined, and new TemplateContext("ViewContext") equals
	/// View.
	/// </summary>
	public struct TemplateContext {
		public static readonly TemplateContext Undefined = new TemplateContext(string.Empty);
		public static readonly TemplateContext ApplicationWindow = new TemplateContext("ApplicationWindowContext");
		public static readonly TemplateContext View = new TemplateContext("ViewContext");
		public static readonly TemplateContext PopupWindow = new TemplateContext("PopupWindowContext");
		public static readonly TemplateContext LookupWindow = new TemplateContext("LookupWindowContext");
		public static readonly TemplateContext LookupControl = new TemplateContext("LookupControlContext");
		public static readonly TemplateContext NestedFrame = new TemplateContext("NestedFrameContext");
		public static readonly TemplateContext LogonWindow = new TemplateContext("LogonWindowContext");
		private readonly string name;
		public TemplateContext(string name) {
			this.name = name;
		}
		public string Name {
			get { return name ?? string.Empty; }
		}
		public override bool Equals(object obj) {
			return obj is TemplateContext && ((TemplateContext)obj).Name == Name;
		}
		public override int GetHashCode() {
			return Name.GetHashCode();
		}
		public static bool operator ==(TemplateContext a, TemplateContext b) {
			return a.Name == b.Name;
		}
		public static bool operator !=(TemplateContext a, TemplateContext b) {
			return a.Name != b.Name;
		}
		/// <summary>
		/// Lets a string stand where a context is expected, so comparing a context with
		/// "ViewContext" matches View.
		/// </summary>
		public static implicit operator TemplateContext(string name) {
			return new TemplateContext(name);
		}
		public override string ToString() {
			return Name;
		}
	}
}
namespace DevExpress.ExpressApp.Templates {
}
namespace DevExpress.ExpressApp {
	using DevExpress.ExpressApp.Templates;
	public interface ISupportUpdate {
		void BeginUpdate();
		void EndUpdate();
	}
	public class ViewChangingEventArgs : EventArgs {
		private readonly View view;
		public ViewChangingEventArgs(View view) {
			this.view = view;
		}
		public View View {
			get { return view; }
		}
	}
	// A place that shows one view at a time, with the controllers that work on it and a template
	// whose action containers offer their actions.
	public class Frame : IDisposable {
		private readonly XafApplication application;
		private readonly TemplateContext context;
		private readonly List<Controller> controllers = new List<Controller>();
		private View view;
		private IFrameTemplate template;
		private bool isDisposed;
		public Frame(XafApplication application, TemplateContext context, params Controller[] controllers) {
			this.application = application;
			this.context = context;
			RegisterControllers(controllers);
		}
		public event EventHandler ViewChanging;
		public event EventHandler ViewChanged;
		public event EventHandler TemplateChanged;
		public event EventHandler Disposing;
		public void RegisterControllers(IEnumerable<Controller> newControllers) {
			foreach(Controller controller in newControllers) {
				// A controller already in the list is skipped, so SetFrame runs once per
				// controller. Actions of controllers added after SetTemplate reach the template
				// only on the next SetTemplate call.
				if(!controllers.Contains(controller)) {
					controllers.Add(controller);
					controller.SetFrame(this);
				}
			}
		}
		public T GetController<T>() where T : Controller {
			// Returns the first controller of type T in registration order, or null when none
			// matches.
			foreach(Controller controller in controllers) {
				if(controller is T) {
					return (T)controller;
				}
			}
			return null;
		}
		public IList<Controller> Controllers {
			get { return controllers.AsReadOnly(); }
		}
		public IEnumerable<ActionBase> Actions {
			get {
				// A new list is built on every read, in controller order. FindAction therefore
				// walks all controllers again on each call and returns the first action with the
				// id.
				List<ActionBase> result = new List<ActionBase>();
				foreach(Controller controller in controllers) {
					result.AddRange(controller.Actions);
				}
				return result;
			}
		}
		public ActionBase FindAction(string id) {
			foreach(ActionBase action in Actions) {
				if(action.Id == id) {
					return action;
				}
			}
			return null;
		}
		// Replaces the view; the previous view is disposed. Returns false when the frame is gone.
		public virtual bool SetView(View view) {
			if(isDisposed) {
				return false;
			}
			// Setting the view already shown raises no events and disposes nothing.
			if(this.view == view) {
				return true;
			}
			if(ViewChanging != null) {
				// Handlers receive the incoming view in ViewChangingEventArgs through a plain
				// EventHandler, so they cast e to read it. The outgoing view is still in place at
				// this point.
				ViewChanging(this, new ViewChangingEventArgs(view));
			}
			// The old view is disposed while the controllers still serve it, so they can save its
			// state before they take the new one.
			if(this.view != null) {
				this.view.Dispose();
			}
			this.view = view;
			// A null view is stored as is. The application is only assigned when both the view and
			// the frame's application exist.
			if(view != null && application != null) {
				view.Application = application;
			}
			if(ViewChanged != null) {
				ViewChanged(this, EventArgs.Empty);
			}
			// Without a template, the view is only stored, and SetTemplate shows it once a
			// template arrives.
			if(template != null) {
				ShowViewInTemplate();
			}
			return true;
		}
		// A list's rows carry the frame's actions (its editor's context menu); then the template
		// shows the view.
		private void ShowViewInTemplate() {
			ListView listView = view as ListView;
			// The context menu gets every container of the template, not only the default one,
			// before the template displays the view.
			if(listView != null && listView.Editor != null && listView.Editor.ContextMenuTemplate != null) {
				listView.Editor.ContextMenuTemplate.CreateActionItems(template, listView, template.GetContainers());
			}
			template.SetView(view);
		}
		// The containers take the actions of their category (or the model's links of a container);
		// the rest go to the default container.
		protected virtual void RegisterActionsInTemplate() {
			if(template == null) {
				return;
			}
			ICollection<IActionContainer> containers = template.GetContainers();
			DictionaryNode containersNode = application != null && application.Model != null
				? application.Model.RootNode.FindChildNodeByPath(@"ActionDesign\ActionContainers") as DictionaryNode : null;
			foreach(ActionBase action in Actions) {
				bool registered = false;
				foreach(IActionContainer container in containers) {
					DictionaryNode containerNode = containersNode != null ? containersNode.FindChildNode("ActionContainer", "ID", container.ContainerId) : null;
					bool linked = containerNode != null && containerNode.FindChildNode("ActionLink", "ActionID", action.Id) != null;
					// An action goes into every container that either links it in the model or has
					// its category as the container id, so it can appear in several containers.
					// Example: an action with Category "Edit", containers "Edit" and "View", and a
					// model link from "View" gives two registrations and none in the default
					// container.
					if(linked || container.ContainerId == action.Category) {
						container.Register(action);
						registered = true;
					}
				}
				// The default container only gets actions no container matched. With no default
				// container, such an action is registered nowhere.
				if(!registered && template.DefaultContainer != null) {
					template.DefaultContainer.Register(action);
				}
			}
		}
		public void SetTemplate(IFrameTemplate template) {
			// The steps run in order: store the template, register actions, show the view, then
			// raise TemplateChanged. Handlers such as WindowTemplateController's therefore see a
			// template that already holds the view.
			this.template = template;
			RegisterActionsInTemplate();
			if(template != null && view != null) {
				ShowViewInTemplate();
			}
			if(TemplateChanged != null) {
				TemplateChanged(this, EventArgs.Empty);
			}
		}
		public XafApplication Application {
			get { return application; }
		}
		public TemplateContext Context {
			get { return context; }
		}
		public View View {
			get { return view; }
		}
		public IFrameTemplate Template {
			get { return template; }
		}
		public bool IsDisposed {
			get { return isDisposed; }
		}
		public virtual void Dispose() {
			if(isDisposed) {
				return;
			}
			if(Disposing != null) {
				// Disposing is raised before isDisposed is set, so handlers still see IsDisposed
				// false and the live controllers and view. Controllers are disposed before the
				// view, and the template is not touched.
				Disposing(this, EventArgs.Empty);
			}
			isDisposed = true;
			foreach(Controller controller in controllers) {
				controller.Dispose();
			}
			controllers.Clear();
			if(view != null) {
				view.Dispose();
				view = null;
			}
		}
	}
	public class Window : Frame {
		private readonly bool isMain;
		public Window(XafApplication application, TemplateContext context, ICollection<Controller> controllers, bool isMain)
			: base(application, context) {
			this.isMain = isMain;
			RegisterControllers(controllers);
		}
		public event EventHandler Closed;
		public bool IsMain {
			get { return isMain; }
		}
		public void Close() {
			if(Closed != null) {
				// Closed is raised before Dispose, so its handlers still find the window with its
				// view and controllers.
				Closed(this, EventArgs.Empty);
			}
			Dispose();
		}
	}
}
