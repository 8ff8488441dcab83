/*
 * Base classes for scheduler commands. The constructor resolves the command target to an inner
 * scheduler control, which then answers service requests and is exposed to subclasses. Captions
 * and descriptions are localized strings chosen by abstract string ids. Images are loaded from
 * embedded resources only when a subclass supplies a non-empty image name. The simple-command
 * subclass sends ForceExecute straight to an abstract ExecuteCore.
 */
#region using
using System;
using System.Text;
using DevExpress.Utils.Commands;
using DevExpress.XtraScheduler.Native;
using DevExpress.XtraScheduler.Localization;
using System.Drawing;
using System.Reflection;
#endregion

namespace DevExpress.XtraScheduler.Commands {
	/// <summary>
	/// Subclasses supply the menu id and the two string ids; every other member is derived from
	/// those or from the inner control captured at construction.
	/// </summary>
	public abstract class SchedulerCommand : Command {
		InnerSchedulerControl innerControl;
		public abstract SchedulerMenuItemId MenuId { get; }
		protected internal abstract SchedulerStringId MenuCaptionStringId { get; }
		protected internal abstract SchedulerStringId DescriptionStringId { get; }
		/// <summary>
		/// Validation runs in three steps: the target must be non-null, must also implement
		/// IInnerSchedulerCommandTarget, and must expose a non-null inner control, each failure
		/// going to Exceptions.ThrowArgumentException.
		/// </summary>
		protected SchedulerCommand(ISchedulerCommandTarget target) {
			if (target == null)
				Exceptions.ThrowArgumentException("target", target);
			IInnerSchedulerCommandTarget actualTarget = target as IInnerSchedulerCommandTarget;
			if (actualTarget == null)
				Exceptions.ThrowArgumentException("actualTarget", actualTarget);
			this.innerControl = actualTarget.InnerSchedulerControl;
			if (innerControl == null)
				Exceptions.ThrowArgumentException("control", innerControl);
		}
		/// <summary>
		/// Services requested through the base Command are resolved against the inner control.
		/// </summary>
		protected override IServiceProvider ServiceProvider {
			get { return innerControl; }
		}
		protected internal InnerSchedulerControl InnerControl { get { return innerControl; } }
		public override string MenuCaption { get { return SchedulerLocalizer.GetString(MenuCaptionStringId); } }
		public override string Description { get { return SchedulerLocalizer.GetString(DescriptionStringId); } }
		protected internal virtual string ImageName { get { return String.Empty; } }
		protected internal virtual string Parameters { get { return String.Empty; } }
		/// <summary>
		/// With the default empty ImageName this returns null without touching resources;
		/// overriding ImageName turns on the resource lookup.
		/// </summary>
		public override Image Image {
			get {
				if (string.IsNullOrEmpty(ImageName))
					return null;
				return LoadImage();
			}
		}
		public override Image LargeImage {
			get {
				if (string.IsNullOrEmpty(ImageName))
					return null;
				return LoadLargeImage();
			}
		}
		/// <summary>
		/// Assembly.GetExecutingAssembly refers to the assembly containing this method, not the
		/// subclass's assembly, so images are looked up there.
		/// </summary>
		protected internal virtual Image LoadImage() {
			return ResourceImageLoader.LoadSmallImage(ImageName, Assembly.GetExecutingAssembly());
		}
		protected internal virtual Image LoadLargeImage() {
			return ResourceImageLoader.LoadLargeImage(ImageName, Assembly.GetExecutingAssembly());
		}
	}
	public abstract class SchedulerMenuItemSimpleCommand : SchedulerCommand {
		protected internal abstract void ExecuteCore();
		protected SchedulerMenuItemSimpleCommand(ISchedulerCommandTarget target)
			: base(target) {
		}
		/// <summary>
		/// The state argument is not consulted; execution goes straight to ExecuteCore.
		/// </summary>
		public override void ForceExecute(ICommandUIState state) {
			ExecuteCore();
		}
	}
}
