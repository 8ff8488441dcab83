/*
 * Defines the concrete action kinds: simple, parametrized with a typed value, single choice over
 * choice items, and popup window. Each DoExecute hands a closure to ActionBase.ExecuteCore, which
 * applies the shared state checks, Executing, exception routing and Executed. Inside the closure
 * it builds event arguments, raises Execute and then shows any view a handler placed in
 * ShowViewParameters. Choice items live in a collection that reports every edit, and a choice
 * action can hide or disable itself while that collection is empty. The popup action asks handlers
 * for its view first and runs Execute only when the host calls DoExecute.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using DevExpress.Persistent.Base;

namespace DevExpress.ExpressApp.Actions {
	public class SimpleActionExecuteEventArgs : ActionBaseEventArgs {
		public SimpleActionExecuteEventArgs(ActionBase action) : base(action) { }
	}
	public delegate void SimpleActionExecuteEventHandler(object sender, SimpleActionExecuteEventArgs e);
	public class SimpleAction : ActionBase {
		public SimpleAction() { }
		public SimpleAction(IContainer container) : base(container) { }
		public SimpleAction(Controller owner, string id, string category) : base(owner, id, category) { }
		public SimpleAction(Controller owner, string id, PredefinedCategory category) : base(owner, id, category) { }
		public event SimpleActionExecuteEventHandler Execute;
		/// <summary>
		/// Returns ExecuteCore's result. The view is shown only after every Execute handler has
		/// run.
		/// </summary>
		public bool DoExecute() {
			return ExecuteCore(delegate {
				SimpleActionExecuteEventArgs args = new SimpleActionExecuteEventArgs(this);
				if(Execute != null) {
					Execute(this, args);
				}
				ShowCreatedView(args);
			});
		}
	}
	public class ParametrizedActionExecuteEventArgs : ActionBaseEventArgs {
		private readonly object parameterCurrentValue;
		public ParametrizedActionExecuteEventArgs(ActionBase action, object parameterCurrentValue) : base(action) {
			this.parameterCurrentValue = parameterCurrentValue;
		}
		public object ParameterCurrentValue {
			get { return parameterCurrentValue; }
		}
	}
	public delegate void ParametrizedActionExecuteEventHandler(object sender, ParametrizedActionExecuteEventArgs e);
	public class ParametrizedAction : ActionBase {
		/// <summary>
		/// Incoming values are converted to this type before execution. The default is string.
		/// </summary>
		private Type valueType = typeof(string);
		private object value;
		public ParametrizedAction() { }
		public ParametrizedAction(IContainer container) : base(container) { }
		public ParametrizedAction(Controller owner, string id, string category, Type valueType) : base(owner, id, category) {
			this.valueType = valueType;
		}
		public ParametrizedAction(Controller owner, string id, PredefinedCategory category, Type valueType) : this(owner, id, category.ToString(), valueType) { }
		public event ParametrizedActionExecuteEventHandler Execute;
		public Type ValueType {
			get { return valueType; }
			set { valueType = value; }
		}
		public event EventHandler ValueChanged;
		public object Value {
			get { return value; }
			// Changed and ValueChanged are raised on every set, even when the value does not
			// change.
			set {
				this.value = value;
				OnChanged(ActionChangedType.Value);
				if(ValueChanged != null) {
					ValueChanged(this, EventArgs.Empty);
				}
			}
		}
		// The caption of the button beside the box.
		public string ShortCaption { get; set; }
		public string NullValuePrompt { get; set; }
		// The text or value a user typed, converted to ValueType.
		public bool DoExecute(object parameterValue) {
			// A null value, or one already of ValueType, is used as is; otherwise the type's
			// converter runs, so "42" with ValueType int becomes 42. A failed conversion throws
			// here, before ExecuteCore, so it never reaches HandleException. Value is set before
			// the Active and Enabled check, so it changes even when the action then does not run.
			object converted = parameterValue;
			if(parameterValue != null && !valueType.IsInstanceOfType(parameterValue)) {
				converted = TypeDescriptor.GetConverter(valueType).ConvertFrom(parameterValue);
			}
			Value = converted;
			return ExecuteCore(delegate {
				ParametrizedActionExecuteEventArgs args = new ParametrizedActionExecuteEventArgs(this, converted);
				if(Execute != null) {
					Execute(this, args);
				}
				ShowCreatedView(args);
			});
		}
	}
	public partial class ChoiceActionItem {
		private string id;
		private string caption;
		private object data;
		private DictionaryNode info;
		private readonly ChoiceActionItemCollection items = new ChoiceActionItemCollection();
		/// <summary>
		/// ContextActionsMenu reads these lists as bools to skip inactive choices and grey out
		/// disabled ones.
		/// </summary>
		private readonly BoolList active = new BoolList(true);
		private readonly BoolList enabled = new BoolList(true);
		public ChoiceActionItem() { }
		public ChoiceActionItem(string id, string caption, object data) {
			this.id = id;
			this.caption = caption;
			this.data = data;
		}
		/// <summary>
		/// The caption is also used as the ID.
		/// </summary>
		public ChoiceActionItem(string caption, object data) : this(caption, caption, data) { }
		// An item described by a model node: its ID, Caption and ImageName.
		public ChoiceActionItem(DictionaryNode info, object data) : this(info.GetAttributeValue("ID"), info.GetAttributeValue("Caption"), data) {
			this.info = info;
			// ImageName is null when the node has no such attribute.
			ImageName = info.GetAttributeValue("ImageName", null);
		}
		public string Id {
			get { return id; }
			set { id = value; }
		}
		public string Caption {
			// Falls back to the ID when the caption is null or empty.
			get { return string.IsNullOrEmpty(caption) ? id : caption; }
			set { caption = value; }
		}
		public object Data {
			get { return data; }
			set { data = value; }
		}
		public string ImageName { get; set; }
		public DictionaryNode Info {
			get { return info; }
		}
		/// <summary>
		/// Child items, for a tree of choices. FindItemByID on the parent collection does not
		/// search them.
		/// </summary>
		public ChoiceActionItemCollection Items {
			get { return items; }
		}
		public BoolList Active {
			get { return active; }
		}
		public BoolList Enabled {
			get { return enabled; }
		}
		public override string ToString() {
			return Caption;
		}
	}
	/// <summary>
	/// Raises CollectionChanged after every insert, remove, replace and clear, so the owning action
	/// reacts to any edit.
	/// </summary>
	public class ChoiceActionItemCollection : Collection<ChoiceActionItem> {
		public event EventHandler CollectionChanged;
		private void OnCollectionChanged() {
			if(CollectionChanged != null) {
				CollectionChanged(this, EventArgs.Empty);
			}
		}
		protected override void InsertItem(int index, ChoiceActionItem item) {
			base.InsertItem(index, item);
			OnCollectionChanged();
		}
		protected override void RemoveItem(int index) {
			base.RemoveItem(index);
			OnCollectionChanged();
		}
		protected override void SetItem(int index, ChoiceActionItem item) {
			base.SetItem(index, item);
			OnCollectionChanged();
		}
		protected override void ClearItems() {
			base.ClearItems();
			OnCollectionChanged();
		}
		/// <summary>
		/// Searches only the top level in order and returns the first item with the ID, or null.
		/// </summary>
		public ChoiceActionItem FindItemByID(string id) {
			foreach(ChoiceActionItem item in this) {
				if(item.Id == id) {
					return item;
				}
			}
			return null;
		}
	}
	public enum EmptyItemsBehavior { None, Disable, Deactivate }
	public enum ChoiceActionItemHierarchyType { Flat, Tree }
	public abstract class ChoiceActionBase : ActionBase {
		/// <summary>
		/// The key under which this action records in Active or Enabled whether it has items.
		/// </summary>
		public const string EmptyItemsKey = "No items";
		private readonly ChoiceActionItemCollection items = new ChoiceActionItemCollection();
		private EmptyItemsBehavior emptyItemsBehavior = EmptyItemsBehavior.None;
		protected ChoiceActionBase() {
			// Every edit of Items re-applies the empty-items rule, reports the kind Items through
			// Changed, and then raises ItemsChanged.
			items.CollectionChanged += delegate {
				UpdateEmptyItemsState();
				OnChanged(ActionChangedType.Items);
				if(ItemsChanged != null) {
					ItemsChanged(this, EventArgs.Empty);
				}
			};
		}
		protected ChoiceActionBase(IContainer container) : this() {
			if(container != null) {
				container.Add(this);
			}
		}
		/// <summary>
		/// Repeats ActionBase's owner constructor through the property setters, so Id and Category
		/// are set before the owner registers the action.
		/// </summary>
		protected ChoiceActionBase(Controller owner, string id, string category) : this() {
			Id = id;
			if(category != null) {
				Category = category;
			}
			if(owner != null) {
				owner.RegisterActions(this);
			}
		}
		/// <summary>
		/// With Deactivate, clearing all items sets Active["No items"] to false, and adding one
		/// sets it back to true. Disable does the same with Enabled, and None touches neither list.
		/// </summary>
		private void UpdateEmptyItemsState() {
			if(emptyItemsBehavior == EmptyItemsBehavior.Deactivate) {
				Active[EmptyItemsKey] = items.Count > 0;
			}
			else if(emptyItemsBehavior == EmptyItemsBehavior.Disable) {
				Enabled[EmptyItemsKey] = items.Count > 0;
			}
		}
		public event EventHandler ItemsChanged;
		public ChoiceActionItemHierarchyType ItemHierarchyType { get; set; }
		public ChoiceActionItemCollection Items {
			get { return items; }
		}
		public EmptyItemsBehavior EmptyItemsBehavior {
			get { return emptyItemsBehavior; }
			// The rule applies at once to the current item count, not only at the next edit.
			set {
				emptyItemsBehavior = value;
				UpdateEmptyItemsState();
			}
		}
	}
	public enum SingleChoiceActionItemType { ItemIsOperation, ItemIsMode }
	public class SingleChoiceActionExecuteEventArgs : ActionBaseEventArgs {
		private readonly ChoiceActionItem selectedChoiceActionItem;
		public SingleChoiceActionExecuteEventArgs(ActionBase action, ChoiceActionItem selectedChoiceActionItem) : base(action) {
			this.selectedChoiceActionItem = selectedChoiceActionItem;
		}
		public ChoiceActionItem SelectedChoiceActionItem {
			get { return selectedChoiceActionItem; }
		}
	}
	public delegate void SingleChoiceActionExecuteEventHandler(object sender, SingleChoiceActionExecuteEventArgs e);
	public class SingleChoiceAction : ChoiceActionBase {
		private ChoiceActionItem selectedItem;
		private SingleChoiceActionItemType itemType = SingleChoiceActionItemType.ItemIsOperation;
		public SingleChoiceAction() { }
		public SingleChoiceAction(IContainer container) : base(container) { }
		public SingleChoiceAction(Controller owner, string id, string category) : base(owner, id, category) { }
		public SingleChoiceAction(Controller owner, string id, PredefinedCategory category) : base(owner, id, category.ToString()) { }
		public event SingleChoiceActionExecuteEventHandler Execute;
		public event EventHandler SelectedItemChanged;
		public SingleChoiceActionItemType ItemType {
			get { return itemType; }
			set { itemType = value; }
		}
		public ChoiceActionItem SelectedItem {
			get { return selectedItem; }
			set {
				// Setting the item that is already selected raises nothing. Otherwise
				// SelectedItemChanged is raised before Changed.
				if(selectedItem != value) {
					selectedItem = value;
					if(SelectedItemChanged != null) {
						SelectedItemChanged(this, EventArgs.Empty);
					}
					OnChanged(ActionChangedType.SelectedItem);
				}
			}
		}
		// A mode item stays selected after it runs; an operation is only run.
		public bool DoExecute(ChoiceActionItem item) {
			return ExecuteCore(delegate {
				// Selection happens inside ExecuteCore, after the state checks and Executing, so a
				// cancelled run selects nothing. Handlers then see the new SelectedItem, and it
				// stays selected even if a handler throws.
				if(itemType == SingleChoiceActionItemType.ItemIsMode) {
					SelectedItem = item;
				}
				SingleChoiceActionExecuteEventArgs args = new SingleChoiceActionExecuteEventArgs(this, item);
				if(Execute != null) {
					Execute(this, args);
				}
				ShowCreatedView(args);
			});
		}
	}
	public class CustomizePopupWindowParamsEventArgs : EventArgs {
		private readonly XafApplication application;
		public CustomizePopupWindowParamsEventArgs(XafApplication application) {
			this.application = application;
		}
		public XafApplication Application {
			get { return application; }
		}
		/// <summary>
		/// Handlers fill in the view to show, whether the window can be resized, and the dialog
		/// controller to use.
		/// </summary>
		public View View { get; set; }
		public bool IsSizeable { get; set; }
		public SystemModule.DialogController DialogController { get; set; }
	}
	public delegate void CustomizePopupWindowParamsEventHandler(object sender, CustomizePopupWindowParamsEventArgs e);
	public class PopupWindowShowActionExecuteEventArgs : ActionBaseEventArgs {
		private readonly Window popupWindow;
		public PopupWindowShowActionExecuteEventArgs(ActionBase action, Window popupWindow) : base(action) {
			this.popupWindow = popupWindow;
		}
		public Window PopupWindow {
			get { return popupWindow; }
		}
		public View PopupWindowView {
			// Null when there is no popup window.
			get { return popupWindow != null ? popupWindow.View : null; }
		}
	}
	public delegate void PopupWindowShowActionExecuteEventHandler(object sender, PopupWindowShowActionExecuteEventArgs e);
	// Shows a view in a popup window; Execute runs when the user accepts it.
	public class PopupWindowShowAction : ActionBase {
		public PopupWindowShowAction() { }
		public PopupWindowShowAction(IContainer container) : base(container) { }
		public PopupWindowShowAction(Controller owner, string id, string category) : base(owner, id, category) { }
		public PopupWindowShowAction(Controller owner, string id, PredefinedCategory category) : base(owner, id, category) { }
		public event CustomizePopupWindowParamsEventHandler CustomizePopupWindowParams;
		public event PopupWindowShowActionExecuteEventHandler Execute;
		// The popup's OK and Cancel captions; the dialog's own when empty.
		public string AcceptButtonCaption { get; set; }
		public string CancelButtonCaption { get; set; }
		public event EventHandler Cancel;
		public CustomizePopupWindowParamsEventArgs GetPopupWindowParams() {
			// A new argument object is built and passed to the handlers on each call.
			CustomizePopupWindowParamsEventArgs args = new CustomizePopupWindowParamsEventArgs(Application);
			if(CustomizePopupWindowParams != null) {
				CustomizePopupWindowParams(this, args);
			}
			return args;
		}
		// Opens the popup through the application; the host calls DoExecute on accept.
		public void ShowPopupWindow() {
			CustomizePopupWindowParamsEventArgs args = GetPopupWindowParams();
			// Nothing opens when there is no application or no handler set a View. Active, Enabled
			// and Executing are not checked here; ExecuteCore applies them in DoExecute.
			if(Application != null && args.View != null) {
				Application.ShowPopupWindow(this, args);
			}
		}
		public bool DoExecute(Window popupWindow) {
			return ExecuteCore(delegate {
				// The popup window reaches handlers through the event arguments, so they can read
				// its view.
				PopupWindowShowActionExecuteEventArgs args = new PopupWindowShowActionExecuteEventArgs(this, popupWindow);
				if(Execute != null) {
					Execute(this, args);
				}
				ShowCreatedView(args);
			});
		}
		public void DoCancel() {
			// Only raises Cancel: there are no state checks and no Executing or Executed events.
			if(Cancel != null) {
				Cancel(this, EventArgs.Empty);
			}
		}
	}
}
