using System;
using System.Collections;
using System.Collections.Generic;
using DevExpress.ExpressApp.Actions;
using DevExpress.ExpressApp.DC;
using DevExpress.Persistent.Base;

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
		private void ShowNavigationItemAction_Execute(object sender, SingleChoiceActionExecuteEventArgs e) {
			View view = Application.ProcessShortcut(new ViewShortcut((string)e.SelectedChoiceActionItem.Data, null));
			Application.ShowView(new ShowViewParameters(view) { TargetWindow = TargetWindow.Current }, Frame);
		}
		protected override void OnActivated() {
			base.OnActivated();
			showNavigationItemAction.Items.Clear();
			DictionaryNode navigationItems = Application.Info.FindChildNode("NavigationItems");
			DictionaryNode items = navigationItems != null ? navigationItems.FindChildNode("Items") : null;
			if(items == null) {
				return;
			}
			foreach(DictionaryNode item in items.ChildNodes) {
				showNavigationItemAction.Items.Add(new ChoiceActionItem(item, item.GetAttributeValue("ViewID")));
			}
			OnItemsInitialized();
			if(showNavigationItemAction.Items.Count > 0 && Frame.View == null) {
				ChoiceActionItem startup = showNavigationItemAction.Items.FindItemByID(navigationItems.GetAttributeValue("StartupNavigationItem"));
				showNavigationItemAction.DoExecute(startup != null ? startup : showNavigationItemAction.Items[0]);
			}
		}
		public SingleChoiceAction ShowNavigationItemAction {
			get { return showNavigationItemAction; }
		}
	}
	// Opens the detail view of the object chosen in a list view, in its own object space.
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
			processCurrentObjectAction.Enabled["Has current object"] = View.CurrentObject != null;
		}
		private void ListView_ProcessSelectedItem(object sender, ListViewProcessSelectedItemEventArgs e) {
			e.Handled = true;
			ShowObject(e.Object);
		}
		public void ShowObject(object obj) {
			ObjectSpace objectSpace = Application.CreateObjectSpace();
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
			types.Add(View.ObjectTypeInfo);
			types.AddRange(View.ObjectTypeInfo.Descendants);
			foreach(ITypeInfo typeInfo in types) {
				if(!typeInfo.IsAbstract && typeInfo.IsPersistent && Application.FindClassInfo(typeInfo.Type) != null) {
					newObjectAction.Items.Add(new ChoiceActionItem(typeInfo.FullName, ModelGenerator.SplitCamelCase(typeInfo.Name), typeInfo.Type));
				}
			}
			newObjectAction.Active["Can create"] = newObjectAction.Items.Count > 0 && View.AllowNew;
		}
		private void NewObjectAction_Execute(object sender, SingleChoiceActionExecuteEventArgs e) {
			Type type = e.SelectedChoiceActionItem != null ? (Type)e.SelectedChoiceActionItem.Data : View.ObjectType;
			ObjectCreatingEventArgs creating = new ObjectCreatingEventArgs(type);
			OnObjectCreating(creating);
			ObjectSpace objectSpace = Application.CreateObjectSpace();
			object obj = objectSpace.CreateObject(type);
			OnObjectCreated(new ObjectCreatedEventArgs(obj, objectSpace));
			if(creating.ShowDetailView) {
				Application.ShowView(new ShowViewParameters(Application.CreateDetailView(objectSpace, obj, true)), Frame);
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
			deleteAction.Active["Allow delete"] = View.AllowDelete;
		}
		public void Delete() {
			IList objects = new ArrayList(View.SelectedObjects);
			View.ObjectSpace.Delete(objects);
			if(AutoCommit) {
				View.ObjectSpace.CommitChanges();
			}
			ListView listView = View as ListView;
			if(listView != null) {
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
			saveAction.Execute += delegate { View.ObjectSpace.CommitChanges(); };
			saveAndCloseAction = new SimpleAction(this, "SaveAndClose", PredefinedCategory.Save);
			saveAndCloseAction.Caption = "Save and Close";
			saveAndCloseAction.Execute += delegate {
				View.ObjectSpace.CommitChanges();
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
		private void UpdateEnabled() {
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
			if(sender != View.ObjectSpace) {
				View.Refresh();
			}
		}
	}
	// Closes a child window.
	public class WindowCloseController : WindowController {
		private readonly SimpleAction closeAction;
		public WindowCloseController() {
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
