using System;
using DevExpress.ExpressApp.NodeWrappers;
using DevExpress.ExpressApp.Templates;

namespace DevExpress.ExpressApp {
}
namespace DevExpress.ExpressApp.Actions {
	public enum ActionMeaning { Unknown, Accept, Cancel }
	[Flags]
	public enum SelectionType { None = 0, Nothing = None, Object = 1, FocusedObject = Object, MultipleSelection = 3, Full = MultipleSelection }
	/// <summary>
	/// What an action's selection depends on: the view of its controller.
	/// </summary>
	public interface ISelectionContext {
		SelectionType SelectionType { get; }
		object CurrentObject { get; }
	}
	public interface IActionSource {
		System.Collections.Generic.IList<ActionBase> Actions { get; }
	}
	public class ChoiceActionItemChangedEventArgs : EventArgs {
		public ChoiceActionItemChangedEventArgs(ChoiceActionItemType changedPropertyType) {
			ChangedPropertyType = changedPropertyType;
		}
		public ChoiceActionItemType ChangedPropertyType { get; private set; }
	}
	public enum ChoiceActionItemType { Active, Enabled, Caption, ImageName }
	class ViewSelectionContext : ISelectionContext {
		readonly View view;
		public ViewSelectionContext(View view) {
			this.view = view;
		}
		public SelectionType SelectionType {
			get { return view is ListView ? SelectionType.MultipleSelection : SelectionType.FocusedObject; }
		}
		public object CurrentObject {
			get { return view.CurrentObject; }
		}
	}
	public partial class ActionBase {
		ActionNodeWrapper info;
		XafApplication application;
		public ActionMeaning ActionMeaning { get; set; }
		public bool HasImage {
			get { return !string.IsNullOrEmpty(ImageName); }
		}
		/// <summary>
		/// The action's node in the application model (ActionDesign/Actions/Action with this ID); a
		/// detached node while the action has no application.
		/// </summary>
		public ActionNodeWrapper Info {
			get {
				DictionaryNode node = null;
				if(Application != null && Application.Model != null) {
					node = Application.Model.RootNode.GetChildNode(ActionDesignNodeWrapper.NodeName).GetChildNode(ActionsNodeWrapper.NodeName).FindChildNode(ActionNodeWrapper.NodeName, "ID", Id);
				}
				if(node != null) {
					return new ActionNodeWrapper(node);
				}
				if(info == null) {
					DictionaryNode detached = new DictionaryNode(ActionNodeWrapper.NodeName);
					detached.SetAttribute("ID", Id);
					info = new ActionNodeWrapper(detached);
				}
				return info;
			}
		}
		/// <summary>
		/// The selection the action depends on: the current view of a view controller; null for
		/// other controllers.
		/// </summary>
		public ISelectionContext SelectionContext {
			get {
				ViewController viewController = Controller as ViewController;
				return viewController != null && viewController.View != null ? new ViewSelectionContext(viewController.View) : null;
			}
		}
	}
	public partial class ChoiceActionItem {
		EventHandler<ChoiceActionItemChangedEventArgs> changed;
		public bool BeginGroup { get; set; }
		/// <summary>
		/// Raised when the item's Active or Enabled result changes.
		/// </summary>
		public event EventHandler<ChoiceActionItemChangedEventArgs> Changed {
			add {
				if(changed == null) {
					Active.ResultValueChanged += delegate { RaiseChanged(ChoiceActionItemType.Active); };
					Enabled.ResultValueChanged += delegate { RaiseChanged(ChoiceActionItemType.Enabled); };
				}
				changed += value;
			}
			remove { changed -= value; }
		}
		void RaiseChanged(ChoiceActionItemType type) {
			if(changed != null) {
				changed(this, new ChoiceActionItemChangedEventArgs(type));
			}
		}
	}
}
namespace DevExpress.ExpressApp.NodeWrappers {
	public partial class ActionNodeWrapper {
		public ActionItemPaintStyle PaintStyle {
			get { return Node.GetAttributeEnumValue("PaintStyle", ActionItemPaintStyle.Default); }
		}
		public string GetAttributeValue(string name) {
			return Node.GetAttributeValue(name);
		}
		public bool GetAttributeBoolValue(string name, bool defaultValue) {
			return Node.GetAttributeBoolValue(name, defaultValue);
		}
	}
}
namespace DevExpress.ExpressApp.Actions {
	/// <summary>
	/// An action that is a link: its address is UrlFormatString filled with the value of the
	/// UrlFieldName member of the current object.
	/// </summary>
	public class ActionUrl : ActionBase {
		public ActionUrl() { }
		public ActionUrl(System.ComponentModel.IContainer container) : base(container) { }
		public ActionUrl(Controller owner, string id, string category) : base(owner, id, category) { }
		public string UrlFormatString { get; set; }
		public string UrlFieldName { get; set; }
		public bool OpenInNewWindow { get; set; }
	}
}
