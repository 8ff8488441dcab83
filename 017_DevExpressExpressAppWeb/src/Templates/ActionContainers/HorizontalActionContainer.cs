/*
 * Declares container and item classes marked Obsolete that only preset behavior already on their
 * base types. HorizontalActionContainer fixes the orientation of ActionContainerBase to
 * horizontal. WrappedHorizontalActionContainer inherits that setting unchanged.
 * HorizontalParametrizedActionItem passes its action straight to ParametrizedActionItem.
 */
using System;
using System.Web.UI.WebControls;
using DevExpress.ExpressApp.Actions;
using DevExpress.ExpressApp.Templates;
using System.Drawing;
using System.ComponentModel;
using DevExpress.Utils;
using DevExpress.ExpressApp.Model;

namespace DevExpress.ExpressApp.Web.Templates.ActionContainers {
	[Obsolete("Use WebActionContainer with the 'Orientation' property set to the 'Horizontal' value instead."), ToolboxItem(false)]
	[ToolboxTabName("DX.9.1: XAF Action Containers")]
	[ToolboxBitmap(typeof(WebApplication), "Resources.ActionContainers.HorizontalActionContainer.bmp")]
	public class HorizontalActionContainer : ActionContainerBase {
		public HorizontalActionContainer() {
		   // Set in the constructor, so every instance starts horizontal, including the wrapped
		   // subclass, whose constructor runs this first.
		   Orientation = ActionContainerOrientation.Horizontal;
		}
	}
	[Obsolete("Use WebActionContainer with the 'Wrapped' property set to the 'True' value instead."), ToolboxItem(false)]
	[ToolboxTabName("DX.9.1: XAF Action Containers")]
	[ToolboxBitmap(typeof(WebApplication), "Resources.ActionContainers.WrappedHorizontalActionContainer.bmp")]
	public class WrappedHorizontalActionContainer : HorizontalActionContainer {
		/// <summary>
		/// Adds no state or behavior of its own, so it renders exactly like its horizontal base.
		/// </summary>
		public WrappedHorizontalActionContainer() {
		}
	}
}

namespace DevExpress.ExpressApp.Web.Templates.ActionContainers {
	[Obsolete("Use the 'ParametrizedActionItem' class instead.")]
	public class HorizontalParametrizedActionItem : ParametrizedActionItem {
		/// <summary>
		/// Forwards the action to the base, which builds the editor-and-button control and wires
		/// the click to executing the action.
		/// </summary>
		public HorizontalParametrizedActionItem(ParametrizedAction action)
			: base(action) {
		}
	}
}
