/*
 * Holds the display enums and the base of an action's visual item. ActionBaseItem subscribes to
 * its action's Changed event in the constructor and maps each kind of change onto abstract setters
 * that a concrete control implements. SynchronizeWithAction pushes the whole state at once, and
 * Dispose cuts the link. The paint style merger resolves an action's own style against its
 * container's style. The unit-testing interfaces expose what the control currently shows.
 */
using System;
using System.Collections.Generic;
using DevExpress.ExpressApp.Actions;
using DevExpress.ExpressApp.Utils;

namespace DevExpress.ExpressApp.Templates {
	public enum ActionItemPaintStyle { Default, Caption, Image, CaptionAndImage }
	public enum ActionContainerOrientation { Horizontal, Vertical }
	public enum ActionContainerStyle { Buttons, Links, ToolBar }
	/// <summary>
	/// A list editor's row menu: it takes the selection-dependent actions of the template's
	/// containers.
	/// </summary>
	public interface IContextMenuTemplate {
		void CreateActionItems(IFrameTemplate parent, ListView context, ICollection<IActionContainer> contextContainers);
	}
	public static class ActionItemPaintStyleMerger {
		/// <summary>
		/// The action's own style wins over its container's unless it is Default.
		/// </summary>
		public static ActionItemPaintStyle Merge(ActionItemPaintStyle parentPaintStyle, ActionItemPaintStyle paintStyle) {
			// Example: Merge(Caption, Default) gives Caption, and Merge(Caption, Image) gives
			// Image.
			return paintStyle == ActionItemPaintStyle.Default ? parentPaintStyle : paintStyle;
		}
	}
	/// <summary>
	/// The control of one action in a container: shows the action's caption, image, tool tip,
	/// visibility and enabled state and follows its changes.
	/// </summary>
	public abstract class ActionBaseItem : IDisposable {
		ActionBase action;
		/// <summary>
		/// A null action is accepted. Such an item subscribes to nothing, reports IsVisible false,
		/// and ignores SynchronizeWithAction.
		/// </summary>
		protected ActionBaseItem(ActionBase action) {
			this.action = action;
			if(action != null) {
				action.Changed += Action_Changed;
			}
		}
		void Action_Changed(object sender, ActionChangedEventArgs e) {
			// Active and Enabled changes both refresh visibility and enabled state together. An
			// ImageName change also re-sets the caption through the paint-style method. Change
			// types not listed here, such as a shortcut change, update nothing.
			switch(e.ChangedPropertyType) {
				case ActionChangedType.Active:
				case ActionChangedType.Enabled:
					SetVisible(IsVisible);
					SetEnabled(action.Enabled.ResultValue);
					break;
				case ActionChangedType.Caption:
					SetCaption(action.Caption);
					break;
				case ActionChangedType.ToolTip:
					SetToolTip(action.ToolTip);
					break;
				case ActionChangedType.ImageName:
					SynchronizeWithActionPaintStyleDependentProperties();
					break;
				case ActionChangedType.ConfirmationMessage:
					SetConfirmationMessage(action.ConfirmationMessage);
					break;
			}
		}
		public ActionBase Action {
			get { return action; }
		}
		public virtual bool IsVisible {
			get { return action != null && action.Active.ResultValue; }
		}
		protected abstract void SetCaption(string caption);
		protected abstract void SetConfirmationMessage(string message);
		protected abstract void SetEnabled(bool enabled);
		protected abstract void SetImage(ImageInfo imageInfo);
		protected abstract void SetLargeImage(ImageInfo imageInfo);
		protected abstract void SetPaintStyle(ActionItemPaintStyle paintStyle);
		protected abstract void SetShortcut(string shortcutString);
		protected abstract void SetToolTip(string toolTip);
		protected abstract void SetVisible(bool visible);
		protected virtual void SynchronizeWithActionPaintStyleDependentProperties() {
			SetCaption(action.Caption);
			// When the action has no image, both the small and the large image are set to
			// ImageInfo.Empty, not left as they were.
			SetImage(action.HasImage ? ImageLoader.Instance.GetImageInfo(action.ImageName) : ImageInfo.Empty);
			SetLargeImage(action.HasImage ? ImageLoader.Instance.GetLargeImageInfo(action.ImageName) : ImageInfo.Empty);
		}
		protected virtual void SynchronizeWithActionCore() {
			// The paint style is set before the caption and images that depend on it, and
			// visibility is applied last, after every other property is in place.
			SetPaintStyle(action.Info.PaintStyle);
			SynchronizeWithActionPaintStyleDependentProperties();
			SetToolTip(action.ToolTip);
			SetShortcut(action.Shortcut);
			SetConfirmationMessage(action.ConfirmationMessage);
			SetEnabled(action.Enabled.ResultValue);
			SetVisible(IsVisible);
		}
		/// <summary>
		/// The constructor only subscribes to changes, so a new item shows none of the action's
		/// state until this is called.
		/// </summary>
		public void SynchronizeWithAction() {
			if(action != null) {
				SynchronizeWithActionCore();
			}
		}
		public virtual void Dispose() {
			if(action != null) {
				action.Changed -= Action_Changed;
				// Clearing the field makes later SynchronizeWithAction calls do nothing and
				// IsVisible return false. A second Dispose finds null and returns.
				action = null;
			}
		}
	}
}
namespace DevExpress.ExpressApp.UnitTesting {
	public interface IActionBaseItemUnitTestable {
		bool ControlVisible { get; }
		bool ControlEnabled { get; }
		string ControlCaption { get; }
		string ControlToolTip { get; }
		bool ImageVisible { get; }
		bool CaptionVisible { get; }
	}
	public interface ISimpleActionItemUnitTestable : IActionBaseItemUnitTestable {
	}
}
