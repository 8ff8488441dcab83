/*
 * A view shows either a list of objects through a list editor or one object through detail items
 * laid out by a layout manager. The base View holds the model node, the object space and the root
 * flag, and creates its control once through CreateControlsCore. Subclasses raise the base's
 * current-object, selection and caption events. ListView forwards its editor's events and keeps
 * the editor's data source in step with its collection source. DetailView pushes its current
 * object into every item. Dispose releases the control and the subclass parts, and releases the
 * object space only for a root view.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DevExpress.ExpressApp.DC;
using DevExpress.ExpressApp.Editors;
using DevExpress.ExpressApp.Layout;

namespace DevExpress.ExpressApp {
	// What a frame shows: a list of objects or one object, described by its model node.
	public abstract partial class View : IDisposable {
		private readonly DictionaryNode info;
		private readonly ObjectSpace objectSpace;
		/// <summary>
		/// Decides ownership of the object space: only a root view disposes it in Dispose.
		/// </summary>
		private readonly bool isRoot;
		private object control;
		private bool isDisposed;
		private XafApplication application;
		private readonly BoolList allowEdit = new BoolList(true);
		private readonly BoolList allowNew = new BoolList(true);
		private readonly BoolList allowDelete = new BoolList(true);
		protected View(DictionaryNode info, ObjectSpace objectSpace, bool isRoot) {
			this.info = info;
			this.objectSpace = objectSpace;
			this.isRoot = isRoot;
		}
		public event EventHandler ControlsCreating;
		public event EventHandler ControlsCreated;
		public event EventHandler CurrentObjectChanged;
		public event EventHandler SelectionChanged;
		public event System.ComponentModel.CancelEventHandler Disposing;
		public event EventHandler CaptionChanged;
		protected abstract object CreateControlsCore();
		/// <summary>
		/// While a control exists, this does nothing. ControlsCreating is raised before
		/// CreateControlsCore and ControlsCreated after it; if the core returns null, the next call
		/// creates the control again.
		/// </summary>
		public void CreateControls() {
			if(control != null) {
				return;
			}
			if(ControlsCreating != null) {
				ControlsCreating(this, EventArgs.Empty);
			}
			control = CreateControlsCore();
			if(ControlsCreated != null) {
				ControlsCreated(this, EventArgs.Empty);
			}
		}
		protected void OnCurrentObjectChanged() {
			if(CurrentObjectChanged != null) {
				CurrentObjectChanged(this, EventArgs.Empty);
			}
		}
		protected void OnSelectionChanged() {
			if(SelectionChanged != null) {
				SelectionChanged(this, EventArgs.Empty);
			}
		}
		protected void OnCaptionChanged() {
			if(CaptionChanged != null) {
				CaptionChanged(this, EventArgs.Empty);
			}
		}
		public abstract object CurrentObject { get; set; }
		public abstract IList SelectedObjects { get; }
		public abstract ITypeInfo ObjectTypeInfo { get; }
		public virtual void Refresh() { }
		public Type ObjectType {
			get { return ObjectTypeInfo != null ? ObjectTypeInfo.Type : null; }
		}
		public DictionaryNode Info {
			get { return info; }
		}
		public string Id {
			get { return info.GetAttributeValue("ID"); }
		}
		public virtual string Caption {
			// Falls back to the Id when the model node has no Caption attribute.
			get { return info.GetAttributeValue("Caption", Id); }
		}
		public ObjectSpace ObjectSpace {
			get { return objectSpace; }
		}
		public bool IsRoot {
			get { return isRoot; }
		}
		public object Control {
			get { return control; }
		}
		public bool IsControlCreated {
			get { return control != null; }
		}
		public XafApplication Application {
			get { return application; }
			internal set { application = value; }
		}
		public BoolList AllowEdit {
			get { return allowEdit; }
		}
		public BoolList AllowNew {
			get { return allowNew; }
		}
		public BoolList AllowDelete {
			get { return allowDelete; }
		}
		public bool IsDisposed {
			get { return isDisposed; }
		}
		protected virtual void DisposeCore() {
			if(control is IDisposable) {
				((IDisposable)control).Dispose();
			}
		}
		/// <summary>
		/// isDisposed is set before DisposeCore, so a nested Dispose call from a handler or a
		/// disposed part returns at once.
		/// </summary>
		public void Dispose() {
			if(isDisposed) {
				return;
			}
			if(Disposing != null) {
				Disposing(this, new System.ComponentModel.CancelEventArgs());
			}
			isDisposed = true;
			DisposeCore();
			// Clearing the control makes IsControlCreated false after disposal.
			control = null;
			if(isRoot && objectSpace != null) {
				objectSpace.Dispose();
			}
		}
		public override string ToString() {
			return Id;
		}
	}
	public partial class ListView : View {
		private readonly CollectionSourceBase collectionSource;
		private ListEditor editor;
		/// <summary>
		/// The object space is read from the collection source before the body runs, so a null
		/// collection source throws here.
		/// </summary>
		public ListView(CollectionSourceBase collectionSource, ListEditor editor, bool isRoot, DictionaryNode info)
			: base(info, collectionSource.ObjectSpace, isRoot) {
			this.collectionSource = collectionSource;
			SetEditor(editor);
			// The handler reads this.editor when the event fires, so an editor set later still
			// gets the new collection.
			collectionSource.CollectionChanged += delegate {
				if(this.editor != null) {
					this.editor.DataSource = collectionSource.Collection;
				}
			};
		}
		public event EventHandler EditorChanged;
		public event EventHandler<ListViewProcessSelectedItemEventArgs> ProcessSelectedItem;
		/// <summary>
		/// The old editor is unhooked before the new one is hooked, so only the current editor's
		/// events reach the view. EditorChanged is raised even for a null editor; during
		/// construction it has no subscribers yet.
		/// </summary>
		private void SetEditor(ListEditor newEditor) {
			if(editor != null) {
				editor.SelectionChanged -= Editor_SelectionChanged;
				editor.FocusedObjectChanged -= Editor_FocusedObjectChanged;
				editor.ProcessSelectedItem -= Editor_ProcessSelectedItem;
			}
			editor = newEditor;
			if(editor != null) {
				editor.SelectionChanged += Editor_SelectionChanged;
				editor.FocusedObjectChanged += Editor_FocusedObjectChanged;
				editor.ProcessSelectedItem += Editor_ProcessSelectedItem;
			}
			if(EditorChanged != null) {
				EditorChanged(this, EventArgs.Empty);
			}
		}
		private void Editor_SelectionChanged(object sender, EventArgs e) {
			OnSelectionChanged();
		}
		private void Editor_FocusedObjectChanged(object sender, EventArgs e) {
			OnCurrentObjectChanged();
		}
		/// <summary>
		/// Forwarded only when the editor has a focused object; a handler can set Handled on the
		/// args.
		/// </summary>
		private void Editor_ProcessSelectedItem(object sender, EventArgs e) {
			object obj = editor.FocusedObject;
			if(obj != null && ProcessSelectedItem != null) {
				ProcessSelectedItem(this, new ListViewProcessSelectedItemEventArgs(obj));
			}
		}
		/// <summary>
		/// Needs a non-null editor; the data source is set before the editor builds its controls.
		/// </summary>
		protected override object CreateControlsCore() {
			editor.DataSource = collectionSource.Collection;
			return editor.CreateControls();
		}
		public override void Refresh() {
			collectionSource.Reload();
		}
		public ListEditor Editor {
			get { return editor; }
			set { SetEditor(value); }
		}
		public CollectionSourceBase CollectionSource {
			get { return collectionSource; }
		}
		public NodeWrappers.ListViewInfoNodeWrapper Model {
			get { return new NodeWrappers.ListViewInfoNodeWrapper(Info); }
		}
		public override ITypeInfo ObjectTypeInfo {
			get { return collectionSource.ObjectTypeInfo; }
		}
		public override object CurrentObject {
			get { return editor != null ? editor.FocusedObject : null; }
			set {
				if(editor != null) {
					editor.FocusedObject = value;
				}
			}
		}
		public override IList SelectedObjects {
			// Without an editor, this is an empty array rather than null.
			get { return editor != null ? editor.GetSelectedObjects() : new object[0]; }
		}
		protected override void DisposeCore() {
			if(editor != null) {
				editor.Dispose();
			}
			collectionSource.Dispose();
		}
	}
	public class ListViewProcessSelectedItemEventArgs : EventArgs {
		private readonly object obj;
		public ListViewProcessSelectedItemEventArgs(object obj) {
			this.obj = obj;
		}
		public object Object {
			get { return obj; }
		}
		public bool Handled { get; set; }
	}
	public partial class DetailView : View {
		private readonly ITypeInfo objectTypeInfo;
		private readonly List<DetailViewItem> items = new List<DetailViewItem>();
		private readonly LayoutManager layoutManager;
		private object currentObject;
		private ViewEditMode viewEditMode = ViewEditMode.Edit;
		/// <summary>
		/// Items get their View before CurrentObject is set, so they receive the object. With a
		/// null obj the field is already null, so the setter raises nothing.
		/// </summary>
		public DetailView(DictionaryNode info, ObjectSpace objectSpace, object obj, ITypeInfo objectTypeInfo, IEnumerable<DetailViewItem> items, LayoutManager layoutManager, bool isRoot)
			: base(info, objectSpace, isRoot) {
			this.objectTypeInfo = objectTypeInfo;
			this.layoutManager = layoutManager;
			this.items.AddRange(items);
			foreach(DetailViewItem item in this.items) {
				item.View = this;
			}
			CurrentObject = obj;
			if(objectSpace != null) {
				// The caption includes the default member's value, so a change to the shown
				// object, matched by reference, raises CaptionChanged.
				objectSpace.ObjectChanged += delegate(object sender, ObjectChangedEventArgs e) {
					if(e.Object == currentObject) {
						OnCaptionChanged();
					}
				};
			}
		}
		/// <summary>
		/// Every item builds its control first, then the layout manager arranges them by the
		/// "Layout" child node, and its container becomes the view's control.
		/// </summary>
		protected override object CreateControlsCore() {
			foreach(DetailViewItem item in items) {
				item.CreateControl();
			}
			layoutManager.LayoutControls(Info.FindChildNode("Layout"), new DetailViewItemsCollection(items));
			return layoutManager.Container;
		}
		public IList<T> GetItems<T>() {
			List<T> result = new List<T>();
			foreach(DetailViewItem item in items) {
				if(item is T) {
					// The cast goes through object because T is unconstrained.
					result.Add((T)(object)item);
				}
			}
			return result;
		}
		public IList<DetailViewItem> Items {
			// A read-only wrapper over the live list, so later changes show through it.
			get { return items.AsReadOnly(); }
		}
		public DetailViewItem FindItem(string id) {
			return items.Find(delegate(DetailViewItem item) { return item.Id == id; });
		}
		public override ITypeInfo ObjectTypeInfo {
			get { return objectTypeInfo; }
		}
		public override object CurrentObject {
			get { return currentObject; }
			set {
				// Compared by reference, so setting the same object again updates no items and
				// raises no events.
				if(currentObject != value) {
					currentObject = value;
					foreach(DetailViewItem item in items) {
						item.CurrentObject = value;
					}
					OnCurrentObjectChanged();
					OnCaptionChanged();
				}
			}
		}
		public override IList SelectedObjects {
			get { return currentObject != null ? new object[] { currentObject } : new object[0]; }
		}
		public override string Caption {
			get {
				IMemberInfo defaultMember = objectTypeInfo != null ? objectTypeInfo.DefaultMember : null;
				object value = defaultMember != null ? defaultMember.GetValue(currentObject) : null;
				string caption = base.Caption;
				// Base caption "Contact" with default member value "Alpha" gives "Contact -
				// Alpha"; a null or empty value leaves "Contact".
				return value != null && !string.IsNullOrEmpty(value.ToString()) ? caption + " - " + value : caption;
			}
		}
		public ViewEditMode ViewEditMode {
			get { return viewEditMode; }
			set {
				// The mode is stored even when no item supports it, and every item that supports
				// it gets the same value.
				viewEditMode = value;
				foreach(ISupportViewEditMode item in GetItems<ISupportViewEditMode>()) {
					item.ViewEditMode = value;
				}
			}
		}
		public override void Refresh() {
			// Only property editors reread their values; other items are left as they are.
			foreach(PropertyEditor editor in GetItems<PropertyEditor>()) {
				editor.ReadValue();
			}
		}
		/// <summary>
		/// Items are disposed before the base disposes the container control, and the layout
		/// manager is disposed last.
		/// </summary>
		protected override void DisposeCore() {
			foreach(DetailViewItem item in items) {
				item.Dispose();
			}
			base.DisposeCore();
			layoutManager.Dispose();
		}
	}
}
