/*
 * Event data that pairs an action with the item created for it. The action is fixed at
 * construction.
 */
using System;

namespace DevExpress.ExpressApp.Web.Templates.ActionContainers {
	public class ActionItemCreatedEventArgs : EventArgs {
		private DevExpress.ExpressApp.Actions.ActionBase action;
		private ActionItem actionItem;
		public ActionItemCreatedEventArgs(DevExpress.ExpressApp.Actions.ActionBase action, ActionItem actionItem) {
			this.action = action;
			this.actionItem = actionItem;
		}
		public DevExpress.ExpressApp.Actions.ActionBase Action {
			get {
				return action;
			}
		}
		public ActionItem ActionItem {
			get {
				return actionItem;
			}
			// A handler can use this to put a different item in place of the created one.
			set {
				actionItem = value;
			}
		}
	}
}
