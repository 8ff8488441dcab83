/*
 * Base for web property editors that edit text in an ASP.NET TextBox. It masks passwords, posts
 * back immediately when ImmediatePostData is set, and maps ReadOnly to both ReadOnly and Enabled.
 * BreakLinksToControl removes the TextChanged wiring.
 */
using System;
using DevExpress.ExpressApp.Model;
using System.Web.UI.WebControls;
using DevExpress.ExpressApp.Editors;
using DevExpress.ExpressApp.Model.NodeGenerators;
using DevExpress.Persistent.Base;
using DevExpress.ExpressApp.Utils;

namespace DevExpress.ExpressApp.Web.Editors.Standard {
	public abstract class TextBoxPropertyEditor : WebPropertyEditor {
		protected override WebControl CreateEditModeControlCore() {
			WebControl editor = new TextBox();
			((TextBox)editor).AutoPostBack = ImmediatePostData;
			if(IsPassword) {
				((TextBox)editor).TextMode = TextBoxMode.Password;
			}
			((TextBox)editor).TextChanged += new EventHandler(EditValueChangedHandler);
			return editor;
		}
		protected TextBoxPropertyEditor(Type objectType, DictionaryNode info)
			: base(objectType, info) {
		}
		protected override void ReadEditModeValueCore() {
			// Edit mode shows the property's display text, not its raw value.
			Editor.Text = GetPropertyDisplayValue();
		}
		protected override void ApplyReadOnly() {
			if(Editor != null) {
				// Disabling as well as setting ReadOnly stops the box from accepting input or
				// raising TextChanged.
				Editor.ReadOnly = ReadOnly;
				Editor.Enabled = !ReadOnly;
			}
		}
		/// <summary>
		/// Unhooks the handler added in CreateEditModeControlCore before the base class breaks its
		/// own links.
		/// </summary>
		public override void BreakLinksToControl(bool unwireEventsOnly) {
			if(Editor != null) {
				Editor.TextChanged -= new EventHandler(EditValueChangedHandler);
			}
			base.BreakLinksToControl(unwireEventsOnly);
		}
		public new TextBox Editor {
			get { return (TextBox)base.Editor; }
		}
	}
}
