/*
 * Builds the ribbon main window from its designer layout. When given template info, it also
 * initializes the window with the action container names, the view site panel and the navigation
 * bar control. It adds a navigation container on the navigation bar to the base containers. It
 * shows or hides the navigation bar by collapsing the split container's first panel, raising
 * NavigationBarVisibleChanged on each real change.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using DevExpress.ExpressApp.Templates;
using DevExpress.ExpressApp.Win.Templates.ActionContainers;
using DevExpress.XtraBars.Ribbon;
using DevExpress.XtraEditors;
using DevExpress.XtraNavBar;

namespace DevExpress.ExpressApp.RibbonUI.Win.Templates {
	/// <summary>
	/// The main window's ribbon form: the ribbon, the navigation bar beside the view site and the
	/// status bar. The navigation bar takes the navigation action and can be hidden.
	/// </summary>
	public partial class RibbonMainForm : RibbonFormTemplateBase, INavigationBarVisibilitySupport {
		protected DevExpress.XtraBars.Ribbon.RibbonControl ribbonControl;
		protected DevExpress.XtraBars.Ribbon.RibbonStatusBar ribbonStatusBar;
		protected SplitContainer splitContainer;
		protected NavBarControl navBarControl;
		protected PanelControl viewSitePanel;
		public RibbonMainForm() {
			InitializeComponent();
		}
		public RibbonMainForm(TemplateInfoNodeWrapper ribbonTemplateInfo)
			: base(ribbonTemplateInfo) {
			InitializeComponent();
			Initialize(new string[] { "ObjectsCreation", "RecordEdit", "View", "Print", "Export" }, viewSitePanel, navBarControl);
		}
		protected override List<IActionContainer> CreateActionContainers() {
			List<IActionContainer> result = base.CreateActionContainers();
			result.Add(new NavBarNavigationContainer(NavBar));
			return result;
		}
		public RibbonControl RibbonControl {
			get { return ribbonControl; }
		}
		public bool NavigationBarVisible {
			get { return !splitContainer.Panel1Collapsed; }
			set {
				// Visible means not collapsed, so equal values signal a change. For example,
				// hiding a shown bar sets Panel1Collapsed from false to true and raises the event,
				// while setting the current state does nothing.
				if(splitContainer.Panel1Collapsed == value) {
					splitContainer.Panel1Collapsed = !value;
					if(NavigationBarVisibleChanged != null) {
						NavigationBarVisibleChanged(this, EventArgs.Empty);
					}
				}
			}
		}
		public event EventHandler NavigationBarVisibleChanged;
	}
}
