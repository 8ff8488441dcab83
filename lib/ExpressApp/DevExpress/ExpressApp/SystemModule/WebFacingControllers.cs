using System;
using System.Collections;
using DevExpress.ExpressApp.Actions;
using DevExpress.ExpressApp.DC;
using DevExpress.Persistent.Base;

namespace DevExpress.ExpressApp.SystemModule {
	public partial class ShowNavigationItemController {
		public event EventHandler<EventArgs> ItemsInitialized;
		void OnItemsInitialized() {
			if(ItemsInitialized != null) {
				ItemsInitialized(this, EventArgs.Empty);
			}
		}
		/// <summary>
		/// The item named by the model's StartupNavigationItem, else the first item; null when
		/// there are none.
		/// </summary>
		public ChoiceActionItem GetStartupNavigationItem() {
			DictionaryNode navigationItems = Application.Info.FindChildNode("NavigationItems");
			ChoiceActionItem result = navigationItems != null ? showNavigationItemAction.Items.FindItemByID(navigationItems.GetAttributeValue("StartupNavigationItem")) : null;
			if(result == null && showNavigationItemAction.Items.Count > 0) {
				result = showNavigationItemAction.Items[0];
			}
			return result;
		}
	}
	public class ObjectCreatingEventArgs : EventArgs {
		public ObjectCreatingEventArgs(Type objectType) {
			ObjectType = objectType;
			ShowDetailView = true;
		}
		public Type ObjectType { get; private set; }
		public bool ShowDetailView { get; set; }
	}
	public class ObjectCreatedEventArgs : EventArgs {
		public ObjectCreatedEventArgs(object createdObject, ObjectSpace objectSpace) {
			CreatedObject = createdObject;
			ObjectSpace = objectSpace;
		}
		public object CreatedObject { get; private set; }
		public ObjectSpace ObjectSpace { get; private set; }
	}
	public partial class NewObjectViewController {
		public event EventHandler<ObjectCreatingEventArgs> ObjectCreating;
		public event EventHandler<ObjectCreatedEventArgs> ObjectCreated;
		protected virtual void OnObjectCreating(ObjectCreatingEventArgs e) {
			if(ObjectCreating != null) {
				ObjectCreating(this, e);
			}
		}
		protected virtual void OnObjectCreated(ObjectCreatedEventArgs e) {
			if(ObjectCreated != null) {
				ObjectCreated(this, e);
			}
		}
	}
	public partial class DeleteObjectsViewController {
		bool autoCommit = true;
		/// <summary>
		/// Whether a deletion is saved at once.
		/// </summary>
		public bool AutoCommit {
			get { return autoCommit; }
			set { autoCommit = value; }
		}
	}
	/// <summary>
	/// A popup window's Accept and Cancel: Accept runs the popup action that opened the window
	/// (with the window) and closes it; Cancel closes it.
	/// </summary>
	public class DialogController : WindowController {
		readonly SimpleAction acceptAction;
		readonly SimpleAction cancelAction;
		public DialogController() {
			acceptAction = new SimpleAction(this, "DialogOK", PredefinedCategory.PopupActions);
			acceptAction.Caption = "OK";
			acceptAction.ActionMeaning = ActionMeaning.Accept;
			acceptAction.Execute += delegate { Accept(); };
			cancelAction = new SimpleAction(this, "DialogCancel", PredefinedCategory.PopupActions);
			cancelAction.Caption = "Cancel";
			cancelAction.ActionMeaning = ActionMeaning.Cancel;
			cancelAction.Execute += delegate { Cancel(); };
		}
		/// <summary>
		/// Active only in a popup window (lookup or popup context).
		/// </summary>
		protected override void OnFrameAssigned() {
			base.OnFrameAssigned();
			TemplateContext context = ((Controller)this).Frame.Context;
			Active.SetItemValue("Popup window", context == TemplateContext.PopupWindow || context == TemplateContext.LookupWindow);
		}
		public event EventHandler Accepting;
		public event EventHandler Cancelling;
		public PopupWindowShowAction PopupAction { get; set; }
		public SimpleAction AcceptAction {
			get { return acceptAction; }
		}
		public SimpleAction CancelAction {
			get { return cancelAction; }
		}
		protected virtual void Accept() {
			if(Accepting != null) {
				Accepting(this, EventArgs.Empty);
			}
			if(PopupAction != null) {
				PopupAction.DoExecute(Window);
			}
			Window.Close();
		}
		protected virtual void Cancel() {
			if(Cancelling != null) {
				Cancelling(this, EventArgs.Empty);
			}
			if(PopupAction != null) {
				PopupAction.DoCancel();
			}
			Window.Close();
		}
	}
	/// <summary>
	/// Next and Previous in a detail view: move to the neighbouring object of the view's class, in
	/// the order of their keys.
	/// </summary>
	public class RecordsNavigationController : ViewController {
		readonly SimpleAction previousObjectAction;
		readonly SimpleAction nextObjectAction;
		public RecordsNavigationController() {
			previousObjectAction = new SimpleAction(this, "PreviousObject", PredefinedCategory.RecordsNavigation);
			previousObjectAction.Caption = "Previous";
			previousObjectAction.Execute += delegate { Move(-1); };
			nextObjectAction = new SimpleAction(this, "NextObject", PredefinedCategory.RecordsNavigation);
			nextObjectAction.Caption = "Next";
			nextObjectAction.Execute += delegate { Move(1); };
		}
		IList GetObjects() {
			return View.ObjectSpace.CreateCollection(View.ObjectType);
		}
		int IndexOfCurrent(IList objects) {
			return View.CurrentObject == null ? -1 : objects.IndexOf(View.CurrentObject);
		}
		void UpdateEnabled() {
			IList objects = GetObjects();
			int index = IndexOfCurrent(objects);
			previousObjectAction.Enabled["HasPrevious"] = index > 0;
			nextObjectAction.Enabled["HasNext"] = index >= 0 && index < objects.Count - 1;
		}
		void Move(int offset) {
			IList objects = GetObjects();
			int index = IndexOfCurrent(objects) + offset;
			if(index >= 0 && index < objects.Count) {
				View.CurrentObject = objects[index];
			}
			UpdateEnabled();
		}
		void View_CurrentObjectChanged(object sender, EventArgs e) {
			UpdateEnabled();
		}
		protected override void OnActivated() {
			base.OnActivated();
			View.CurrentObjectChanged += View_CurrentObjectChanged;
			View.ObjectSpace.Committed += View_CurrentObjectChanged;
			UpdateEnabled();
		}
		protected override void OnDeactivating() {
			View.CurrentObjectChanged -= View_CurrentObjectChanged;
			View.ObjectSpace.Committed -= View_CurrentObjectChanged;
			base.OnDeactivating();
		}
		public SimpleAction PreviousObjectAction {
			get { return previousObjectAction; }
		}
		public SimpleAction NextObjectAction {
			get { return nextObjectAction; }
		}
	}
	/// <summary>
	/// Link and Unlink in a nested list view of a collection property: Link adds existing objects
	/// chosen in a popup list, Unlink removes the selected ones from the collection.
	/// </summary>
	public class LinkUnlinkController : ViewController {
		readonly PopupWindowShowAction linkAction;
		readonly SimpleAction unlinkAction;
		public LinkUnlinkController() {
			TargetViewType = ViewType.ListView;
			TargetViewNesting = Nesting.Nested;
			AutoCommit = false;
			linkAction = new PopupWindowShowAction(this, "Link", PredefinedCategory.Link);
			linkAction.Caption = "Link";
			linkAction.CustomizePopupWindowParams += delegate(object sender, CustomizePopupWindowParamsEventArgs e) {
				e.View = Application.CreateListView(Application.CreateObjectSpace(), View.ObjectType, true);
			};
			linkAction.Execute += delegate(object sender, PopupWindowShowActionExecuteEventArgs e) {
				foreach(object obj in e.PopupWindow.View.SelectedObjects) {
					Link(obj);
				}
			};
			unlinkAction = new SimpleAction(this, "Unlink", PredefinedCategory.Link);
			unlinkAction.Caption = "Unlink";
			unlinkAction.SelectionDependencyType = SelectionDependencyType.RequireMultipleObjects;
			unlinkAction.Execute += delegate {
				foreach(object obj in new ArrayList(View.SelectedObjects)) {
					Unlink(obj);
				}
			};
		}
		public bool AutoCommit { get; set; }
		CollectionSourceBase CollectionSource {
			get { return ((ListView)View).CollectionSource; }
		}
		void Commit() {
			if(AutoCommit) {
				View.ObjectSpace.CommitChanges();
			}
		}
		public void Link(object obj) {
			CollectionSource.Add(View.ObjectSpace.GetObject(obj));
			Commit();
			View.Refresh();
		}
		public void Unlink(object obj) {
			CollectionSource.Remove(obj);
			Commit();
			View.Refresh();
		}
		protected override void OnActivated() {
			base.OnActivated();
			bool isProperty = CollectionSource is PropertyCollectionSource;
			linkAction.Active["Property collection"] = isProperty;
			unlinkAction.Active["Property collection"] = isProperty;
		}
		public PopupWindowShowAction LinkAction {
			get { return linkAction; }
		}
		public SimpleAction UnlinkAction {
			get { return unlinkAction; }
		}
	}
	/// <summary>
	/// Shows the list view model's PreviewColumnName member as the rows' preview text.
	/// </summary>
	public abstract class ListEditorPreviewRowViewController : ViewController {
		protected ListEditorPreviewRowViewController() {
			TargetViewType = ViewType.ListView;
		}
		public new ListView View {
			get { return (ListView)base.View; }
		}
		protected abstract void SetPreviewColumn(string previewColumnName);
		protected override void OnActivated() {
			base.OnActivated();
			string previewColumnName = View.Info.GetAttributeValue("PreviewColumnName");
			if(!string.IsNullOrEmpty(previewColumnName)) {
				SetPreviewColumn(previewColumnName);
			}
		}
	}
	/// <summary>
	/// The object's methods marked with ActionAttribute run as actions; the changes they make are
	/// saved when NeedCommitChanges says so.
	/// </summary>
	public class ObjectMethodActionsViewController : ViewController {
		protected virtual bool NeedCommitChanges() {
			return View is ListView;
		}
		protected void CommitIfNeeded() {
			if(NeedCommitChanges()) {
				View.ObjectSpace.CommitChanges();
			}
		}
	}
}
