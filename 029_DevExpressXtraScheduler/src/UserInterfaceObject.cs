/*
 * Holds the shared parts of scheduler user-interface items. The base class rebuilds its brush on
 * each colour change and stores null names as empty strings, so ToString and comparisons never see
 * null. The label colours are built through SchedulerColor. The options base applies its defaults
 * from its own constructor.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using DevExpress.Utils.Controls;

namespace DevExpress.XtraScheduler {
	#region UserInterfaceObject
	/// <summary>
	/// A coloured, named item the user picks from a menu (a label or a status). Its brush follows
	/// its colour.
	/// </summary>
	public abstract class UserInterfaceObject {
		Color color;
		string displayName;
		string menuCaption;
		/// <summary>
		/// Owned by this object: UpdateBrush disposes the previous brush before replacing it, so a
		/// brush read from Brush is disposed once the colour later changes.
		/// </summary>
		Brush brush;
		protected UserInterfaceObject(Color color, string displayName, string menuCaption) {
			this.color = color;
			this.displayName = displayName ?? String.Empty;
			this.menuCaption = menuCaption ?? String.Empty;
			// The constructor calls the virtual CreateBrush, so an override runs before the
			// derived constructor's body has run.
			UpdateBrush();
		}
		public Color Color {
			get { return color; }
			set {
				// Skipping an equal colour avoids disposing and recreating the brush when nothing
				// changed.
				if (color == value)
					return;
				color = value;
				UpdateBrush();
			}
		}
		public string DisplayName { get { return displayName; } set { displayName = value ?? String.Empty; } }
		public string MenuCaption { get { return menuCaption; } set { menuCaption = value ?? String.Empty; } }
		[Browsable(false)]
		public Brush Brush { get { return brush; } }
		protected virtual Brush CreateBrush() {
			return new SolidBrush(color);
		}
		protected void UpdateBrush() {
			if (brush != null)
				brush.Dispose();
			brush = CreateBrush();
		}
		/// <summary>
		/// Compares by value: distinct instances with the same colour, display name and caption
		/// count as equal. A null argument gives false.
		/// </summary>
		protected internal virtual bool IsEqual(UserInterfaceObject obj) {
			return obj != null && obj.Color == Color && obj.DisplayName == DisplayName && obj.MenuCaption == MenuCaption;
		}
		protected internal virtual bool ShouldSerializeColor() {
			return true;
		}
		/// <summary>
		/// Gives the display name, which is an empty string rather than null when none was given.
		/// </summary>
		public override string ToString() {
			return displayName;
		}
	}
	#endregion
	#region SchedulerColor
	public static class SchedulerColor {
		public static Color White { get { return Color.White; } }
		public static Color Empty { get { return Color.Empty; } }
		public static Color FromArgb(int red, int green, int blue) {
			return Color.FromArgb(red, green, blue);
		}
	}
	public static class AppointmentLabelColor {
		public static readonly Color None = SchedulerColor.White;
		/// <summary>
		/// Each preset is opaque, since FromArgb with three components sets alpha to 255.
		/// </summary>
		public static readonly Color Important = SchedulerColor.FromArgb(255, 194, 190);
		public static readonly Color Business = SchedulerColor.FromArgb(168, 213, 255);
		public static readonly Color Personal = SchedulerColor.FromArgb(193, 244, 156);
		public static readonly Color Vacation = SchedulerColor.FromArgb(243, 228, 199);
		public static readonly Color MustAttend = SchedulerColor.FromArgb(244, 206, 147);
		public static readonly Color TravelRequired = SchedulerColor.FromArgb(199, 244, 255);
		public static readonly Color NeedsPreparation = SchedulerColor.FromArgb(207, 219, 152);
		public static readonly Color Birthday = SchedulerColor.FromArgb(224, 207, 233);
		public static readonly Color Anniversary = SchedulerColor.FromArgb(141, 233, 223);
		public static readonly Color PhoneCall = SchedulerColor.FromArgb(255, 247, 165);
	}
	#endregion
	#region SchedulerNotificationOptions
	/// <summary>
	/// An option set that reports every change through Changed. Reset sets every option back to
	/// its default, reporting each one that changes.
	/// </summary>
	public abstract class SchedulerNotificationOptions : BaseOptions {
		BaseOptionChangedEventHandler onChanged;
		protected SchedulerNotificationOptions() {
			// ResetCore is abstract and runs here, so an override runs before the derived
			// constructor's body.
			ResetCore();
		}
		public event BaseOptionChangedEventHandler Changed { add { onChanged += value; } remove { onChanged -= value; } }
		protected internal virtual void OnChanged(BaseOptionChangedEventArgs e) {
			// Handlers run in subscription order; with no subscriber, the change is not reported.
			if (onChanged != null)
				onChanged(this, e);
		}
		protected internal abstract void ResetCore();
		public virtual void Reset() {
			ResetCore();
		}
	}
	#endregion
}
