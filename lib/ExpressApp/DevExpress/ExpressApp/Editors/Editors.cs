/*
 * Base classes for the editors of views. ListEditor shows a list's objects and DetailViewItem
 * shows one item of a detail view; each builds its control through an abstract Core method that a
 * subclass supplies. A data source or current object set before the control exists reaches it once
 * the control is created. PropertyEditor copies a member's value into its control and writes the
 * control's value back, with isReadingValue keeping its own reads from writing. LayoutManager
 * places item controls, and DetailViewItemsCollection finds items by ID.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DevExpress.ExpressApp.DC;

namespace DevExpress.ExpressApp.Editors {
	public enum ViewEditMode { View, Edit }
	public interface ISupportViewEditMode {
		ViewEditMode ViewEditMode { get; set; }
	}
	// Shows a list view's objects in a control; columns come from the view's model node.
	public abstract partial class ListEditor : IDisposable {
		private readonly DictionaryNode info;
		/// <summary>
		/// Kept so CreateControls can hand it to a control made after it was set.
		/// </summary>
		private IList dataSource;
		protected ListEditor(DictionaryNode info) {
			this.info = info;
		}
		public event EventHandler SelectionChanged;
		public event EventHandler FocusedObjectChanged;
		public event EventHandler ProcessSelectedItem;
		protected void OnSelectionChanged() {
			if(SelectionChanged != null) {
				SelectionChanged(this, EventArgs.Empty);
			}
		}
		protected void OnFocusedObjectChanged() {
			if(FocusedObjectChanged != null) {
				FocusedObjectChanged(this, EventArgs.Empty);
			}
		}
		protected void OnProcessSelectedItem() {
			if(ProcessSelectedItem != null) {
				ProcessSelectedItem(this, EventArgs.Empty);
			}
		}
		protected abstract object CreateControlsCore();
		protected virtual void AssignDataSourceToControl(IList dataSource) { }
		/// <summary>
		/// Control is set before AssignDataSourceToControl so the subclass can reach it there;
		/// unlike DetailViewItem.CreateControl there is no guard, so each call builds a new
		/// control.
		/// </summary>
		public object CreateControls() {
			Control = CreateControlsCore();
			AssignDataSourceToControl(dataSource);
			OnControlsCreated();
			return Control;
		}
		public object Control { get; private set; }
		public DictionaryNode Info {
			get { return info; }
		}
		// The visible columns of the model, in Index order.
		public IList<DictionaryNode> GetColumnsInfo() {
			List<DictionaryNode> result = new List<DictionaryNode>();
			DictionaryNode columns = info.FindChildNode("Columns");
			if(columns != null) {
				foreach(DictionaryNode column in columns.ChildNodes) {
					if(column.GetAttributeIntValue("Index", 0) >= 0) {
						result.Add(column);
					}
				}
			}
			// List.Sort is not stable, so columns with equal Index keep no set order.
			result.Sort(delegate(DictionaryNode a, DictionaryNode b) { return a.GetAttributeIntValue("Index", 0).CompareTo(b.GetAttributeIntValue("Index", 0)); });
			return result;
		}
		public IList DataSource {
			get { return dataSource; }
			// Always stored; pushed to the control only once it exists, otherwise CreateControls
			// does it.
			set {
				dataSource = value;
				if(Control != null) {
					AssignDataSourceToControl(value);
				}
			}
		}
		public abstract object FocusedObject { get; set; }
		public abstract IList GetSelectedObjects();
		public virtual void Refresh() { }
		public virtual void Dispose() {
			if(Control is IDisposable) {
				((IDisposable)Control).Dispose();
			}
		}
	}
	public abstract partial class DetailViewItem : IDisposable {
		private readonly DictionaryNode info;
		private object control;
		private object currentObject;
		protected DetailViewItem(DictionaryNode info) {
			this.info = info;
		}
		public event EventHandler ControlCreated;
		protected abstract object CreateControlCore();
		/// <summary>
		/// Builds the control only while none exists; OnControlCreated runs before the
		/// ControlCreated event, so a PropertyEditor has read its value by the time handlers see
		/// the control.
		/// </summary>
		public void CreateControl() {
			if(control == null) {
				control = CreateControlCore();
				OnControlCreated();
				if(ControlCreated != null) {
					ControlCreated(this, EventArgs.Empty);
				}
			}
		}
		protected virtual void OnControlCreated() { }
		protected virtual void OnCurrentObjectChanged() { }
		public DictionaryNode Info {
			get { return info; }
		}
		public string Id {
			get { return info.GetAttributeValue("ID"); }
		}
		public virtual string Caption {
			// Id is passed as the fallback for a node without a Caption.
			get { return info.GetAttributeValue("Caption", Id); }
		}
		public virtual bool IsCaptionVisible {
			get { return info.GetAttributeBoolValue("ShowCaption", true); }
		}
		public object Control {
			get { return control; }
		}
		public View View { get; internal set; }
		public object CurrentObject {
			get { return currentObject; }
			// Every set runs the hook, even with the same object; PropertyEditor then reads its
			// value again.
			set {
				currentObject = value;
				OnCurrentObjectChanged();
			}
		}
		public virtual void Dispose() {
			if(control is IDisposable) {
				((IDisposable)control).Dispose();
			}
			// Cleared so a later CreateControl builds a fresh control.
			control = null;
		}
	}
	// Shows and edits one property of the current object: ReadValue puts the value into the
	// control, a change of the control's value writes it back and marks the object modified.
	public abstract partial class PropertyEditor : DetailViewItem, ISupportViewEditMode {
		private readonly Type objectType;
		private readonly IMemberInfo memberInfo;
		private bool isReadingValue;
		private ViewEditMode viewEditMode = ViewEditMode.Edit;
		protected PropertyEditor(Type objectType, DictionaryNode info) : base(info) {
			this.objectType = objectType;
			// Resolved once from the PropertyName attribute, so the model node must name a member
			// of objectType known to XafTypesInfo.
			memberInfo = XafTypesInfo.Instance.FindTypeInfo(objectType).FindMember(PropertyName);
		}
		public event EventHandler ValueStored;
		public string PropertyName {
			get { return Info.GetAttributeValue("PropertyName"); }
		}
		public Type ObjectType {
			get { return objectType; }
		}
		public IMemberInfo MemberInfo {
			get { return memberInfo; }
		}
		public Type PropertyType {
			get { return memberInfo.MemberType; }
		}
		public bool AllowEdit {
			get { return viewEditMode == ViewEditMode.Edit && !memberInfo.IsReadOnly; }
		}
		public ViewEditMode ViewEditMode {
			get { return viewEditMode; }
			set {
				viewEditMode = value;
				// Applied even without a control; OnControlCreated calls UpdateControlReadOnly
				// again, so a mode set before creation still reaches the control.
				UpdateControlReadOnly();
			}
		}
		protected abstract object ControlValue { get; }
		protected abstract void ReadValueCore();
		protected virtual void UpdateControlReadOnly() { }
		protected override void OnControlCreated() {
			ReadValue();
			UpdateControlReadOnly();
		}
		protected override void OnCurrentObjectChanged() {
			ReadValue();
		}
		public object PropertyValue {
			// Read from the object, not the control; null without a current object.
			get { return CurrentObject != null ? memberInfo.GetValue(CurrentObject) : null; }
		}
		public void ReadValue() {
			if(Control == null) {
				return;
			}
			// While set, control changes raised by ReadValueCore do not reach WriteValue through
			// OnControlValueChanged; finally clears it even if reading throws.
			isReadingValue = true;
			try {
				ReadValueCore();
			}
			finally {
				isReadingValue = false;
			}
		}
		public void WriteValue() {
			// Nothing is written without a current object, in View mode, or for a read-only
			// member.
			if(CurrentObject == null || !AllowEdit) {
				return;
			}
			memberInfo.SetValue(CurrentObject, ControlValue);
			// The object is marked modified only when the view has an object space; ValueStored
			// fires after that.
			if(View != null && View.ObjectSpace != null) {
				View.ObjectSpace.SetModified(CurrentObject);
			}
			if(ValueStored != null) {
				ValueStored(this, EventArgs.Empty);
			}
		}
		/// <summary>
		/// For a change of the control's value: writes back unless the change came from ReadValue.
		/// </summary>
		protected void OnControlValueChanged() {
			if(!isReadingValue) {
				WriteValue();
			}
		}
	}
	// A detail view's items, by index or by ID.
	public class DetailViewItemsCollection : List<DetailViewItem> {
		public DetailViewItemsCollection() { }
		public DetailViewItemsCollection(IEnumerable<DetailViewItem> items) : base(items) { }
		public DetailViewItem this[string id] {
			// First item whose Id matches; null when none does.
			get { return Find(delegate(DetailViewItem item) { return item.Id == id; }); }
		}
	}
}
namespace DevExpress.ExpressApp.Layout {
	using DevExpress.ExpressApp.Editors;
	// Places a detail view's item controls by the view's Layout node (groups, tabbed groups and
	// items); Container holds them.
	public abstract partial class LayoutManager : IDisposable {
		protected LayoutManager() { }
		protected abstract object GetContainerCore();
		public virtual void LayoutControls(DictionaryNode layoutInfo, DetailViewItemsCollection detailViewItems) { }
		public object Container {
			// GetContainerCore runs on every access.
			get { return GetContainerCore(); }
		}
		public virtual void BreakLinksToControls() { }
		public virtual void Dispose() { }
	}
}
