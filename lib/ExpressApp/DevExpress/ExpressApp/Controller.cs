/*
 * Ties a controller's activity to its frame and view through one And-combined BoolList. Each
 * condition (frame assigned, view assigned, target view type, object type, id, nesting, window
 * type) is a key, and the controller is active only while every key is true. Each flip of that
 * result is pushed into the Active list of every registered action and raises Activated or
 * Deactivating. ViewController and WindowController add their keys from OnFrameAssigned, which
 * runs before FrameAssigned becomes true, so the controller activates once with all keys in place.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using DevExpress.ExpressApp.Actions;

namespace DevExpress.ExpressApp {
	// A controller of a frame: it gets the frame, is active while its Active list says so, and
	// its actions are active while it is.
	[ToolboxItem(false), DesignTimeVisible(false)]
	public class Controller : Component {
		public const string FrameAssignedKey = "FrameAssigned";
		private readonly BoolList active = new BoolList(true, BoolListOperatorType.And);
		private readonly List<ActionBase> actions = new List<ActionBase>();
		private Frame frame;
		private XafApplication application;
		private bool isActivated;
		public Controller() {
			// Starting with this key false keeps a new controller inactive until SetFrame gives it
			// a frame.
			active.SetItemValue(FrameAssignedKey, false);
			active.ResultValueChanged += delegate { UpdateActivation(); };
		}
		public event EventHandler Activated;
		public event EventHandler Deactivating;
		public event EventHandler FrameAssigned;
		/// <summary>
		/// Actions are updated before the events fire, so Activated handlers already see the
		/// actions active. On deactivation, Deactivating and OnDeactivating run while IsActivated
		/// is still true.
		/// </summary>
		private void UpdateActivation() {
			bool value = active.ResultValue;
			foreach(ActionBase action in actions) {
				action.Active.SetItemValue(ActionBase.ControllerActiveKey, value);
			}
			if(value && !isActivated) {
				isActivated = true;
				OnActivated();
				if(Activated != null) {
					Activated(this, EventArgs.Empty);
				}
			}
			else if(!value && isActivated) {
				if(Deactivating != null) {
					Deactivating(this, EventArgs.Empty);
				}
				OnDeactivating();
				isActivated = false;
			}
		}
		protected virtual void OnActivated() { }
		protected virtual void OnDeactivating() { }
		protected virtual void OnFrameAssigned() { }
		public void RegisterActions(params ActionBase[] actions) {
			foreach(ActionBase action in actions) {
				// An action registered twice is skipped. A new one takes the controller's current
				// result at once, so an action registered after activation is not left inactive.
				if(!this.actions.Contains(action)) {
					this.actions.Add(action);
					action.Controller = this;
					action.Active.SetItemValue(ActionBase.ControllerActiveKey, active.ResultValue);
				}
			}
		}
		public void RegisterActions(IContainer components) {
			if(components == null) {
				return;
			}
			foreach(IComponent component in components.Components) {
				ActionBase action = component as ActionBase;
				if(action != null) {
					RegisterActions(action);
				}
			}
		}
		public void SetFrame(Frame frame) {
			if(this.frame == frame) {
				return;
			}
			// Clearing the key first deactivates the controller against the old frame before the
			// new one is stored.
			if(this.frame != null) {
				active.SetItemValue(FrameAssignedKey, false);
			}
			this.frame = frame;
			if(frame != null) {
				if(frame.Application != null) {
					Application = frame.Application;
				}
				// OnFrameAssigned and the FrameAssigned event run while the key is still false;
				// activation happens only at the SetItemValue below.
				OnFrameAssigned();
				if(FrameAssigned != null) {
					FrameAssigned(this, EventArgs.Empty);
				}
				active.SetItemValue(FrameAssignedKey, true);
			}
		}
		public BoolList Active {
			get { return active; }
		}
		public bool IsActivated {
			get { return isActivated; }
		}
		public ReadOnlyCollection<ActionBase> Actions {
			get { return actions.AsReadOnly(); }
		}
		public Frame Frame {
			get { return frame; }
		}
		public XafApplication Application {
			get { return application; }
			set {
				application = value;
				if(application != null && application.Model != null) {
					// Each registered action gets the Action node whose ID matches its Id. Actions
					// registered after this setter runs do not pass through this lookup.
					DictionaryNode actionsNode = application.Model.RootNode.FindChildNodeByPath(@"ActionDesign\Actions") as DictionaryNode;
					if(actionsNode != null) {
						foreach(ActionBase action in actions) {
							action.SetInfo(actionsNode.FindChildNode("Action", "ID", action.Id));
						}
					}
				}
			}
		}
		public string Name {
			get { return GetType().FullName; }
		}
		public virtual void UpdateModel(Dictionary model) { }
		public virtual Schema GetSchema() {
			return null;
		}
		protected override void Dispose(bool disposing) {
			if(disposing) {
				// SetFrame(null) clears FrameAssigned, so a disposed controller deactivates its
				// actions.
				SetFrame(null);
			}
			base.Dispose(disposing);
		}
	}
	public enum ViewType { Any, ListView, DetailView, DashboardView }
	public enum Nesting { Any, Root, Nested }
	public class ViewController : Controller {
		public const string ViewTypeKey = "ViewType";
		public const string ObjectTypeKey = "ObjectType";
		public const string ViewIdKey = "ViewId";
		public const string NestingKey = "Nesting";
		public const string ViewAssignedKey = "View assigned";
		private View view;
		private ViewType targetViewType = ViewType.Any;
		private Type targetObjectType;
		private string targetViewId;
		private Nesting targetViewNesting = Nesting.Any;
		public ViewController() {
			// Together with FrameAssigned, this key keeps a ViewController inactive until it has a
			// view.
			Active.SetItemValue(ViewAssignedKey, false);
		}
		public event EventHandler ViewControlsCreated;
		protected override void OnFrameAssigned() {
			base.OnFrameAssigned();
			// From here the controller follows the frame's view: each ViewChanged calls SetView
			// with the frame's new view.
			Frame.ViewChanging += Frame_ViewChanging;
			Frame.ViewChanged += Frame_ViewChanged;
			SetView(Frame.View);
		}
		private void Frame_ViewChanging(object sender, EventArgs e) {
			OnViewChanging(((ViewChangingEventArgs)e).View);
		}
		private void Frame_ViewChanged(object sender, EventArgs e) {
			SetView(Frame.View);
		}
		protected virtual void OnViewChanging(View view) { }
		protected virtual void OnViewControlsCreated() {
			if(ViewControlsCreated != null) {
				ViewControlsCreated(this, EventArgs.Empty);
			}
		}
		private void View_ControlsCreated(object sender, EventArgs e) {
			OnViewControlsCreated();
		}
		public void SetView(View view) {
			if(this.view != null) {
				this.view.ControlsCreated -= View_ControlsCreated;
			}
			// Deactivates with the old view, then activates anew when the new one fits.
			Active.SetItemValue(ViewAssignedKey, false);
			this.view = view;
			if(view != null) {
				// The batch makes the four target keys recalculate once, so the controller cannot
				// activate briefly on a partly updated set. The finally keeps the update count
				// balanced if UpdateViewActive throws.
				Active.BeginUpdate();
				try {
					UpdateViewActive();
				}
				finally {
					Active.EndUpdate();
				}
				Active.SetItemValue(ViewAssignedKey, true);
			}
			if(view != null) {
				view.ControlsCreated += View_ControlsCreated;
				// Catches up on controls that were already created before this subscription.
				// During OnFrameAssigned, FrameAssigned is still false, so IsActivated is false
				// and this call is skipped there.
				if(view.IsControlCreated && IsActivated) {
					OnViewControlsCreated();
				}
			}
		}
		// A view of the target type, object type, id and nesting keeps the controller active.
		protected virtual void UpdateViewActive() {
			bool typeFits = targetViewType == ViewType.Any
				|| (targetViewType == ViewType.ListView && view is ListView)
				|| (targetViewType == ViewType.DetailView && view is DetailView);
			Active.SetItemValue(ViewTypeKey, typeFits);
			Active.SetItemValue(ObjectTypeKey, targetObjectType == null || (view.ObjectType != null && targetObjectType.IsAssignableFrom(view.ObjectType)));
			// TargetViewId may list several ids separated by ';'. Example: "A;B" fits a view whose
			// Id is "B".
			Active.SetItemValue(ViewIdKey, string.IsNullOrEmpty(targetViewId) || Array.IndexOf(targetViewId.Split(';'), view.Id) >= 0);
			// Root needs view.IsRoot to be true, and Nested needs it false.
			Active.SetItemValue(NestingKey, targetViewNesting == Nesting.Any || (targetViewNesting == Nesting.Root) == view.IsRoot);
		}
		public View View {
			get { return view; }
		}
		public ViewType TargetViewType {
			get { return targetViewType; }
			set {
				// Changing a target while a view is assigned re-evaluates the keys at once.
				// Without a view, the target is applied at the next SetView.
				targetViewType = value;
				if(view != null) {
					UpdateViewActive();
				}
			}
		}
		public Type TargetObjectType {
			get { return targetObjectType; }
			set {
				targetObjectType = value;
				if(view != null) {
					UpdateViewActive();
				}
			}
		}
		public string TargetViewId {
			get { return targetViewId; }
			set {
				targetViewId = value;
				if(view != null) {
					UpdateViewActive();
				}
			}
		}
		public Nesting TargetViewNesting {
			get { return targetViewNesting; }
			set {
				targetViewNesting = value;
				if(view != null) {
					UpdateViewActive();
				}
			}
		}
		protected override void Dispose(bool disposing) {
			// Unsubscribes from the frame before base.Dispose clears it.
			if(disposing && Frame != null) {
				Frame.ViewChanging -= Frame_ViewChanging;
				Frame.ViewChanged -= Frame_ViewChanged;
			}
			base.Dispose(disposing);
		}
	}
	public enum WindowType { Any, Main, Child }
	public class WindowController : Controller {
		public const string WindowTypeKey = "WindowType";
		private WindowType targetWindowType = WindowType.Any;
		protected override void OnFrameAssigned() {
			base.OnFrameAssigned();
			UpdateWindowActive();
		}
		private void UpdateWindowActive() {
			Window window = base.Frame as Window;
			// A frame that is not a Window never fits. Main needs IsMain to be true, and Child
			// needs it false.
			bool fits = window != null && (targetWindowType == WindowType.Any || (targetWindowType == WindowType.Main) == window.IsMain);
			Active.SetItemValue(WindowTypeKey, fits);
		}
		public WindowType TargetWindowType {
			get { return targetWindowType; }
			set {
				targetWindowType = value;
				if(Frame != null) {
					UpdateWindowActive();
				}
			}
		}
		/// <summary>
		/// Hides the base property and returns null when the frame is not a Window.
		/// </summary>
		public new Window Frame {
			get { return base.Frame as Window; }
		}
		public Window Window {
			get { return base.Frame as Window; }
		}
	}
}
