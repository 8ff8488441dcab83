using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.ExpressApp.Templates;
using DevExpress.ExpressApp.Win.Templates.ActionContainers;
using DevExpress.XtraBars;
using DevExpress.XtraEditors;
using DevExpress.XtraNavBar;

namespace DevExpress.ExpressApp.Win.Templates {
	// A window's form: a tool bar whose containers take actions by category, a site for the view,
	// a status bar; the main form adds the navigation bar.
	public class XafFormBase : Form, IWindowTemplate, IViewSiteTemplate, IBarManagerHolder {
		public static readonly string[] ToolbarContainerIds = { "ObjectsCreation", "Save", "Edit", "RecordEdit", "OpenObject", "View", "RecordsNavigation", "Reports", "Export", "Search", "Filters", "Tools", "Options", "Diagnostic", "Close", "Unspecified" };
		private readonly BarManager barManager = new BarManager();
		private readonly Bar toolbar;
		private readonly Bar statusBar;
		private readonly BarStaticItem statusItem = new BarStaticItem();
		private readonly PanelControl viewSite = new PanelControl();
		private readonly List<IActionContainer> containers = new List<IActionContainer>();
		private readonly DefaultBarActionItemsFactory factory;
		private IActionContainer defaultContainer;
		private View view;
		public XafFormBase() {
			Size = new Size(800, 560);
			StartPosition = FormStartPosition.WindowsDefaultLocation;
			factory = new DefaultBarActionItemsFactory(barManager);
			toolbar = new Bar(barManager, "Main Toolbar");
			statusBar = new Bar(barManager, "Status Bar");
			statusBar.IsStatusBar = true;
			statusItem.Manager = barManager;
			statusBar.AddItem(statusItem);
			viewSite.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
			viewSite.Dock = DockStyle.Fill;
			viewSite.Name = "viewSite";
			foreach(string id in ToolbarContainerIds) {
				BarActionContainer container = new BarActionContainer(id, toolbar, factory);
				containers.Add(container);
				if(id == "Unspecified") {
					defaultContainer = container;
				}
			}
		}
		// Docks the view site, then the bars; a descendant adds its own panes between.
		protected void InitializeLayout(Control viewSiteParent, Control fillControl) {
			viewSiteParent.Controls.Add(viewSite);
			if(fillControl != viewSite) {
				Controls.Add(fillControl);
			}
			barManager.Form = this;
			fillControl.BringToFront();
		}
		protected void AddContainer(IActionContainer container) {
			containers.Add(container);
		}
		public BarManager BarManager {
			get { return barManager; }
		}
		public Bar Toolbar {
			get { return toolbar; }
		}
		public object ViewSiteControl {
			get { return viewSite; }
		}
		public View View {
			get { return view; }
		}
		public IActionContainer DefaultContainer {
			get { return defaultContainer; }
		}
		public ICollection<IActionContainer> GetContainers() {
			return containers.AsReadOnly();
		}
		public IActionContainer FindContainer(string id) {
			return containers.Find(delegate(IActionContainer container) { return container.ContainerId == id; });
		}
		public virtual void SetView(View view) {
			this.view = view;
			viewSite.SuspendLayout();
			viewSite.Controls.Clear();
			if(view != null) {
				view.CreateControls();
				Control control = (Control)view.Control;
				control.Dock = DockStyle.Fill;
				viewSite.Controls.Add(control);
				SetCaption(view.Caption);
			}
			viewSite.ResumeLayout();
		}
		public bool IsSizeable {
			get { return FormBorderStyle == FormBorderStyle.Sizable; }
			set { FormBorderStyle = value ? FormBorderStyle.Sizable : FormBorderStyle.FixedDialog; }
		}
		public void SetCaption(string caption) {
			Text = caption;
		}
		public void SetStatus(ICollection<string> statusMessages) {
			statusItem.Caption = string.Join("  ", new List<string>(statusMessages).ToArray());
		}
		protected override void Dispose(bool disposing) {
			if(disposing) {
				factory.Dispose();
				barManager.Dispose();
			}
			base.Dispose(disposing);
		}
	}
	public class MainForm : XafFormBase {
		private readonly NavBarControl navigationBar = new NavBarControl();
		private readonly SplitContainer splitContainer = new SplitContainer();
		public MainForm() {
			Name = "MainForm";
			splitContainer.Dock = DockStyle.Fill;
			splitContainer.FixedPanel = FixedPanel.Panel1;
			navigationBar.Dock = DockStyle.Fill;
			navigationBar.Name = "navigationBar";
			splitContainer.Panel1.Controls.Add(navigationBar);
			InitializeLayout(splitContainer.Panel2, splitContainer);
			splitContainer.SplitterDistance = 180;
			AddContainer(new NavBarNavigationContainer(navigationBar));
		}
		public NavBarControl NavigationBar {
			get { return navigationBar; }
		}
		public override void SetView(View view) {
			base.SetView(view);
			SetCaption(view != null ? view.Caption + " - " + (view.Application != null ? view.Application.Title : string.Empty) : string.Empty);
		}
	}
	public class DetailViewForm : XafFormBase {
		public DetailViewForm() {
			Name = "DetailViewForm";
			InitializeLayout(this, (Control)ViewSiteControl);
		}
	}
	public interface IFrameTemplateFactory {
		IFrameTemplate CreateApplicationWindowTemplate();
		IFrameTemplate CreateViewTemplate();
	}
	public class DefaultFrameTemplateFactory : IFrameTemplateFactory {
		public DefaultFrameTemplateFactory() { }
		public virtual IFrameTemplate CreateApplicationWindowTemplate() {
			return new MainForm();
		}
		public virtual IFrameTemplate CreateViewTemplate() {
			return new DetailViewForm();
		}
	}
}
