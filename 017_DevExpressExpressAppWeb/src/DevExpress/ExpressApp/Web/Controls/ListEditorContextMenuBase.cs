using System;
using System.Collections.Generic;
using DevExpress.ExpressApp.Actions;
using DevExpress.ExpressApp.Editors;
using DevExpress.ExpressApp.Templates;

namespace DevExpress.ExpressApp.Web.Controls {
	/// <summary>
	/// The row menu of a list editor: a container holding the actions of the view's context
	/// containers that depend on the selection; the list's open action (ListViewShowObject) is
	/// the action of a row click.
	/// </summary>
	public abstract class ListEditorContextMenuBase<TContainer> : IContextMenuTemplate, IDisposable where TContainer : IActionContainer, new() {
		public const string ProcessSelectedItemActionId = "ListViewShowObject";
		readonly ListEditor editor;
		readonly List<TContainer> containers = new List<TContainer>();
		protected ListEditorContextMenuBase(ListEditor editor) {
			this.editor = editor;
		}
		public ListEditor Editor {
			get { return editor; }
		}
		public IList<TContainer> Containers {
			get { return containers; }
		}
		public ActionBase ProcessSelectedItemAction { get; set; }
		public virtual void CreateActionItems(IFrameTemplate parent, ListView context, ICollection<IActionContainer> contextContainers) {
			containers.Clear();
			TContainer container = new TContainer();
			foreach(IActionContainer source in contextContainers) {
				foreach(ActionBase action in source.Actions) {
					if(action.Id == ProcessSelectedItemActionId) {
						ProcessSelectedItemAction = action;
					}
					// The containers of one holder share their actions, so each comes once.
					else if(!container.Actions.Contains(action)) {
						container.Register(action);
					}
				}
			}
			containers.Add(container);
		}
		/// <summary>
		/// An action is a row action while it is active and is not the row click's own action.
		/// </summary>
		protected bool IsActionVisibleInContextMenu(ActionBase processSelectedItemAction, ActionBase action) {
			return action != processSelectedItemAction && action.Active.ResultValue;
		}
		// The row is the selection a row action runs on, so an action that waits for a selection
		// is shown on each row while it is active.
		protected bool GetRowActionActivity(ActionBase action, object obj) {
			return action.Active.ResultValue && (action.SelectionDependencyType != SelectionDependencyType.Independent || action.Enabled.ResultValue);
		}
		public virtual void Dispose() {
			containers.Clear();
		}
	}
}
