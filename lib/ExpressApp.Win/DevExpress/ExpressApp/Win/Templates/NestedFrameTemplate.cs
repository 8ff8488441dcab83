/*
 * Hosts a nested view in a 180-pixel-high panel that has its own bar manager and one tool bar
 * holding a bar container for each of five action categories. SetView replaces the view control in
 * the site. Disposing the panel also releases the factory and the bar manager.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using DevExpress.ExpressApp.Templates;
using DevExpress.ExpressApp.Win.Controls;
using DevExpress.ExpressApp.Win.Templates.ActionContainers;
using DevExpress.XtraBars;
using DevExpress.XtraEditors;

namespace DevExpress.ExpressApp.Win.Templates {
	// The template of a nested list inside a detail view: a small tool bar over the list.
	public class NestedFrameTemplate : PanelControl, IFrameTemplate, IBarManagerHolder {
		public static readonly string[] ContainerIds = { "ObjectsCreation", "Link", "Unlink", "Edit", "OpenObject" };
		private readonly BarManager barManager = new BarManager();
		private readonly ViewSitePanel viewSite = new ViewSitePanel();
		private readonly List<IActionContainer> containers = new List<IActionContainer>();
		private readonly DefaultBarActionItemsFactory factory;
		public NestedFrameTemplate() {
			Height = 180;
			factory = new DefaultBarActionItemsFactory(barManager);
			Bar toolbar = new Bar(barManager, "Nested Toolbar");
			foreach(string id in ContainerIds) {
				containers.Add(new BarActionContainer(id, toolbar, factory));
			}
			viewSite.Dock = DockStyle.Fill;
			Controls.Add(viewSite);
			// The bars are bound before viewSite is brought to the front, so the view is docked
			// last and fills the space under the tool bar.
			barManager.Form = this;
			viewSite.BringToFront();
		}
		public BarManager BarManager {
			get { return barManager; }
		}
		public IActionContainer DefaultContainer {
			// There is no default container; only the five IDs in ContainerIds have containers
			// here.
			get { return null; }
		}
		public ICollection<IActionContainer> GetContainers() {
			return containers.AsReadOnly();
		}
		/// <summary>
		/// Unlike the form templates, this neither follows the view's caption nor suspends layout.
		/// A null view just empties the site.
		/// </summary>
		public void SetView(View view) {
			viewSite.Controls.Clear();
			if(view != null) {
				view.CreateControls();
				Control control = (Control)view.Control;
				control.Dock = DockStyle.Fill;
				viewSite.Controls.Add(control);
			}
		}
		protected override void Dispose(bool disposing) {
			if(disposing) {
				factory.Dispose();
				barManager.Dispose();
			}
			base.Dispose(disposing);
		}
	}
}
