/*
 * Builds a ribbon detail-view window on top of RibbonFormTemplateBase: the designer part creates
 * the ribbon, the status bar and a fill-docked panel, and the template-info constructor then
 * builds the ribbon and its action containers around that panel. No navigation bar is used. The
 * parameterless constructor only lays out the controls.
 */
using System.Windows.Forms;
using DevExpress.XtraBars.Ribbon;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraBars;
using DevExpress.ExpressApp.Utils;
using DevExpress.ExpressApp.Templates;
using DevExpress.ExpressApp.Win.SystemModule;
using DevExpress.XtraNavBar;
using DevExpress.XtraEditors;
using DevExpress.Utils.Menu;
using DevExpress.ExpressApp.Win.Core;
using DevExpress.ExpressApp.Win.Templates;
using DevExpress.Utils;

namespace DevExpress.ExpressApp.RibbonUI.Win.Templates {
	public partial class RibbonDetailViewForm: RibbonFormTemplateBase {
		protected DevExpress.XtraBars.Ribbon.RibbonControl ribbonControl;
		protected DevExpress.XtraBars.Ribbon.RibbonStatusBar ribbonStatusBar;
		protected PanelControl viewSitePanel;
		public RibbonDetailViewForm() {
			InitializeComponent();
		}
		/// <summary>
		/// InitializeComponent has to run before Initialize, because Initialize reads Ribbon and
		/// receives viewSitePanel, both of which are assigned in the designer code.
		/// </summary>
		public RibbonDetailViewForm(TemplateInfoNodeWrapper ribbonTemplateInfo)
			: base(ribbonTemplateInfo) {
			InitializeComponent();
			// These five IDs go to ContextActionsMenu as the containers of the view's popup menu,
			// and null means there is no navigation bar.
			Initialize(new string[] {"ObjectsCreation", "RecordEdit", "View", "Print", "Export"}, viewSitePanel, null);
		}
		public RibbonControl RibbonControl {
			get { return ribbonControl; }
		}
	}
}
