/*
 * Shows a simple action as a button that runs the action on the server when clicked. The button's
 * state is exposed to unit tests through explicit interface properties. Visibility, enabled state,
 * caption and tooltip are read straight from the button, and the caption counts as visible only
 * when its text is non-empty.
 */
using System.Security.Permissions;

using DevExpress.ExpressApp.Utils;
using DevExpress.Utils;
using DevExpress.ExpressApp.Actions;
using DevExpress.ExpressApp.Templates;
using DevExpress.ExpressApp.Web;
using System.Web.UI;
using System;
using DevExpress.Web.ASPxEditors;
using DevExpress.ExpressApp.Web.TestScripts;
using DevExpress.ExpressApp.UnitTesting;

namespace DevExpress.ExpressApp.Web.Templates.ActionContainers {
	public class SimpleActionItem : ButtonActionItem, ISimpleActionItemUnitTestable {
		public SimpleActionItem(SimpleAction action)
			: base(action) {
			Button.Click += new EventHandler(Button_Click);
		}
		/// <summary>
		/// Runs the action through DoExecute during the postback that the button click raises.
		/// </summary>
		private void Button_Click(object sender, EventArgs e) {
			((SimpleAction)Action).DoExecute();
		}
		/// <summary>
		/// Removing a new delegate works because delegate removal compares target and method, not
		/// the delegate reference.
		/// </summary>
		public override void Dispose() {
			try {
				if(Button != null) {
					Button.Click -= new EventHandler(Button_Click);
				}
			} finally {
				base.Dispose();
			}
		}
		bool IActionBaseItemUnitTestable.ControlVisible {
			get { return Button.Visible; }
		}
		bool IActionBaseItemUnitTestable.ControlEnabled {
			// Reports the client-side ClientEnabled flag rather than the server Enabled property.
			get { return Button.ClientEnabled; }
		}
		string IActionBaseItemUnitTestable.ControlCaption {
			get { return Button.Text; }
		}
		string IActionBaseItemUnitTestable.ControlToolTip {
			get { return Button.ToolTip; }
		}
		bool IActionBaseItemUnitTestable.ImageVisible {
			// The image counts as visible whenever the button's image is not empty.
			get { return !Button.Image.IsEmpty; }
		}
		bool IActionBaseItemUnitTestable.CaptionVisible {
			get { return !string.IsNullOrEmpty(Button.Text); }
		}
	}
}
