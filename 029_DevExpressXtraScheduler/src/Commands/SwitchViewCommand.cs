/*
 * Makes one given view the scheduler's active view, taking its menu id, caption and small image
 * from that view rather than from localized strings. Its UI state enables and shows it only while
 * the view is enabled, and checks it when that view's type is the active one.
 */
#region using
using System;
using DevExpress.Utils.Commands;
using DevExpress.XtraScheduler.Native;
using DevExpress.XtraScheduler.Localization;
using System.Drawing;
#endregion

namespace DevExpress.XtraScheduler.Commands {
	public class SwitchViewCommand : SchedulerMenuItemSimpleCommand {
		InnerSchedulerViewBase view;
		public SwitchViewCommand(ISchedulerCommandTarget target, InnerSchedulerViewBase view)
			: base(target) {
			if (view == null)
				Exceptions.ThrowArgumentException("view", view);
			this.view = view;
		}
		protected internal InnerSchedulerViewBase View { get { return view; } }
		public override SchedulerMenuItemId MenuId { get { return view.MenuItemId; } }
		public override string MenuCaption { get { return view.MenuCaption; } }
		protected internal override SchedulerStringId MenuCaptionStringId {
			get { return SchedulerStringId.MenuCmd_SwitchViewMenu; }
		}
		protected internal override SchedulerStringId DescriptionStringId {
			get { return SchedulerStringId.Caption_EmptyResource; }
		}
		public override Image Image {
			get { return View.LoadSmallImage(); }
		}
		/// <summary>
		/// Only the view's type is handed to the control; the view instance itself is not passed
		/// on.
		/// </summary>
		protected internal override void ExecuteCore() {
			InnerControl.ActiveViewType = View.Type;
		}
		public override void UpdateUIStateCore(ICommandUIState state) {
			state.Enabled = View.Enabled;
			state.Visible = View.Enabled;
			state.Checked = View.Type == InnerControl.ActiveViewType;
		}
	}
}
