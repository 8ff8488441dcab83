/*
 * Keeps the scheduler's five views (day, work week, week, month, timeline) and which one is
 * active, raising ActiveViewChanged when the active type changes. ActiveView is looked up by type
 * on each read, so it follows ActiveViewType. Service requests and command-target lookups are
 * answered with the control itself. Each view carries its menu entry, a caption from
 * SchedulerLocalizer, an enabled flag, and a small image loaded from this assembly's resources.
 */
using System;
using System.Drawing;
using System.Reflection;
using DevExpress.XtraScheduler.Commands;
using DevExpress.XtraScheduler.Localization;

namespace DevExpress.XtraScheduler.Native {
	public interface ISchedulerCommandTarget {
	}
	public interface IInnerSchedulerCommandTarget : ISchedulerCommandTarget {
		InnerSchedulerControl InnerSchedulerControl { get; }
	}
	#region InnerSchedulerControl
	/// <summary>
	/// The part of a scheduler control that does not depend on its UI: its views and which one is
	/// active. It is its own command target, so commands can run against it directly.
	/// </summary>
	public class InnerSchedulerControl : IServiceProvider, IInnerSchedulerCommandTarget {
		readonly InnerSchedulerViewBase[] views;
		/// <summary>
		/// Starts on Day, the first entry of the views array.
		/// </summary>
		SchedulerViewType activeViewType = SchedulerViewType.Day;
		EventHandler onActiveViewChanged;
		public InnerSchedulerControl() {
			this.views = new InnerSchedulerViewBase[] {
				new InnerSchedulerViewBase(SchedulerViewType.Day, SchedulerMenuItemId.SwitchToDayView, SchedulerStringId.MenuCmd_SwitchToDayView, "DayView"),
				new InnerSchedulerViewBase(SchedulerViewType.WorkWeek, SchedulerMenuItemId.SwitchToWorkWeekView, SchedulerStringId.MenuCmd_SwitchToWorkWeekView, "WorkWeekView"),
				new InnerSchedulerViewBase(SchedulerViewType.Week, SchedulerMenuItemId.SwitchToWeekView, SchedulerStringId.MenuCmd_SwitchToWeekView, "WeekView"),
				new InnerSchedulerViewBase(SchedulerViewType.Month, SchedulerMenuItemId.SwitchToMonthView, SchedulerStringId.MenuCmd_SwitchToMonthView, "MonthView"),
				new InnerSchedulerViewBase(SchedulerViewType.Timeline, SchedulerMenuItemId.SwitchToTimelineView, SchedulerStringId.MenuCmd_SwitchToTimelineView, "TimelineView")
			};
		}
		public InnerSchedulerViewBase[] Views { get { return views; } }
		public SchedulerViewType ActiveViewType {
			get { return activeViewType; }
			set {
				// Setting the current type again returns here, so ActiveViewChanged fires only on
				// a real change.
				if (activeViewType == value)
					return;
				activeViewType = value;
				if (onActiveViewChanged != null)
					onActiveViewChanged(this, EventArgs.Empty);
			}
		}
		/// <summary>
		/// Null when the active type is not one of the five built in the constructor.
		/// </summary>
		public InnerSchedulerViewBase ActiveView { get { return GetView(activeViewType); } }
		public event EventHandler ActiveViewChanged { add { onActiveViewChanged += value; } remove { onActiveViewChanged -= value; } }
		/// <summary>
		/// Linear scan that returns the first view whose Type matches, or null.
		/// </summary>
		public InnerSchedulerViewBase GetView(SchedulerViewType type) {
			foreach (InnerSchedulerViewBase view in views)
				if (view.Type == type)
					return view;
			return null;
		}
		InnerSchedulerControl IInnerSchedulerCommandTarget.InnerSchedulerControl { get { return this; } }
		public virtual object GetService(Type serviceType) {
			// Returns this for any type the control is an instance of: typeof(IServiceProvider) or
			// typeof(IInnerSchedulerCommandTarget) give the control, while typeof(string) gives
			// null.
			return serviceType.IsInstanceOfType(this) ? this : null;
		}
	}
	#endregion
	#region InnerSchedulerViewBase
	/// <summary>
	/// One view of the scheduler: its type, its menu entry and whether it may be shown. Its small
	/// image is the embedded resource named after the view, or null if the assembly has none.
	/// </summary>
	public class InnerSchedulerViewBase {
		readonly SchedulerViewType type;
		readonly SchedulerMenuItemId menuItemId;
		readonly SchedulerStringId menuCaptionStringId;
		readonly string imageName;
		/// <summary>
		/// Starts true; nothing in this class reads it.
		/// </summary>
		bool enabled = true;
		public InnerSchedulerViewBase(SchedulerViewType type, SchedulerMenuItemId menuItemId, SchedulerStringId menuCaptionStringId, string imageName) {
			this.type = type;
			this.menuItemId = menuItemId;
			this.menuCaptionStringId = menuCaptionStringId;
			this.imageName = imageName;
		}
		public SchedulerViewType Type { get { return type; } }
		public SchedulerMenuItemId MenuItemId { get { return menuItemId; } }
		/// <summary>
		/// Fetched on every read, so the caption follows the localizer's current strings.
		/// </summary>
		public string MenuCaption { get { return SchedulerLocalizer.GetString(menuCaptionStringId); } }
		public bool Enabled { get { return enabled; } set { enabled = value; } }
		public Image LoadSmallImage() {
			Assembly asm = typeof(InnerSchedulerViewBase).Assembly;
			// A view whose image name has no embedded resource in this assembly returns null
			// before any load is tried.
			if (asm.GetManifestResourceInfo(ResourceImageLoader.GetSmallImageName(imageName)) == null)
				return null;
			return ResourceImageLoader.LoadSmallImage(imageName, asm);
		}
	}
	#endregion
}
