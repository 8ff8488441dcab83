/*
 * Decides whether an action should be shown by combining its Active flag with the selection it
 * depends on. An action that needs a selection is hidden when it has no selection context.
 */
using System;

using DevExpress.ExpressApp;
using DevExpress.Xpo;
using DevExpress.ExpressApp.Actions;
using DevExpress.ExpressApp.Editors;
using DevExpress.ExpressApp.Utils;

namespace DevExpress.ExpressApp.Web.Templates.ActionContainers {
	public class ActionContainerActionVisibilityHelper {
		public bool IsActionVisible(ActionBase action) {
			switch(action.SelectionDependencyType) {
				case SelectionDependencyType.Independent:
					return action.Active;
				case SelectionDependencyType.RequireSingleObject:
					// The bitwise test passes whenever SelectionType includes the Object flag,
					// even if other flags are also set.
					return action.Active && action.SelectionContext != null && (action.SelectionContext.SelectionType & SelectionType.Object) == SelectionType.Object;
				case SelectionDependencyType.RequireMultipleObjects:
					return action.Active && action.SelectionContext != null && action.SelectionContext.SelectionType != SelectionType.Nothing;
				default:
					// Any other dependency type counts as visible without checking Active.
					return true;
			}
		}
	}
}
