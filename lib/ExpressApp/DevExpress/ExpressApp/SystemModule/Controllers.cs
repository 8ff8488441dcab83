/*
 * Standard controllers that each own one or two actions and keep those actions' Active and Enabled
 * flags in step with the window, view or object space they watch. Each subscribes to view or
 * object space events in OnActivated and unsubscribes in OnDeactivating, so no handler outlives
 * its view. Opening or creating an object shows a detail view through Application.CreateDetailView
 * and Application.ShowView, in a fresh object space for root views, so its edits stay apart from
 * the list until they are saved. A nested list (one whose collection source is a
 * PropertyCollectionSource) instead works in the master's object space. The two event argument
 * classes carry what NewObjectViewController passes to its ObjectCreating and ObjectCreated
 * handlers.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DevExpress.ExpressApp.Actions;
using DevExpress.ExpressApp.DC;
using DevExpress.Persistent.Base;
using DevExpress.ExpressApp.Model.NodeGenerators;

namespace DevExpress.ExpressApp.SystemModule {
	// The main window's navigation: one item per model navigation item; the first (or the
	// StartupNavigationItem) is shown when the window opens.
	public partial class ShowNavigationItemController : WindowController {
		private readonly SingleChoiceAction showNavigationItemAction;
		public ShowNavigationItemController() {
			TargetWindowType = WindowType.Main;
			showNavigationItemAction = new SingleChoiceAction(this, "ShowNavigationItem", "ViewsNavigation");
			showNavigationItemAction.Caption = "Navigation";
			showNavigationItemAction.ItemType = SingleChoiceActionItemType.ItemIsMode;
			showNavigationItemAction.Execute += ShowNavigationItemAction_Execute;
		}
		public event EventHandler<EventArgs> ItemsInitialized;
		private void ShowNavigationItemAction_Execute(object sender, SingleChoiceActionExecuteEventArgs e) {
			// A group shows no view of its own.
			if(e.SelectedChoiceActionItem.Items.Count > 0) {
				return;
			}
			// ProcessShortcut turns the item's Data, read as a view ID, into a view;
			// TargetWindow.Current shows that view in the main window instead of opening another
			// window.
			View view = Application.ProcessShortcut(new ViewShortcut((string)e.SelectedChoiceActionItem.Data, null));
			Application.ShowView(new ShowViewParameters(view) { TargetWindow = TargetWindow.Current }, Frame);
		}
		/// <summary>
		/// Null when the model has no NavigationItems node; AddItems and GetStartupNavigationItem
		/// both accept that and then yield no items.
		/// </summary>
		private DictionaryNode NavigationItemsNode {
			get { return Application.Info.FindChildNode("NavigationItems"); }
		}
		protected override void OnActivated() {
			base.OnActivated();
			// Items are cleared first, so activating the controller again does not add every
			// navigation item a second time.
			showNavigationItemAction.Items.Clear();
			AddItems(showNavigationItemAction.Items, NavigationItemsNode);
			// Raised only after the whole tree is built, so handlers see every group and leaf.
			if(ItemsInitialized != null) {
				ItemsInitialized(this, EventArgs.Empty);
			}
		}
		// A group of the model (an item with items of its own) becomes a group item holding its items.
		private static void AddItems(ChoiceActionItemCollection target, DictionaryNode node) {
			// A null node, or one with no Items child, adds nothing; this is where the recursion
			// stops at leaves.
			DictionaryNode items = node != null ? node.FindChildNode("Items") : null;
			if(items != null) {
				foreach(DictionaryNode item in items.ChildNodes) {
					ChoiceActionItem choiceItem = new ChoiceActionItem(item, item.GetAttributeValue("ViewID"));
					// Children are filled in before the item joins the target, so a group is
					// complete when it is added.
					AddItems(choiceItem.Items, item);
					target.Add(choiceItem);
				}
			}
		}
		/// <summary>
		/// Depth-first search that returns only leaves: a group is searched but never returned.
		/// Example: for items [Group{A, B}, C], id null gives A; id "C" searches the group, finds
		/// nothing, then returns C.
		/// </summary>
		private static ChoiceActionItem FindItem(ChoiceActionItemCollection items, string id) {
			foreach(ChoiceActionItem item in items) {
				ChoiceActionItem result = item.Items.Count > 0 ? FindItem(item.Items, id) : (id == null || item.Id == id ? item : null);
				if(result != null) {
					return result;
				}
			}
			return null;
		}
		// The model's StartupNavigationItem (in any group), else the first item that shows a view.
		public ChoiceActionItem GetStartupNavigationItem() {
			// If the StartupNavigationItem attribute reads as null, this call already returns the
			// first leaf.
			ChoiceActionItem result = NavigationItemsNode != null ? FindItem(showNavigationItemAction.Items, NavigationItemsNode.GetAttributeValue("StartupNavigationItem")) : null;
			// Fallback when no leaf has the startup ID or there is no NavigationItems node; the
			// result is null only when there are no leaves.
			return result != null ? result : FindItem(showNavigationItemAction.Items, null);
		}
		public SingleChoiceAction ShowNavigationItemAction {
			get { return showNavigationItemAction; }
		}
	}
	// Opens the detail view of the object chosen in a list view, in its own object space (not in a lookup window).
	public class ListViewProcessCurrentObjectController : ViewController {
		private readonly SimpleAction processCurrentObjectAction;
		public ListViewProcessCurrentObjectController() {
			TargetViewType = ViewType.ListView;
			processCurrentObjectAction = new SimpleAction(this, "ListViewShowObject", PredefinedCategory.OpenObject);
			processCurrentObjectAction.Caption = "Open";
			processCurrentObjectAction.SelectionDependencyType = SelectionDependencyType.RequireSingleObject;
			processCurrentObjectAction.Execute += delegate { ShowObject(View.CurrentObject); };
		}
		protected override void OnActivated() {
			base.OnActivated();
			((ListView)View).ProcessSelectedItem += ListView_ProcessSelectedItem;
			View.CurrentObjectChanged += View_CurrentObjectChanged;
			// Called once here because CurrentObjectChanged fires only on later changes.
			UpdateEnabled();
		}
		protected override void OnDeactivating() {
			((ListView)View).ProcessSelectedItem -= ListView_ProcessSelectedItem;
			View.CurrentObjectChanged -= View_CurrentObjectChanged;
			base.OnDeactivating();
		}
		private void View_CurrentObjectChanged(object sender, EventArgs e) {
			UpdateEnabled();
		}
		private void UpdateEnabled() {
			// One reason among possibly several; any other key set to false keeps the action
			// disabled too.
			processCurrentObjectAction.Enabled["Has current object"] = View.CurrentObject != null;
		}
		private void ListView_ProcessSelectedItem(object sender, ListViewProcessSelectedItemEventArgs e) {
			// In a lookup window the clicked row stays the view's current object, which OK accepts.
			if(Frame.Context == TemplateContext.LookupWindow) {
				return;
			}
			// Handled is set only outside a lookup window; there the event is left unhandled.
			e.Handled = true;
			ShowObject(e.Object);
		}
		public void ShowObject(object obj) {
			ObjectSpace objectSpace = Application.CreateObjectSpace();
			// GetObject gives obj's counterpart in the new object space, so edits in the detail
			// view stay apart from the list's object space until saved.
			DetailView detailView = Application.CreateDetailView(objectSpace, objectSpace.GetObject(obj), true);
			Application.ShowView(new ShowViewParameters(detailView), Frame);
		}
		public SimpleAction ProcessCurrentObjectAction {
			get { return processCurrentObjectAction; }
		}
	}
	// Creates an object of the view's class (or of a descendant) and opens its detail view.
	public partial class NewObjectViewController : ViewController {
		private readonly SingleChoiceAction newObjectAction;
		public NewObjectViewController() {
			newObjectAction = new SingleChoiceAction(this, "New", PredefinedCategory.ObjectsCreation);
			newObjectAction.Caption = "New";
			newObjectAction.Execute += NewObjectAction_Execute;
		}
		protected override void OnActivated() {
			base.OnActivated();
			newObjectAction.Items.Clear();
			List<ITypeInfo> types = new List<ITypeInfo>();
			// The view's own class is listed before its descendants, so when it can be created it
			// is the first item.
			types.Add(View.ObjectTypeInfo);
			types.AddRange(View.ObjectTypeInfo.Descendants);
			foreach(ITypeInfo typeInfo in types) {
				// A type is offered only if it is concrete, persistent and known to the
				// application's class info; an abstract base with two concrete descendants offers
				// just the two descendants.
				if(!typeInfo.IsAbstract && typeInfo.IsPersistent && Application.FindClassInfo(typeInfo.Type) != null) {
					newObjectAction.Items.Add(new ChoiceActionItem(typeInfo.FullName, ModelGenerator.SplitCamelCase(typeInfo.Name), typeInfo.Type));
				}
			}
			// No creatable type, or a view that disallows new objects, hides the action rather
			// than disabling it.
			newObjectAction.Active["Can create"] = newObjectAction.Items.Count > 0 && View.AllowNew;
		}
		public event EventHandler<ObjectCreatingEventArgs> ObjectCreating;
		public event EventHandler<ObjectCreatedEventArgs> ObjectCreated;
		// The object is made in a new object space and shown in its detail view, unless an
		// ObjectCreating handler turns the view off.
		private void NewObjectAction_Execute(object sender, SingleChoiceActionExecuteEventArgs e) {
			// With no chosen item the view's own type is created.
			Type type = e.SelectedChoiceActionItem != null ? (Type)e.SelectedChoiceActionItem.Data : View.ObjectType;
			// ObjectCreating runs before the object exists and ObjectType is read-only, so
			// handlers can only cancel the detail view, not change the type.
			ObjectCreatingEventArgs creatingArgs = new ObjectCreatingEventArgs(type);
			if(ObjectCreating != null) {
				ObjectCreating(this, creatingArgs);
			}
			// A nested list's new object joins its collection in the master's object space.
			ListView listView = View as ListView;
			bool nested = listView != null && listView.CollectionSource is PropertyCollectionSource;
			ObjectSpace objectSpace = nested ? View.ObjectSpace : Application.CreateObjectSpace();
			object obj = objectSpace.CreateObject(type);
			if(nested) {
				listView.CollectionSource.Add(obj);
				// The editor is refreshed so the new row shows up in the nested list at once.
				listView.Editor.Refresh();
			}
			if(ObjectCreated != null) {
				// Handlers get the object space the object lives in, so anything they create
				// alongside it is saved with it.
				ObjectCreated(this, new ObjectCreatedEventArgs(obj, objectSpace));
			}
			if(creatingArgs.ShowDetailView) {
				// The last argument is true for a fresh object space and false when the object
				// shares the master's object space.
				Application.ShowView(new ShowViewParameters(Application.CreateDetailView(objectSpace, obj, !nested)), Frame);
			}
		}
		public SingleChoiceAction NewObjectAction {
			get { return newObjectAction; }
		}
	}
	// Deletes the selected objects and saves the deletion; a deleted detail view's window closes.
	public partial class DeleteObjectsViewController : ViewController {
		private readonly SimpleAction deleteAction;
		public DeleteObjectsViewController() {
			deleteAction = new SimpleAction(this, "Delete", PredefinedCategory.Edit);
			deleteAction.Caption = "Delete";
			deleteAction.ConfirmationMessage = "You are about to delete the selected record(s). Do you want to proceed?";
			deleteAction.SelectionDependencyType = SelectionDependencyType.RequireMultipleObjects;
			deleteAction.Execute += delegate { Delete(); };
		}
		protected override void OnActivated() {
			base.OnActivated();
			View.SelectionChanged += View_SelectionChanged;
			// Both events lead to the same update of the action.
			View.CurrentObjectChanged += View_SelectionChanged;
			UpdateEnabled();
		}
		protected override void OnDeactivating() {
			View.SelectionChanged -= View_SelectionChanged;
			View.CurrentObjectChanged -= View_SelectionChanged;
			base.OnDeactivating();
		}
		private void View_SelectionChanged(object sender, EventArgs e) {
			UpdateEnabled();
		}
		private void UpdateEnabled() {
			deleteAction.Enabled["Has selection"] = View.SelectedObjects.Count > 0;
			// Delete rights hide the action; an empty selection only disables it.
			deleteAction.Active["Allow delete"] = View.AllowDelete;
		}
		// A root view's deletion is saved at once; a nested view's only with AutoCommit.
		public bool AutoCommit { get; set; }
		public void Delete() {
			// The selection is copied before deleting, since the removal loop below still needs
			// the same objects.
			IList objects = new ArrayList(View.SelectedObjects);
			View.ObjectSpace.Delete(objects);
			if(AutoCommit || View.IsRoot) {
				View.ObjectSpace.CommitChanges();
			}
			ListView listView = View as ListView;
			// A nested list drops the objects from its collection by hand; a root list reloads; a
			// detail view in a child window closes, while the main window stays open.
			if(listView != null && listView.CollectionSource is PropertyCollectionSource) {
				foreach(object obj in objects) {
					listView.CollectionSource.Remove(obj);
				}
				listView.Editor.Refresh();
			}
			else if(listView != null) {
				listView.Refresh();
			}
			else if(Frame is Window && !((Window)Frame).IsMain) {
				((Window)Frame).Close();
			}
		}
		public SimpleAction DeleteAction {
			get { return deleteAction; }
		}
	}
	// Saves a detail view's object space; enabled while it holds changes.
	public class DetailViewController : ViewController {
		private readonly SimpleAction saveAction;
		private readonly SimpleAction saveAndCloseAction;
		public DetailViewController() {
			TargetViewType = ViewType.DetailView;
			saveAction = new SimpleAction(this, "Save", PredefinedCategory.Save);
			saveAction.Caption = "Save";
			// Commits the whole object space, not only the shown object.
			saveAction.Execute += delegate { View.ObjectSpace.CommitChanges(); };
			saveAndCloseAction = new SimpleAction(this, "SaveAndClose", PredefinedCategory.Save);
			saveAndCloseAction.Caption = "Save and Close";
			saveAndCloseAction.Execute += delegate {
				View.ObjectSpace.CommitChanges();
				// In a frame that is not a Window the changes are saved and the view stays.
				if(Frame is Window) {
					((Window)Frame).Close();
				}
			};
		}
		protected override void OnActivated() {
			base.OnActivated();
			View.ObjectSpace.ModifiedChanged += ObjectSpace_ModifiedChanged;
			UpdateEnabled();
		}
		protected override void OnDeactivating() {
			View.ObjectSpace.ModifiedChanged -= ObjectSpace_ModifiedChanged;
			base.OnDeactivating();
		}
		private void ObjectSpace_ModifiedChanged(object sender, EventArgs e) {
			UpdateEnabled();
		}
		/// <summary>
		/// Virtual; both actions are keyed "Modified", so they enable and disable together.
		/// </summary>
		protected virtual void UpdateEnabled() {
			saveAction.Enabled["Modified"] = View.ObjectSpace.IsModified;
			saveAndCloseAction.Enabled["Modified"] = View.ObjectSpace.IsModified;
		}
		public SimpleAction SaveAction {
			get { return saveAction; }
		}
		public SimpleAction SaveAndCloseAction {
			get { return saveAndCloseAction; }
		}
	}
	// A list view shows what other object spaces saved.
	public class RefreshListViewController : ViewController {
		public RefreshListViewController() {
			TargetViewType = ViewType.ListView;
		}
		protected override void OnActivated() {
			base.OnActivated();
			Application.ObjectSpaceCommitted += Application_ObjectSpaceCommitted;
		}
		protected override void OnDeactivating() {
			Application.ObjectSpaceCommitted -= Application_ObjectSpaceCommitted;
			base.OnDeactivating();
		}
		private void Application_ObjectSpaceCommitted(object sender, EventArgs e) {
			// The list's own commits are skipped, since its object space already holds them; a
			// commit from any other object space reloads the list.
			if(sender != View.ObjectSpace) {
				View.Refresh();
			}
		}
	}
	// Closes a child window.
	public class WindowCloseController : WindowController {
		private readonly SimpleAction closeAction;
		public WindowCloseController() {
			// Only child windows, so the main window never gets this Close action.
			TargetWindowType = WindowType.Child;
			closeAction = new SimpleAction(this, "Close", PredefinedCategory.Close);
			closeAction.Caption = "Close";
			closeAction.Execute += delegate { Window.Close(); };
		}
		public SimpleAction CloseAction {
			get { return closeAction; }
		}
	}
}
namespace DevExpress.ExpressApp.SystemModule {
	public class ObjectCreatingEventArgs : EventArgs {
		private readonly Type objectType;
		public ObjectCreatingEventArgs(Type objectType) {
			this.objectType = objectType;
			// Starts true; a handler sets it false to create the object without showing its detail
			// view.
			ShowDetailView = true;
		}
		public Type ObjectType {
			get { return objectType; }
		}
		public bool ShowDetailView { get; set; }
	}
	public class ObjectCreatedEventArgs : EventArgs {
		private readonly object createdObject;
		private readonly ObjectSpace objectSpace;
		public ObjectCreatedEventArgs(object createdObject, ObjectSpace objectSpace) {
			this.createdObject = createdObject;
			this.objectSpace = objectSpace;
		}
		public object CreatedObject {
			get { return createdObject; }
		}
		public ObjectSpace ObjectSpace {
			get { return objectSpace; }
		}
	}
}
