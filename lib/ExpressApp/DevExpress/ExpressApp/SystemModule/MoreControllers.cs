/*
 * Controllers for list and detail views: linking and unlinking objects in nested lists, moving to
 * the previous or next record, one action per marked business class method, and preview rows in
 * list editors. Each sets its actions' Active or Enabled flags under named keys and re-evaluates
 * them in OnActivated. LogonController drives the logon window, where a thrown logon leaves the
 * window open.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using DevExpress.ExpressApp.Actions;
using DevExpress.ExpressApp.DC;
using DevExpress.Persistent.Base;
using DevExpress.ExpressApp.Model.NodeGenerators;

namespace DevExpress.ExpressApp.SystemModule {
	// Links objects chosen in a popup list to a nested list's collection, and unlinks the
	// selected ones; with AutoCommit the master's object space saves at once.
	public class LinkUnlinkController : ViewController {
		private readonly PopupWindowShowAction linkAction;
		private readonly SimpleAction unlinkAction;
		public LinkUnlinkController() {
			TargetViewType = ViewType.ListView;
			// Only nested list views; the property collection check in OnActivated narrows it
			// further.
			TargetViewNesting = Nesting.Nested;
			linkAction = new PopupWindowShowAction(this, "Link", PredefinedCategory.Link);
			linkAction.Caption = "Link";
			linkAction.CustomizePopupWindowParams += LinkAction_CustomizePopupWindowParams;
			linkAction.Execute += LinkAction_Execute;
			unlinkAction = new SimpleAction(this, "Unlink", PredefinedCategory.Unlink);
			unlinkAction.Caption = "Unlink";
			unlinkAction.SelectionDependencyType = SelectionDependencyType.RequireMultipleObjects;
			unlinkAction.Execute += delegate { Unlink(View.SelectedObjects); };
		}
		public bool AutoCommit { get; set; }
		private PropertyCollectionSource CollectionSource {
			get { return ((ListView)View).CollectionSource as PropertyCollectionSource; }
		}
		protected override void OnActivated() {
			base.OnActivated();
			bool isPropertyCollection = CollectionSource != null;
			// Lists whose collection is not a property collection get neither action.
			linkAction.Active["PropertyCollection"] = isPropertyCollection;
			unlinkAction.Active["PropertyCollection"] = isPropertyCollection;
		}
		private void LinkAction_CustomizePopupWindowParams(object sender, CustomizePopupWindowParamsEventArgs e) {
			// The popup list shares the nested list's object space, so chosen objects already
			// belong to it.
			e.View = Application.CreateListView(View.ObjectSpace, View.ObjectType, false);
		}
		private void LinkAction_Execute(object sender, PopupWindowShowActionExecuteEventArgs e) {
			Link(e.PopupWindowView.SelectedObjects);
		}
		private void Commit() {
			((ListView)View).Editor.Refresh();
			if(AutoCommit) {
				View.ObjectSpace.CommitChanges();
			}
			else {
				View.ObjectSpace.SetModified(CollectionSource.MasterObject);
			}
		}
		public void Link(IList objects) {
			foreach(object obj in objects) {
				// Each chosen object is taken as this object space's instance before it joins the
				// collection.
				CollectionSource.Add(View.ObjectSpace.GetObject(obj));
			}
			Commit();
		}
		public void Unlink(IList objects) {
			// A copy is looped over because the list passed in may be the view's selection, which
			// shrinks as rows are removed.
			foreach(object obj in new ArrayList(objects)) {
				CollectionSource.Remove(obj);
			}
			Commit();
		}
		public PopupWindowShowAction LinkAction {
			get { return linkAction; }
		}
		public SimpleAction UnlinkAction {
			get { return unlinkAction; }
		}
	}
	// Moves to the previous or next object: the focused row of a list, or the shown object of a
	// detail view among the objects of its class.
	public class RecordsNavigationController : ViewController {
		private readonly SimpleAction previousObjectAction;
		private readonly SimpleAction nextObjectAction;
		/// <summary>
		/// Cache for detail views only; cleared in OnActivated so each activation reloads it.
		/// </summary>
		private IList objects;
		public RecordsNavigationController() {
			previousObjectAction = new SimpleAction(this, "PreviousObject", PredefinedCategory.RecordsNavigation);
			previousObjectAction.Caption = "Previous";
			previousObjectAction.Execute += delegate { Move(-1); };
			nextObjectAction = new SimpleAction(this, "NextObject", PredefinedCategory.RecordsNavigation);
			nextObjectAction.Caption = "Next";
			nextObjectAction.Execute += delegate { Move(1); };
		}
		private IList Objects {
			get {
				ListView listView = View as ListView;
				if(listView != null) {
					// A list view uses its live collection, so this is never cached.
					return listView.CollectionSource.Collection;
				}
				if(objects == null) {
					// A class with no table (a diagnostic info object) has no others to move to.
					objects = XafTypesInfo.Instance.FindTypeInfo(View.ObjectType).IsPersistent ? View.ObjectSpace.CreateCollection(View.ObjectType) : new ArrayList();
				}
				return objects;
			}
		}
		private void UpdateEnabled() {
			// Index is -1 when there is no current object or it is not in the list, which disables
			// both actions.
			int index = View.CurrentObject != null ? Objects.IndexOf(View.CurrentObject) : -1;
			previousObjectAction.Enabled["Has previous"] = index > 0;
			// Example: with 3 objects, index 0 disables Previous and index 2 disables Next; index
			// 1 enables both.
			nextObjectAction.Enabled["Has next"] = index >= 0 && index < Objects.Count - 1;
		}
		private void View_CurrentObjectChanged(object sender, EventArgs e) {
			UpdateEnabled();
		}
		protected override void OnActivated() {
			base.OnActivated();
			objects = null;
			View.CurrentObjectChanged += View_CurrentObjectChanged;
			UpdateEnabled();
		}
		protected override void OnDeactivating() {
			View.CurrentObjectChanged -= View_CurrentObjectChanged;
			base.OnDeactivating();
		}
		private void Move(int offset) {
			// An index that falls outside the list leaves the current object unchanged; a current
			// object not in the list gives -1 + 1 = 0, but Next is disabled in that case.
			int index = Objects.IndexOf(View.CurrentObject) + offset;
			if(index >= 0 && index < Objects.Count) {
				View.CurrentObject = Objects[index];
			}
			UpdateEnabled();
		}
		public SimpleAction PreviousObjectAction {
			get { return previousObjectAction; }
		}
		public SimpleAction NextObjectAction {
			get { return nextObjectAction; }
		}
	}
	// An action per business class method marked [Action]; it runs the method on each selected
	// object.
	public class ObjectMethodActionsViewController : ViewController {
		private readonly Dictionary<SimpleAction, MethodInfo> methods = new Dictionary<SimpleAction, MethodInfo>();
		public ObjectMethodActionsViewController() {
			// Actions are built once, for methods of every persistent type, when the controller is
			// constructed.
			foreach(ITypeInfo typeInfo in XafTypesInfo.Instance.PersistentTypes) {
				foreach(MethodInfo method in typeInfo.Type.GetMethods(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly)) {
					ActionAttribute attribute = (ActionAttribute)Attribute.GetCustomAttribute(method, typeof(ActionAttribute));
					// Only public, parameterless instance methods declared on the type itself
					// become actions.
					if(attribute == null || method.GetParameters().Length > 0) {
						continue;
					}
					// The ID is the type name and method name; without a category the action goes
					// to RecordEdit.
					SimpleAction action = new SimpleAction(this, typeInfo.Name + "." + method.Name, attribute.Category ?? PredefinedCategory.RecordEdit.ToString());
					action.Caption = attribute.Caption ?? ModelGenerator.SplitCamelCase(method.Name);
					action.ToolTip = attribute.ToolTip;
					action.ImageName = attribute.ImageName;
					action.ConfirmationMessage = attribute.ConfirmationMessage;
					action.SelectionDependencyType = SelectionDependencyType.RequireMultipleObjects;
					action.Execute += Action_Execute;
					// Maps each action back to its method, so one shared handler serves all
					// actions.
					methods[action] = method;
				}
			}
		}
		/// <summary>
		/// Virtual; by default only list views commit, so a detail view's changes wait for its own
		/// save.
		/// </summary>
		protected virtual bool NeedCommitChanges() {
			return View is ListView;
		}
		protected override void OnActivated() {
			base.OnActivated();
			foreach(KeyValuePair<SimpleAction, MethodInfo> pair in methods) {
				// Active only when the view's class is the method's declaring type or derives from
				// it.
				pair.Key.Active["ObjectType"] = View.ObjectType != null && pair.Value.DeclaringType.IsAssignableFrom(View.ObjectType);
			}
		}
		private void Action_Execute(object sender, SimpleActionExecuteEventArgs e) {
			MethodInfo method = methods[(SimpleAction)e.Action];
			// A copy of the selection is looped over so changes to it during the calls do not
			// disturb the loop.
			foreach(object obj in new ArrayList(View.SelectedObjects)) {
				method.Invoke(obj, null);
				// Each object is marked modified so the next commit includes whatever the method
				// changed.
				View.ObjectSpace.SetModified(obj);
			}
			if(NeedCommitChanges()) {
				View.ObjectSpace.CommitChanges();
			}
			View.Refresh();
		}
	}
	// A list editor shows a column's text under each row, named by the list view's
	// PreviewColumnName.
	public abstract class ListEditorPreviewRowViewController : ViewController {
		protected ListEditorPreviewRowViewController() {
			TargetViewType = ViewType.ListView;
		}
		protected abstract void SetPreviewColumn(string previewColumnName);
		/// <summary>
		/// Runs after the view's controls exist, so a subclass can set the column on a built
		/// editor.
		/// </summary>
		protected override void OnViewControlsCreated() {
			base.OnViewControlsCreated();
			// A missing or empty attribute leaves the editor without a preview column.
			string previewColumnName = View.Info.GetAttributeValue("PreviewColumnName");
			if(!string.IsNullOrEmpty(previewColumnName)) {
				SetPreviewColumn(previewColumnName);
			}
		}
	}
}
namespace DevExpress.ExpressApp {
	using DevExpress.ExpressApp.Templates;
	// The logon window's accept and cancel actions; accepting logs on with the parameters shown and
	// closes the logon window (a refused logon keeps it), cancelling exits the application.
	public class LogonController : WindowController {
		private readonly SimpleAction acceptAction;
		private readonly SimpleAction cancelAction;
		public LogonController() {
			// Child windows only; OnActivated narrows this to the logon window.
			TargetWindowType = WindowType.Child;
			acceptAction = new SimpleAction(this, "Logon", PredefinedCategory.PopupActions);
			acceptAction.Caption = "Log On";
			acceptAction.Execute += delegate {
				// Logon uses the logon view's object space, so the user lookup runs there.
				Application.Logon(Window.View.ObjectSpace);
				Window.Close();
			};
			cancelAction = new SimpleAction(this, "Cancel", PredefinedCategory.PopupActions);
			cancelAction.Caption = "Cancel";
			// Cancelling the logon exits the whole application rather than closing the window.
			cancelAction.Execute += delegate { Application.Exit(); };
		}
		private void Window_ViewChanged(object sender, EventArgs e) {
			WindowViewChanged();
		}
		protected virtual void WindowViewChanged() {
			// Both actions are hidden while the window has no view to read logon parameters from.
			acceptAction.Active["View"] = Window.View != null;
			cancelAction.Active["View"] = Window.View != null;
		}
		protected override void OnActivated() {
			base.OnActivated();
			Active["LogonWindow"] = Window.Context == TemplateContext.LogonWindow;
			Window.ViewChanged += Window_ViewChanged;
			// Called once directly, since the view may already be set before the handler is
			// attached.
			WindowViewChanged();
		}
		protected override void OnDeactivating() {
			Window.ViewChanged -= Window_ViewChanged;
			base.OnDeactivating();
		}
		public SimpleAction AcceptAction {
			get { return acceptAction; }
		}
		public SimpleAction CancelAction {
			get { return cancelAction; }
		}
	}
}
