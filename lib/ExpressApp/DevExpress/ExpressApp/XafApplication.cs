/*
 * Hosts the application object and the small types it passes around. Setup has to run first. It
 * builds the modules manager, loads types and generates the model. It then lays application diffs
 * and saved user diffs over that model and creates the data layer. Object spaces, controllers,
 * windows and views are all made from that state afterwards. Views are found through model nodes
 * under Views and BOModel. ShowView and ShowPopupWindow wrap views in windows whose template and
 * display come from the derived application's abstract members. ViewShortcut names a view plus an
 * optional object key, and ProcessShortcut turns one back into a view.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using DevExpress.ExpressApp.Actions;
using DevExpress.ExpressApp.DC;
using DevExpress.ExpressApp.Editors;
using DevExpress.ExpressApp.Layout;
using DevExpress.ExpressApp.Templates;
using DevExpress.ExpressApp.Updating;
using DevExpress.Xpo;
using DevExpress.Xpo.DB;
using DevExpress.ExpressApp.Model.NodeGenerators;

namespace DevExpress.ExpressApp {
	public partial class ViewShortcut {
		public ViewShortcut() { }
		public ViewShortcut(string viewId, string objectKey) {
			ViewId = viewId;
			ObjectKey = objectKey;
		}
		/// <summary>
		/// Returns a new instance on each call, so changing it affects no other caller; it equals
		/// any shortcut whose ViewId and ObjectKey are both null or empty.
		/// </summary>
		public static ViewShortcut Empty {
			get { return new ViewShortcut(); }
		}
		public string ViewId { get; set; }
		public string ObjectKey { get; set; }
		public string ObjectClassName { get; set; }
		/// <summary>
		/// Gives "ViewId:ObjectKey", or only the view ID when the key is null or empty: ViewId
		/// "Contact_DetailView" with key "5" gives "Contact_DetailView:5". A null ViewId
		/// concatenates as an empty string.
		/// </summary>
		public override string ToString() {
			return ViewId + (string.IsNullOrEmpty(ObjectKey) ? string.Empty : ":" + ObjectKey);
		}
		/// <summary>
		/// Compares only ViewId and ObjectKey, with null treated as empty; ObjectClassName takes no
		/// part, so shortcuts that differ only in class name are equal.
		/// </summary>
		public override bool Equals(object obj) {
			ViewShortcut shortcut = obj as ViewShortcut;
			return shortcut != null && (shortcut.ViewId ?? string.Empty) == (ViewId ?? string.Empty) && (shortcut.ObjectKey ?? string.Empty) == (ObjectKey ?? string.Empty);
		}
		/// <summary>
		/// Matches Equals: equal shortcuts produce the same ToString text, because null and empty
		/// give the same output.
		/// </summary>
		public override int GetHashCode() {
			return ToString().GetHashCode();
		}
		/// <summary>
		/// Two null references are equal, a null and a non-null are not, and otherwise Equals
		/// decides.
		/// </summary>
		public static bool operator ==(ViewShortcut a, ViewShortcut b) {
			return ReferenceEquals(a, null) ? ReferenceEquals(b, null) : a.Equals(b);
		}
		public static bool operator !=(ViewShortcut a, ViewShortcut b) {
			return !(a == b);
		}
	}
	public class ShowViewParameters {
		public ShowViewParameters() { }
		public ShowViewParameters(View view) {
			CreatedView = view;
		}
		public View CreatedView { get; set; }
		public TargetWindow TargetWindow { get; set; }
		/// <summary>
		/// Extra controllers that ShowView appends to a new window's own set; they are ignored when
		/// the view goes into an existing frame.
		/// </summary>
		public List<Controller> Controllers { get; } = new List<Controller>();
	}
	/// <summary>
	/// With Default, ShowView opens detail views in a new window and puts other views into the
	/// source or main frame.
	/// </summary>
	public enum TargetWindow { Default, Current, NewWindow, NewModalWindow }
	public class ViewShowingEventArgs : EventArgs {
		/// <summary>
		/// TargetFrame is null when the view goes to a new window, because that window is created
		/// after ViewShowing is raised.
		/// </summary>
		public ViewShowingEventArgs(Frame sourceFrame, Frame targetFrame, View view) {
			SourceFrame = sourceFrame;
			TargetFrame = targetFrame;
			View = view;
		}
		public Frame SourceFrame { get; private set; }
		public Frame TargetFrame { get; private set; }
		public View View { get; private set; }
	}
	public class ViewShownEventArgs : EventArgs {
		public ViewShownEventArgs(Frame targetFrame) {
			TargetFrame = targetFrame;
		}
		public Frame TargetFrame { get; private set; }
	}
	// The application: it loads the modules, builds the model, opens object spaces on the data
	// store, creates windows with their controllers, and views with their editors.
	[ToolboxItem(false)]
	public abstract partial class XafApplication : Component {
		/// <summary>
		/// Modules added by the caller; CreateModulesManager puts SystemModule ahead of them.
		/// </summary>
		private readonly ModuleList modules = new ModuleList();
		private readonly List<Type> ignoredExceptions = new List<Type>();
		private ApplicationModulesManager modulesManager;
		private Dictionary model;
		/// <summary>
		/// Copy of the model taken after application diffs but before user diffs, used as the base
		/// that SaveModelChanges compares against.
		/// </summary>
		private Dictionary modelWithoutUserDiffs;
		/// <summary>
		/// Created at the end of Setup; each object space gets its own UnitOfWork on this one
		/// layer.
		/// </summary>
		private IDataLayer dataLayer;
		private Window mainWindow;
		private string title;
		protected XafApplication() { }
		public event EventHandler SetupComplete;
		public event EventHandler ObjectSpaceCommitted;
		public event EventHandler<ViewShowingEventArgs> ViewShowing;
		public event EventHandler<ViewShownEventArgs> ViewShown;
		public string ApplicationName { get; set; }
		public string Title {
			get { return string.IsNullOrEmpty(title) ? ApplicationName : title; }
			set { title = value; }
		}
		public ModuleList Modules {
			get { return modules; }
		}
		public ApplicationModulesManager ModulesManager {
			get { return modulesManager; }
		}
		public ITypesInfo TypesInfo {
			// A process-wide shared instance, not one per application.
			get { return XafTypesInfo.Instance; }
		}
		public List<Type> IgnoredExceptions {
			get { return ignoredExceptions; }
		}
		// The store the object spaces work on; an in-memory store when none is set.
		public IDataStore DataStore { get; set; }
		// Model changes laid over the generated model at Setup (written by the same version when
		// DiffsVersion is empty).
		public Dictionary ApplicationDiffs { get; set; }
		/// <summary>
		/// Given to each ISchemaUpdater module so it can convert ApplicationDiffs; when null, Setup
		/// uses the application assembly's version.
		/// </summary>
		public Version DiffsVersion { get; set; }
		public Dictionary Model {
			get { return model; }
		}
		// The file that keeps the user's model changes (form states, layouts) between runs; none
		// when empty.
		public string UserModelDiffsFileName { get; set; }
		// Writes what the user changed in the model since Setup to UserModelDiffsFileName.
		public void SaveModelChanges() {
			// Does nothing before Setup or without a file name. Only differences from
			// modelWithoutUserDiffs are written, so application diffs never go into the user file.
			if(string.IsNullOrEmpty(UserModelDiffsFileName) || model == null) {
				return;
			}
			new DictionaryXmlWriter().WriteToFile(model.GetDiffs(modelWithoutUserDiffs).RootNode, UserModelDiffsFileName);
		}
		public DictionaryNode Info {
			get { return model != null ? model.RootNode : null; }
		}
		public Window MainWindow {
			get { return mainWindow; }
		}
		/// <summary>
		/// SystemModule is added first, so it comes before the caller's modules in
		/// ModulesManager.Modules and in Setup's loop.
		/// </summary>
		protected virtual ApplicationModulesManager CreateModulesManager() {
			ApplicationModulesManager result = new ApplicationModulesManager();
			result.AddModule(new SystemModule.SystemModule());
			foreach(ModuleBase module in modules) {
				result.AddModule(module);
			}
			return result;
		}
		/// <summary>
		/// Call once before creating object spaces, controllers or views, all of which use state
		/// built here. Modules run Setup and register localizers before types are loaded, and the
		/// model is generated from the loaded types.
		/// </summary>
		public void Setup() {
			modulesManager = CreateModulesManager();
			foreach(ModuleBase module in modulesManager.Modules) {
				module.Setup(this);
				foreach(Type localizerType in module.GetXafResourceLocalizerTypes()) {
					Localization.ExceptionLocalizer.Register(localizerType);
				}
			}
			modulesManager.Load(TypesInfo);
			model = new ModelGenerator(modulesManager, TypesInfo).GenerateModel(Title);
			if(ApplicationDiffs != null) {
				// Every module that implements ISchemaUpdater converts the application diffs
				// before they are merged.
				Version version = DiffsVersion != null ? DiffsVersion : GetType().Assembly.GetName().Version;
				foreach(ModuleBase module in modulesManager.Modules) {
					ISchemaUpdater updater = module as ISchemaUpdater;
					if(updater != null) {
						updater.ConvertDiffs(model, ApplicationDiffs, version);
					}
				}
				model.CombineWith(ApplicationDiffs);
			}
			// Cloned before the user file is read, so SaveModelChanges can separate the user's own
			// changes.
			modelWithoutUserDiffs = model.Clone();
			// A missing file is skipped silently; the nodes read are bound to the current model's
			// schema.
			if(!string.IsNullOrEmpty(UserModelDiffsFileName) && System.IO.File.Exists(UserModelDiffsFileName)) {
				model.CombineWith(new Dictionary(new DictionaryXmlReader().ReadFromFile(UserModelDiffsFileName), model.Schema));
			}
			Localization.ExceptionLocalizer.SetModel(model);
			Utils.CaptionHelper.ApplicationModel = model;
			// Without a DataStore, the data lives only in memory for this process.
			dataLayer = new SimpleDataLayer(DataStore != null ? DataStore : new InMemoryDataStore());
			if(SetupComplete != null) {
				SetupComplete(this, EventArgs.Empty);
			}
		}
		/// <summary>
		/// Each call gives a separate object space with its own unit of work; its Committed event
		/// is forwarded to ObjectSpaceCommitted with the object space as sender.
		/// </summary>
		public ObjectSpace CreateObjectSpace() {
			ObjectSpace result = new ObjectSpace(new UnitOfWork(dataLayer), TypesInfo);
			result.Committed += delegate(object sender, EventArgs e) {
				if(ObjectSpaceCommitted != null) {
					ObjectSpaceCommitted(sender, e);
				}
			};
			return result;
		}
		#region Controllers and windows
		/// <summary>
		/// Creates new instances of every registered controller type on each call, so windows never
		/// share controllers; each type needs a public parameterless constructor.
		/// </summary>
		public List<Controller> CreateControllers() {
			List<Controller> result = new List<Controller>();
			foreach(Type type in modulesManager.ControllerTypes) {
				Controller controller = (Controller)Activator.CreateInstance(type);
				controller.Application = this;
				result.Add(controller);
			}
			return result;
		}
		/// <summary>
		/// A null list means the standard controller set from CreateControllers.
		/// </summary>
		public Window CreateWindow(TemplateContext context, ICollection<Controller> controllers, bool isMain) {
			return CreateWindowCore(context, controllers != null ? controllers : CreateControllers(), isMain);
		}
		public Frame CreateNestedFrame(TemplateContext context) {
			return new Frame(this, context, CreateControllers().ToArray());
		}
		public Frame CreateFrame(TemplateContext context) {
			return CreateNestedFrame(context);
		}
		/// <summary>
		/// Built outside the modules' controller list; the application is set, but nothing here
		/// adds it to a frame.
		/// </summary>
		public T CreateController<T>() where T : Controller, new() {
			T result = new T();
			result.Application = this;
			return result;
		}
		protected abstract IFrameTemplate CreateTemplate(TemplateContext context, bool isMain);
		protected abstract void ShowWindow(Window window, bool isModal);
		// The main window with its template; its navigation shows the start-up view.
		public Window ShowMainWindow() {
			// Kept in mainWindow so ShowView can fall back to it when no source frame is given,
			// and so Exit can close it.
			mainWindow = CreateWindow(TemplateContext.ApplicationWindow, null, true);
			mainWindow.SetTemplate(CreateTemplate(TemplateContext.ApplicationWindow, true));
			ShowWindow(mainWindow, false);
			return mainWindow;
		}
		// A view from a list goes to a new window; a navigation view replaces the main window's.
		public virtual void ShowView(ShowViewParameters parameters, Frame sourceFrame) {
			View view = parameters.CreatedView;
			// TargetWindow.Default with a DetailView opens a non-modal new window, while Default
			// with a ListView and a null source frame goes into the main window.
			bool newWindow = parameters.TargetWindow == TargetWindow.NewWindow || parameters.TargetWindow == TargetWindow.NewModalWindow
				|| (parameters.TargetWindow == TargetWindow.Default && view is DetailView);
			Frame target = newWindow ? null : (sourceFrame != null ? sourceFrame : mainWindow);
			if(ViewShowing != null) {
				ViewShowing(this, new ViewShowingEventArgs(sourceFrame, target, view));
			}
			if(newWindow) {
				// A fresh controller set is created first, then the parameters' extra controllers
				// are appended.
				List<Controller> controllers = CreateControllers();
				controllers.AddRange(parameters.Controllers);
				Window window = CreateWindow(TemplateContext.View, controllers, false);
				window.SetView(view);
				window.SetTemplate(CreateTemplate(TemplateContext.View, false));
				ShowWindow(window, parameters.TargetWindow == TargetWindow.NewModalWindow);
				target = window;
			}
			else {
				target.SetView(view);
			}
			// Raised only after the view is set and, for a new window, after ShowWindow.
			if(ViewShown != null) {
				ViewShown(this, new ViewShownEventArgs(target));
			}
		}
		// A modal window with the action's view; its dialog controller runs the action on OK.
		public virtual void ShowPopupWindow(PopupWindowShowAction action, CustomizePopupWindowParamsEventArgs args) {
			// A DialogController given in args replaces the built-in one of exactly that type;
			// otherwise the built-in one from the fresh set is used. The exact type test does not
			// match subclasses.
			List<Controller> controllers = CreateControllers();
			SystemModule.DialogController dialogController = args.DialogController;
			if(dialogController == null) {
				dialogController = controllers.Find(delegate(Controller c) { return c.GetType() == typeof(SystemModule.DialogController); }) as SystemModule.DialogController;
			}
			else {
				controllers.RemoveAll(delegate(Controller c) { return c.GetType() == typeof(SystemModule.DialogController); });
				controllers.Add(dialogController);
			}
			dialogController.PopupAction = action;
			Window window = CreateWindow(TemplateContext.PopupWindow, controllers, false);
			window.SetView(args.View);
			window.SetTemplate(CreateTemplate(TemplateContext.PopupWindow, false));
			// Unlike ShowView, ViewShown is raised here before ShowWindow, once the view and
			// template are set.
			if(ViewShown != null) {
				ViewShown(this, new ViewShownEventArgs(window));
			}
			ShowWindow(window, true);
		}
		#endregion
		#region Views
		/// <summary>
		/// List views are searched first, so a list view and a detail view with the same ID resolve
		/// to the list view. Returns null when there is no Views node or no match. Needs Setup,
		/// because Info is null before it.
		/// </summary>
		public DictionaryNode FindViewInfo(string viewId) {
			DictionaryNode views = Info.FindChildNode("Views");
			if(views == null) {
				return null;
			}
			DictionaryNode result = views.FindChildNode("ListView", "ID", viewId);
			return result != null ? result : views.FindChildNode("DetailView", "ID", viewId);
		}
		public DictionaryNode FindClassInfo(Type type) {
			DictionaryNode boModel = Info.FindChildNode("BOModel");
			return boModel != null ? boModel.FindChildNode("Class", "Name", type.FullName) : null;
		}
		/// <summary>
		/// The class node's DefaultListView attribute wins; a class missing from BOModel, or one
		/// without that attribute, gets the ID that ModelGenerator derives from the type.
		/// </summary>
		public string GetListViewId(Type type) {
			DictionaryNode classInfo = FindClassInfo(type);
			return classInfo != null ? classInfo.GetAttributeValue("DefaultListView", ModelGenerator.GetListViewId(type)) : ModelGenerator.GetListViewId(type);
		}
		public string GetDetailViewId(Type type) {
			DictionaryNode classInfo = FindClassInfo(type);
			return classInfo != null ? classInfo.GetAttributeValue("DefaultDetailView", ModelGenerator.GetDetailViewId(type)) : ModelGenerator.GetDetailViewId(type);
		}
		protected abstract ListEditor CreateListEditorCore(DictionaryNode info, Type objectType);
		protected abstract PropertyEditor CreatePropertyEditorCore(Type objectType, IMemberInfo memberInfo, DictionaryNode itemInfo);
		protected abstract LayoutManager CreateLayoutManager();
		public CollectionSourceBase CreateCollectionSource(ObjectSpace objectSpace, Type objectType, string listViewId) {
			return new CollectionSource(objectSpace, objectType);
		}
		public PropertyCollectionSource CreatePropertyCollectionSource(ObjectSpace objectSpace, Type masterObjectType, object masterObject, IMemberInfo memberInfo, string listViewId) {
			return new PropertyCollectionSource(objectSpace, masterObjectType, masterObject, memberInfo);
		}
		public ListView CreateListView(DictionaryNode info, CollectionSourceBase collectionSource, bool isRoot) {
			ListView result = new ListView(collectionSource, CreateListEditorCore(info, collectionSource.ObjectTypeInfo.Type), isRoot, info);
			result.Application = this;
			SetupComplexListEditor(result);
			return result;
		}
		public ListView CreateListView(ObjectSpace objectSpace, Type objectType, bool isRoot) {
			string viewId = GetListViewId(objectType);
			return CreateListView(FindViewInfo(viewId), CreateCollectionSource(objectSpace, objectType, viewId), isRoot);
		}
		/// <summary>
		/// An item is added only when its PropertyName names a member of the ClassName type and the
		/// derived application returns an editor for it; other items are dropped silently.
		/// </summary>
		public DetailView CreateDetailView(ObjectSpace objectSpace, DictionaryNode info, object obj, bool isRoot) {
			ITypeInfo typeInfo = TypesInfo.FindTypeInfo(info.GetAttributeValue("ClassName"));
			List<DetailViewItem> items = new List<DetailViewItem>();
			DictionaryNode itemsNode = info.FindChildNode("Items");
			if(itemsNode != null) {
				foreach(DictionaryNode itemInfo in itemsNode.ChildNodes) {
					IMemberInfo memberInfo = typeInfo.FindMember(itemInfo.GetAttributeValue("PropertyName"));
					if(memberInfo != null) {
						PropertyEditor editor = CreatePropertyEditorCore(typeInfo.Type, memberInfo, itemInfo);
						if(editor != null) {
							items.Add(editor);
						}
					}
				}
			}
			DetailView result = new DetailView(info, objectSpace, obj, typeInfo, items, CreateLayoutManager(), isRoot);
			result.Application = this;
			SetupComplexEditors(result, objectSpace);
			return result;
		}
		// A class outside the model (a diagnostic or other non-persistent object) gets its nodes
		// when first shown.
		public DetailView CreateDetailView(ObjectSpace objectSpace, object obj, bool isRoot) {
			if(FindClassInfo(obj.GetType()) == null) {
				new ModelGenerator(modulesManager, TypesInfo).AddClass(model, TypesInfo.FindTypeInfo(obj.GetType()));
			}
			return CreateDetailView(objectSpace, FindViewInfo(GetDetailViewId(obj.GetType())), obj, isRoot);
		}
		// The view a shortcut names, in a new object space: a list view, or a detail view of the
		// object with the shortcut's key.
		public View ProcessShortcut(ViewShortcut shortcut) {
			DictionaryNode info = FindViewInfo(shortcut.ViewId);
			if(info == null) {
				throw new ArgumentException(string.Format("The '{0}' view is not found in the application model", shortcut.ViewId));
			}
			// Each shortcut opens a new object space, so the resulting view shares no objects with
			// other views.
			ObjectSpace objectSpace = CreateObjectSpace();
			Type objectType = TypesInfo.FindTypeInfo(info.GetAttributeValue("ClassName")).Type;
			if(info.Name == "ListView") {
				return CreateListView(info, CreateCollectionSource(objectSpace, objectType, shortcut.ViewId), true);
			}
			// Without a key, a new object is created; otherwise the key text is converted to the
			// key property's type, so "42" becomes 42 for an int key.
			object obj = string.IsNullOrEmpty(shortcut.ObjectKey)
				? objectSpace.CreateObject(objectType)
				: objectSpace.GetObjectByKey(objectType, Convert.ChangeType(shortcut.ObjectKey, objectSpace.Session.GetClassInfo(objectType).KeyProperty.MemberType));
			return CreateDetailView(objectSpace, info, obj, true);
		}
		#endregion
		/// <summary>
		/// Rethrows by default; derived applications override it to report or suppress errors.
		/// </summary>
		public virtual void HandleException(Exception e) {
			throw e;
		}
		/// <summary>
		/// Clearing mainWindow makes a second call do nothing.
		/// </summary>
		public virtual void Exit() {
			if(mainWindow != null) {
				mainWindow.Close();
				mainWindow = null;
			}
		}
		/// <summary>
		/// Modules are disposed only on an explicit dispose after Setup has created the modules
		/// manager.
		/// </summary>
		protected override void Dispose(bool disposing) {
			if(disposing && modulesManager != null) {
				foreach(ModuleBase module in modulesManager.Modules) {
					module.Dispose();
				}
			}
			base.Dispose(disposing);
		}
	}
}
namespace DevExpress.ExpressApp.Updating {
	/// <summary>
	/// Setup calls this with the generated model, the application diffs and their version, before
	/// the diffs are merged into the model.
	/// </summary>
	public interface ISchemaUpdater {
		void ConvertDiffs(Dictionary actualModel, Dictionary diffs, Version diffsVersion);
	}
}
