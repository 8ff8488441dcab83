/*
 * Builds the WinForms windows that host views. The base form has a bar manager, a tool bar with
 * one bar container per action category, a context menu, a view site panel and a status bar.
 * SetView swaps the view's control into the site, follows its caption and hides the tool bar for
 * types marked to suppress it. Derived forms call InitializeLayout in their constructors; the main
 * form puts the site beside a navigation bar and adds a navigation container. A factory supplies
 * both forms, and form state and bounds go through the model.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.ExpressApp.Templates;
using DevExpress.ExpressApp.Win.Controls;
using DevExpress.ExpressApp.Win.Core;
using DevExpress.ExpressApp.Win.Templates.ActionContainers;
using DevExpress.XtraBars;
using DevExpress.XtraEditors;
using DevExpress.XtraNavBar;

namespace DevExpress.ExpressApp.Win.Templates {
	// A window's form: a tool bar whose containers take actions by category, a site for the view,
	// a status bar; the main form adds the navigation bar.
	public class XafFormBase : Form, IWindowTemplate, IViewSiteTemplate, IBarManagerHolder, ISupportStoreSettings {
		/// <summary>
		/// One tool bar container is made for each ID, in this order and all on the same bar. The
		/// Unspecified one also becomes the default container.
		/// </summary>
		public static readonly string[] ToolbarContainerIds = { "ObjectsCreation", "Save", "Edit", "RecordEdit", "OpenObject", "View", "RecordsNavigation", "Reports", "Export", "Search", "Filters", "Tools", "Options", "Diagnostic", "Close", "PopupActions", "Unspecified" };
		private readonly BarManager barManager = new BarManager();
		private readonly Bar toolbar;
		private readonly Bar statusBar;
		private readonly BarStaticItem statusItem = new BarStaticItem();
		private readonly ViewSitePanel viewSite = new ViewSitePanel();
		private readonly List<IActionContainer> containers = new List<IActionContainer>();
		private readonly DefaultBarActionItemsFactory factory;
		private IActionContainer defaultContainer;
		private View view;
		public XafFormBase() {
			Size = new Size(800, 560);
			StartPosition = FormStartPosition.WindowsDefaultLocation;
			// The factory, both bars, the status item and every bar container are created against
			// this form's single bar manager.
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
			// Context menu containers are appended after the tool bar ones. Four IDs exist in both
			// lists, and FindContainer returns the first match, so FindContainer("Edit") yields
			// the tool bar container, not the menu's.
			contextMenu = new ContextActionsMenu(this, ContextMenuContainerIds);
			containers.AddRange(contextMenu.Containers);
		}
		// The actions a view's context menu offers.
		public static readonly string[] ContextMenuContainerIds = { "OpenObject", "ObjectsCreation", "Edit", "RecordEdit" };
		private readonly ContextActionsMenu contextMenu;
		// Docks the view site, then the bars; a descendant adds its own panes between.
		protected void InitializeLayout(Control viewSiteParent, Control fillControl) {
			viewSiteParent.Controls.Add(viewSite);
			if(fillControl != viewSite) {
				Controls.Add(fillControl);
			}
			barManager.Form = this;
			fillControl.BringToFront();
		}
		/// <summary>
		/// Lets a derived form add containers after the built-in ones, such as the main form's
		/// navigation container.
		/// </summary>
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
			// Returns the first container with this ID, or null when none matches.
			return containers.Find(delegate(IActionContainer container) { return container.ContainerId == id; });
		}
		private void View_CaptionChanged(object sender, EventArgs e) {
			UpdateCaption();
		}
		protected virtual void UpdateCaption() {
			SetCaption(view != null ? view.Caption : string.Empty);
		}
		/// <summary>
		/// The caption handler is moved only when the view changes, so setting the same view again
		/// does not subscribe twice. The site is cleared and refilled under SuspendLayout so the
		/// swap lays out once. With a null view the site stays empty, while the caption and tool
		/// bar visibility keep their last values.
		/// </summary>
		public virtual void SetView(View view) {
			if(this.view != null && this.view != view) {
				this.view.CaptionChanged -= View_CaptionChanged;
			}
			if(view != null && this.view != view) {
				view.CaptionChanged += View_CaptionChanged;
			}
			this.view = view;
			viewSite.SuspendLayout();
			viewSite.Controls.Clear();
			if(view != null) {
				view.CreateControls();
				Control control = (Control)view.Control;
				control.Dock = DockStyle.Fill;
				viewSite.Controls.Add(control);
				contextMenu.CreateControls(view);
				UpdateCaption();
				// The tool bar shows when the view has no type info, or when its type carries no
				// SuppressToolBarAttribute.
				toolbar.Visible = view.ObjectTypeInfo == null || view.ObjectTypeInfo.FindAttribute<DevExpress.ExpressApp.SystemModule.SuppressToolBarAttribute>() == null;
			}
			viewSite.ResumeLayout();
		}
		public bool IsSizeable {
			get { return FormBorderStyle == FormBorderStyle.Sizable; }
			// Setting false switches to FixedDialog. The getter reads true only for Sizable, so
			// any other border style reads false.
			set { FormBorderStyle = value ? FormBorderStyle.Sizable : FormBorderStyle.FixedDialog; }
		}
		private DictionaryNode settingsNode;
		// The form's state and bounds are kept in the model, per template.
		public void SetSettings(DictionaryNode settingsNode) {
			this.settingsNode = settingsNode;
			ReloadSettings();
		}
		/// <summary>
		/// Does nothing until SetSettings supplies a node. The state is kept under that node's
		/// FormState child.
		/// </summary>
		public void ReloadSettings() {
			if(settingsNode != null) {
				new FormStateAndBoundsManager().Load(this, new SettingsStorageOnDictionary(settingsNode.GetChildNode("FormState")));
			}
		}
		public void SaveSettings() {
			if(settingsNode != null) {
				new FormStateAndBoundsManager().Save(this, new SettingsStorageOnDictionary(settingsNode.GetChildNode("FormState")));
			}
		}
		public void SetCaption(string caption) {
			Text = caption;
		}
		public void SetStatus(ICollection<string> statusMessages) {
			// Joins the messages with two spaces, so "Saved" and "3 items" give "Saved  3 items".
			// An empty collection clears the caption.
			statusItem.Caption = string.Join("  ", new List<string>(statusMessages).ToArray());
		}
		protected override void Dispose(bool disposing) {
			if(disposing) {
				// None of these three is added to Controls, so they are disposed here explicitly.
				factory.Dispose();
				barManager.Dispose();
				contextMenu.Dispose();
			}
			base.Dispose(disposing);
		}
	}
	/// <summary>
	/// Main window: a navigation bar in the left panel of a split container, with the view site in
	/// the right panel.
	/// </summary>
	public class MainForm : XafFormBase {
		private readonly NavBarControl navigationBar = new NavBarControl();
		private readonly SplitContainer splitContainer = new SplitContainer();
		public MainForm() {
			Name = "MainForm";
			splitContainer.Dock = DockStyle.Fill;
			// Fixing Panel1 keeps the navigation bar's width when the form is resized. Its
			// starting width is 180 pixels.
			splitContainer.FixedPanel = FixedPanel.Panel1;
			navigationBar.Dock = DockStyle.Fill;
			navigationBar.Name = "navigationBar";
			splitContainer.Panel1.Controls.Add(navigationBar);
			InitializeLayout(splitContainer.Panel2, splitContainer);
			splitContainer.SplitterDistance = 180;
			// The navigation container is placed after the tool bar and context menu containers.
			AddContainer(new NavBarNavigationContainer(navigationBar));
		}
		public NavBarControl NavigationBar {
			get { return navigationBar; }
		}
		protected override void UpdateCaption() {
			// Adds the application title. A view "Contacts" in application "Sales" gives "Contacts
			// - Sales"; without an application it gives "Contacts - ", and without a view the
			// caption is empty.
			SetCaption(View != null ? View.Caption + " - " + (View.Application != null ? View.Application.Title : string.Empty) : string.Empty);
		}
	}
	public class DetailViewForm : XafFormBase {
		public DetailViewForm() {
			Name = "DetailViewForm";
			// The view site itself fills the form, so no other pane sits between it and the bars.
			InitializeLayout(this, (Control)ViewSiteControl);
		}
	}
}
namespace DevExpress.ExpressApp.Win {
	using DevExpress.ExpressApp.Win.Templates;
	public interface IFrameTemplateFactory {
		IFrameTemplate CreateApplicationWindowTemplate();
		IFrameTemplate CreateViewTemplate();
	}
	// The main form with navigation and the detail view form.
	public class DefaultFrameTemplateFactory : IFrameTemplateFactory {
		public DefaultFrameTemplateFactory() { }
		/// <summary>
		/// The explicit interface methods forward to these protected virtual ones. A subclass
		/// changes which forms get built by overriding these methods.
		/// </summary>
		protected virtual IFrameTemplate CreateApplicationWindowTemplate() {
			return new MainForm();
		}
		protected virtual IFrameTemplate CreateViewTemplate() {
			return new DetailViewForm();
		}
		IFrameTemplate IFrameTemplateFactory.CreateApplicationWindowTemplate() {
			return CreateApplicationWindowTemplate();
		}
		IFrameTemplate IFrameTemplateFactory.CreateViewTemplate() {
			return CreateViewTemplate();
		}
	}
}
namespace DevExpress.ExpressApp.Win.Controls {
	// The panel of a form that holds the view's control.
	public class ViewSitePanel : PanelControl {
		public ViewSitePanel() {
			BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
		}
	}
}
