/*
 * The web application, stored in session state under SessionKey, so each session has its own
 * instance. Instance reads it back and gives null outside a request or without a session. Once
 * setup completes, it scans its own assembly for default property editors.
 * CreatePropertyEditorCore chooses an editor from the model's PropertyEditorType first and falls
 * back to that scan. ShowView sends modal views and nested-frame detail views to popup windows
 * through PopupWindowManager, and other views to the source window or the main window.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using DevExpress.ExpressApp.Actions;
using DevExpress.ExpressApp.DC;
using DevExpress.ExpressApp.Editors;
using DevExpress.ExpressApp.Layout;
using DevExpress.ExpressApp.SystemModule;
using DevExpress.ExpressApp.Templates;
using DevExpress.ExpressApp.Utils;
using DevExpress.ExpressApp.Web.Editors.Standard;
using DevExpress.ExpressApp.Web.Layout;
using DevExpress.ExpressApp.Web.SystemModule;

namespace DevExpress.ExpressApp.Web {
	/// <summary>
	/// The application of one web session (kept in the session state): its main window shows a
	/// view in the page the user requests; other views replace it, and modal views open in popup
	/// windows (Dialog.aspx). Property editors are picked by the model's PropertyEditorType, else
	/// by the editors' [PropertyEditor] types.
	/// </summary>
	public class WebApplication : XafApplication {
		public const string SessionKey = "XafWebApplication";
		/// <summary>
		/// Static, so one value is shared by every session in the process.
		/// </summary>
		static bool oldStyleLayout = true;
		readonly PopupWindowManager popupWindowManager;
		/// <summary>
		/// Maps a property type to the editor type registered for it. RegisterEditors fills it, and
		/// FindEditorType reads it.
		/// </summary>
		readonly Dictionary<Type, Type> defaultEditors = new Dictionary<Type, Type>();
		public WebApplication() {
			popupWindowManager = new PopupWindowManager(this);
			// Registration waits for SetupComplete, so until then the map is empty and
			// FindEditorType returns DefaultPropertyEditor for every type.
			SetupComplete += delegate {
				CaptionHelper.ApplicationModel = Model;
				RegisterEditors(typeof(WebApplication).Assembly);
			};
		}
		public static WebApplication Instance {
			get {
				HttpContext context = HttpContext.Current;
				// Gives null when there is no current request or no session, for example on a
				// background thread.
				return context != null && context.Session != null ? context.Session[SessionKey] as WebApplication : null;
			}
		}
		public static void SetInstance(HttpSessionState session, WebApplication application) {
			session[SessionKey] = application;
		}
		public static bool OldStyleLayout {
			get { return oldStyleLayout; }
			set { oldStyleLayout = value; }
		}
		// The functional-test mode: pages carry the test scripts of their controls.
		public static bool EnableTestScripts { get; set; }
		public event EventHandler<ControlsCreatingEventArgs> ControlsCreating;
		public PopupWindowManager PopupWindowManager {
			get { return popupWindowManager; }
		}
		internal void RaiseControlsCreating(Page page) {
			if(ControlsCreating != null) {
				ControlsCreating(this, new ControlsCreatingEventArgs(page));
			}
		}
		/// <summary>
		/// Registers only exported, concrete, non-generic PropertyEditor types in
		/// StringPropertyEditor's namespace whose own (not inherited) attribute marks them as
		/// default. A null PropertyType registers the editor under object as the catch-all. When
		/// two editors claim the same type, the one enumerated later wins.
		/// </summary>
		void RegisterEditors(Assembly assembly) {
			foreach(Type type in assembly.GetExportedTypes()) {
				if(type.IsAbstract || type.IsGenericTypeDefinition || !typeof(PropertyEditor).IsAssignableFrom(type) || type.Namespace != typeof(StringPropertyEditor).Namespace) {
					continue;
				}
				PropertyEditorAttribute attribute = (PropertyEditorAttribute)Attribute.GetCustomAttribute(type, typeof(PropertyEditorAttribute), false);
				if(attribute != null && attribute.IsDefaultEditor) {
					defaultEditors[attribute.PropertyType ?? typeof(object)] = type;
				}
			}
		}
		/// <summary>
		/// Looks the type up in this order: the exact type (int? is unwrapped to int), its base
		/// classes up to but excluding object, the first interface key the type implements, the
		/// object entry, then DefaultPropertyEditor. For example, if Employee derives from Person
		/// and only Person has an editor, an Employee member gets Person's editor.
		/// </summary>
		Type FindEditorType(Type memberType) {
			Type type = Nullable.GetUnderlyingType(memberType) ?? memberType;
			Type result;
			if(defaultEditors.TryGetValue(type, out result)) {
				return result;
			}
			for(Type current = type.BaseType; current != null && current != typeof(object); current = current.BaseType) {
				if(defaultEditors.TryGetValue(current, out result)) {
					return result;
				}
			}
			foreach(KeyValuePair<Type, Type> pair in defaultEditors) {
				if(pair.Key.IsInterface && pair.Key.IsAssignableFrom(type)) {
					return pair.Value;
				}
			}
			return defaultEditors.TryGetValue(typeof(object), out result) ? result : typeof(DefaultPropertyEditor);
		}
		protected override IFrameTemplate CreateTemplate(TemplateContext context, bool isMain) {
			return null;
		}
		protected override void ShowWindow(Window window, bool isModal) {
		}
		protected override ListEditor CreateListEditorCore(DictionaryNode info, Type objectType) {
			string editorType = info.GetAttributeValue("EditorType");
			if(!string.IsNullOrEmpty(editorType)) {
				// The named type must have a constructor that takes the DictionaryNode; without
				// EditorType, a GridListEditor is used.
				return (ListEditor)Activator.CreateInstance(ReflectionHelperFindType(editorType), info);
			}
			return new GridListEditor(info);
		}
		static Type ReflectionHelperFindType(string typeName) {
			return DevExpress.Persistent.Base.ReflectionHelper.GetType(typeName);
		}
		/// <summary>
		/// The item's own PropertyEditorType wins. Failing that, the value comes from the Member
		/// node with the same name under the class node. A name that does not resolve to a type
		/// falls through to ListPropertyEditor for list members, or to the type lookup for other
		/// members.
		/// </summary>
		protected override PropertyEditor CreatePropertyEditorCore(Type objectType, IMemberInfo memberInfo, DictionaryNode itemInfo) {
			string editorTypeName = itemInfo.GetAttributeValue("PropertyEditorType");
			if(string.IsNullOrEmpty(editorTypeName)) {
				DictionaryNode classInfo = FindClassInfo(objectType);
				DictionaryNode memberNode = classInfo != null ? classInfo.FindChildNode("Member", "Name", memberInfo.Name) : null;
				editorTypeName = memberNode != null ? memberNode.GetAttributeValue("PropertyEditorType") : null;
			}
			Type editorType = string.IsNullOrEmpty(editorTypeName) ? null : ReflectionHelperFindType(editorTypeName);
			if(editorType == null) {
				editorType = memberInfo.IsList ? typeof(ListPropertyEditor) : FindEditorType(memberInfo.MemberType);
			}
			// Every editor type chosen here must have a constructor taking (Type, DictionaryNode).
			return (PropertyEditor)Activator.CreateInstance(editorType, objectType, itemInfo);
		}
		protected override LayoutManager CreateLayoutManager() {
			return new WebLayoutManagerOld();
		}
		public WebWindow MainWebWindow {
			get { return MainWindow as WebWindow; }
		}
		/// <summary>
		/// The main window of the session; made (with the start-up view) on the first request and
		/// after the main window closed.
		/// </summary>
		public WebWindow GetMainWindow() {
			// A main window is created when there is none yet or the previous one was disposed, so
			// a closed main window is replaced on the next call.
			if(MainWindow == null || MainWindow.IsDisposed) {
				ShowMainWindow();
			}
			return MainWebWindow;
		}
		protected override Window CreateWindowCore(TemplateContext context, ICollection<Controller> controllers, bool isMain) {
			// Popup and lookup contexts get a PopupWindow, which the cast in
			// PopupWindowManager.CreatePopupWindow relies on.
			if(context == TemplateContext.PopupWindow || context == TemplateContext.LookupWindow) {
				return new PopupWindow(this, context, controllers);
			}
			return new WebWindow(this, context, controllers, isMain);
		}
		/// <summary>
		/// A view goes to the window that asked for it (the main window for a nested frame's list);
		/// a modal view, and a nested frame's object, open in a popup window.
		/// </summary>
		public override void ShowView(ShowViewParameters parameters, Frame sourceFrame) {
			View view = parameters.CreatedView;
			// A modal view is only queued, to open when the page renders, and raises no
			// ViewShowing or ViewShown events.
			if(parameters.TargetWindow == TargetWindow.NewModalWindow) {
				PopupWindow popup = popupWindowManager.CreatePopupWindow(view, null, null);
				popupWindowManager.ShowPopup(popup);
				return;
			}
			// A detail view opened from a nested frame (any frame that is not a Window) goes to a
			// popup, with both events raised around it.
			if(sourceFrame != null && !(sourceFrame is Window) && view is DetailView) {
				PopupWindow popup = popupWindowManager.CreatePopupWindow(view, null, null);
				RaiseViewShowing(new ViewShowingEventArgs(sourceFrame, popup, view));
				popupWindowManager.ShowPopup(popup);
				RaiseViewShown(new ViewShownEventArgs(popup));
				return;
			}
			Window target = sourceFrame as Window;
			// NewWindow and frames that are not windows both use the session's main window, not a
			// new browser window.
			if(target == null || parameters.TargetWindow == TargetWindow.NewWindow) {
				target = GetMainWindow();
			}
			RaiseViewShowing(new ViewShowingEventArgs(sourceFrame, target, view));
			target.SetView(view);
			WebWindow webWindow = target as WebWindow;
			if(webWindow != null) {
				webWindow.UseCurrentShortcut = true;
			}
			RaiseViewShown(new ViewShownEventArgs(target));
		}
		public override void ShowPopupWindow(PopupWindowShowAction action, CustomizePopupWindowParamsEventArgs args) {
			// Without a DialogController from the arguments, the popup gets a new plain one.
			PopupWindow popup = popupWindowManager.CreatePopupWindow(args.View, action, args.DialogController ?? new DialogController());
			popupWindowManager.ShowPopup(popup);
		}
		/// <summary>
		/// Ends the session's application: the windows close and the next request starts anew.
		/// </summary>
		public void LogOff() {
			// Exit runs while the session still holds the application. Removing the key makes
			// Instance null for the rest of this request, and Abandon ends the session, so the
			// next request starts a new application.
			Exit();
			HttpContext context = HttpContext.Current;
			if(context != null && context.Session != null) {
				context.Session.Remove(SessionKey);
				context.Session.Abandon();
			}
		}
	}
}
