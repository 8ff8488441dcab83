using System;
using System.Collections.Generic;
using System.Web.UI;
using System.Web.UI.WebControls;
using DevExpress.ExpressApp.Templates;
using DevExpress.ExpressApp.Web.Templates.ActionContainers;

namespace DevExpress.ExpressApp.Web {
	/// <summary>
	/// The template of a nested frame (a collection's list view inside a detail view): a toolbar
	/// with the frame's actions above the view's control.
	/// </summary>
	public class NestedFrameTemplate : WebControl, IFrameTemplate, INamingContainer {
		readonly Frame frame;
		readonly ActionContainerHolder holder = new ActionContainerHolder();
		readonly WebActionContainer toolbar = new WebActionContainer();
		readonly PlaceHolder viewSite = new PlaceHolder();
		public NestedFrameTemplate(Frame frame) : base(HtmlTextWriterTag.Div) {
			this.frame = frame;
			CssClass = "NestedFrame";
			holder.ID = "Toolbar";
			toolbar.ContainerId = "RecordEdit";
			holder.ChildActionContainers.Add(toolbar);
			Controls.Add(holder);
			viewSite.ID = "View";
			Controls.Add(viewSite);
		}
		/// <summary>
		/// The toolbar's controls are made when the frame's controls are, so that a postback finds
		/// its buttons.
		/// </summary>
		protected override void OnInit(EventArgs e) {
			base.OnInit(e);
			holder.FindControl("ContainerControl");
		}
		public IActionContainer DefaultContainer {
			get { return toolbar; }
		}
		public ICollection<IActionContainer> GetContainers() {
			return new IActionContainer[] { toolbar };
		}
		public void SetView(View view) {
			viewSite.Controls.Clear();
			if(view != null) {
				view.CreateControls();
				viewSite.Controls.Add((Control)view.Control);
			}
		}
	}
}
