/*
 * Defines the base of every action: display properties, Active and Enabled lists, change
 * notification and the execution path shared by all action kinds. A setter, or a change in either
 * list's result, calls OnChanged. OnChanged raises Changed at once, or only at the end when called
 * between BeginUpdate and EndUpdate. Derived DoExecute methods pass their work to ExecuteCore,
 * which checks state, raises Executing, runs the work, routes exceptions to HandleException and
 * raises Executed. The event argument classes carry the changed property kind, the exception with
 * a Handled flag, and the view to show.
 */
using System;
using System.ComponentModel;
using DevExpress.Persistent.Base;

namespace DevExpress.ExpressApp.Actions {
	public enum ActionChangedType { Caption, Active, Enabled, Category, ImageName, ToolTip, Items, SelectedItem, Value, ConfirmationMessage, Shortcut }
	public class ActionChangedEventArgs : EventArgs {
		private readonly ActionChangedType changedPropertyType;
		public ActionChangedEventArgs(ActionChangedType changedPropertyType) {
			this.changedPropertyType = changedPropertyType;
		}
		public ActionChangedType ChangedPropertyType {
			get { return changedPropertyType; }
		}
	}
	public class HandleExceptionEventArgs : EventArgs {
		private readonly Exception exception;
		public HandleExceptionEventArgs(Exception exception) {
			this.exception = exception;
		}
		public Exception Exception {
			get { return exception; }
		}
		/// <summary>
		/// A HandleException handler sets this to true to stop ExecuteCore from throwing the
		/// exception on.
		/// </summary>
		public bool Handled { get; set; }
	}
	public class ActionBaseEventArgs : EventArgs {
		private readonly ActionBase action;
		private readonly ShowViewParameters showViewParameters = new ShowViewParameters();
		public ActionBaseEventArgs(ActionBase action) {
			this.action = action;
		}
		public ActionBase Action {
			get { return action; }
		}
		// A view an Execute handler puts here is shown once the action has run.
		public ShowViewParameters ShowViewParameters {
			get { return showViewParameters; }
		}
	}
	public enum SelectionDependencyType { Independent, RequireSingleObject, RequireMultipleObjects }
	// An action: its owner controller registers it, a window's action containers show it while
	// both its Active and Enabled lists say so, and a click runs its Execute handlers.
	[ToolboxItem(false), DesignTimeVisible(false)]
	public abstract partial class ActionBase : Component {
		public const string ControllerActiveKey = "Controller active";
		private string id;
		private string caption;
		/// <summary>
		/// New actions start in the Unspecified category. The enum constructor below stores a
		/// category by its name, so PredefinedCategory.Unspecified becomes "Unspecified".
		/// </summary>
		private string category = PredefinedCategory.Unspecified.ToString();
		private string imageName;
		private string toolTip;
		private string confirmationMessage;
		private string shortcut;
		/// <summary>
		/// Both lists combine their keyed entries with And, so one false entry makes the action
		/// inactive or disabled. For example, a choice action sets false under its "No items" key
		/// when it has no items.
		/// </summary>
		private readonly BoolList active = new BoolList(true, BoolListOperatorType.And);
		private readonly BoolList enabled = new BoolList(true, BoolListOperatorType.And);
		private Controller controller;
		private int updateCount;
		private ActionChangedType? pendingChange;
		private SelectionDependencyType selectionDependencyType;
		protected ActionBase() {
			// A change in either list's result is reported through Changed with the kind Active or
			// Enabled.
			active.ResultValueChanged += delegate { OnChanged(ActionChangedType.Active); };
			enabled.ResultValueChanged += delegate { OnChanged(ActionChangedType.Enabled); };
		}
		protected ActionBase(IContainer container) : this() {
			if(container != null) {
				container.Add(this);
			}
		}
		/// <summary>
		/// The owner registers the action here, in the base constructor, before any derived
		/// constructor body runs. A null category keeps Unspecified, and a null owner skips
		/// registration.
		/// </summary>
		protected ActionBase(Controller owner, string id, string category) : this() {
			this.id = id;
			if(category != null) {
				this.category = category;
			}
			if(owner != null) {
				owner.RegisterActions(this);
			}
		}
		protected ActionBase(Controller owner, string id, PredefinedCategory category) : this(owner, id, category.ToString()) { }
		public event EventHandler<ActionChangedEventArgs> Changed;
		public event CancelEventHandler Executing;
		public event EventHandler<ActionBaseEventArgs> Executed;
		public event EventHandler<HandleExceptionEventArgs> HandleException;
		/// <summary>
		/// While an update is open only the kind is stored. Each new change overwrites it, so
		/// EndUpdate reports just the last kind.
		/// </summary>
		protected void OnChanged(ActionChangedType changedType) {
			if(updateCount > 0) {
				pendingChange = changedType;
				return;
			}
			if(Changed != null) {
				Changed(this, new ActionChangedEventArgs(changedType));
			}
		}
		public void BeginUpdate() {
			updateCount++;
		}
		public void EndUpdate() {
			// Only the outermost EndUpdate reports: two BeginUpdate calls need two EndUpdate
			// calls. Nothing is raised if no change was made meanwhile.
			if(--updateCount == 0 && pendingChange.HasValue) {
				ActionChangedType changedType = pendingChange.Value;
				pendingChange = null;
				OnChanged(changedType);
			}
		}
		// Runs an execution: Executing may cancel it; an exception goes to HandleException first
		// and is thrown on when no handler takes it.
		// Shows the view an Execute handler asked for, from the owner controller's frame.
		protected void ShowCreatedView(ActionBaseEventArgs args) {
			// Does nothing when no view was created or no application is known.
			if(args.ShowViewParameters.CreatedView != null && Application != null) {
				Application.ShowView(args.ShowViewParameters, Controller.Frame);
			}
		}
		/// <summary>
		/// Returns true only when the work ran and Executed was raised. It returns false when the
		/// action is inactive or disabled, when Executing cancels, or when a handler marks the
		/// exception handled; in those cases Executed is not raised.
		/// </summary>
		protected bool ExecuteCore(Action execute) {
			if(!Active || !Enabled) {
				return false;
			}
			CancelEventArgs cancelArgs = new CancelEventArgs();
			if(Executing != null) {
				Executing(this, cancelArgs);
			}
			if(cancelArgs.Cancel) {
				return false;
			}
			try {
				execute();
			}
			catch(System.Threading.ThreadAbortException) {
				// Response.End ends the request (a download): not an error of the action.
				throw;
			}
			catch(Exception e) {
				HandleExceptionEventArgs args = new HandleExceptionEventArgs(e);
				if(HandleException != null) {
					HandleException(this, args);
				}
				if(!args.Handled) {
					throw;
				}
				return false;
			}
			if(Executed != null) {
				Executed(this, new ActionBaseEventArgs(this));
			}
			return true;
		}
		public string Id {
			get { return id; }
			set { id = value; }
		}
		public string Caption {
			// A null or empty caption falls back to the ID.
			get { return string.IsNullOrEmpty(caption) ? id : caption; }
			set {
				caption = value;
				OnChanged(ActionChangedType.Caption);
			}
		}
		public string Category {
			get { return category; }
			set {
				category = value;
				OnChanged(ActionChangedType.Category);
			}
		}
		public string ImageName {
			get { return imageName; }
			set {
				imageName = value;
				OnChanged(ActionChangedType.ImageName);
			}
		}
		public string ToolTip {
			get { return toolTip; }
			set {
				toolTip = value;
				OnChanged(ActionChangedType.ToolTip);
			}
		}
		public string ConfirmationMessage {
			get { return confirmationMessage; }
			set {
				confirmationMessage = value;
				OnChanged(ActionChangedType.ConfirmationMessage);
			}
		}
		public string Shortcut {
			get { return shortcut; }
			set {
				shortcut = value;
				OnChanged(ActionChangedType.Shortcut);
			}
		}
		public SelectionDependencyType SelectionDependencyType {
			get { return selectionDependencyType; }
			set { selectionDependencyType = value; }
		}
		public object Tag { get; set; }
		public BoolList Active {
			get { return active; }
		}
		public BoolList Enabled {
			get { return enabled; }
		}
		public Controller Controller {
			get { return controller; }
			internal set { controller = value; }
		}
		public XafApplication Application {
			// A value set directly wins over the owner controller's application. With neither, the
			// result is null.
			get { return application != null ? application : controller != null ? controller.Application : null; }
			set { application = value; }
		}
		// Takes the caption, category, image and tool tip the model gives this action.
		public virtual void SetInfo(DictionaryNode info) {
			if(info == null) {
				return;
			}
			// Each attribute defaults to the current value, so a missing attribute leaves that
			// property unchanged. With the update open, the six setters produce one Changed of
			// kind Shortcut at EndUpdate. The finally block closes the update even if a setter
			// throws.
			BeginUpdate();
			try {
				Caption = info.GetAttributeValue("Caption", Caption);
				Category = info.GetAttributeValue("Category", Category);
				ImageName = info.GetAttributeValue("ImageName", ImageName);
				ToolTip = info.GetAttributeValue("ToolTip", ToolTip);
				ConfirmationMessage = info.GetAttributeValue("ConfirmationMessage", ConfirmationMessage);
				Shortcut = info.GetAttributeValue("Shortcut", Shortcut);
			}
			finally {
				EndUpdate();
			}
		}
		public override string ToString() {
			return Id;
		}
	}
}
