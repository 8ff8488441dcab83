/*
 * Turns a ribbon form into a window that hosts one View inside a site control. Pages, groups and
 * items come from the ribbon template info, and action containers are created for the
 * application's action design plus the context menu. The expected order is: the constructor with
 * template info, then Initialize (called by a subclass after its controls exist), then
 * SetSettings. SetView then swaps view controls in and out of the site. SetSettings resolves and
 * caches the form-state, nav-bar, bar and quick-access-toolbar nodes. ReloadSettings applies those
 * cached nodes to the controls and SaveSettings writes the controls back into them.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.ExpressApp;
using DevExpress.ExpressApp.Core;
using DevExpress.ExpressApp.Utils;
using DevExpress.ExpressApp.Win.Controls;
using DevExpress.ExpressApp.Win.Core;
using DevExpress.ExpressApp.Win.Templates;
using DevExpress.Persistent.Base;
using DevExpress.XtraBars;
using DevExpress.XtraBars.Ribbon;
using DevExpress.XtraNavBar;
using DevExpress.Utils.Localization;
using DevExpress.ExpressApp.Templates;
using Microsoft.Win32;
using System.IO.IsolatedStorage;
using System.Xml.Serialization;
using DevExpress.ExpressApp.Win.SystemModule;
using DevExpress.ExpressApp.NodeWrappers;
using DevExpress.ExpressApp.SystemModule;
using DevExpress.ExpressApp.RibbonUI.Win.Templates.ActionContainers;
using DevExpress.Utils;

namespace DevExpress.ExpressApp.RibbonUI.Win.Templates {
	public class RibbonFormTemplateBase : DevExpress.XtraBars.Ribbon.RibbonForm, IWindowTemplate, IFrameTemplate, IViewSiteTemplate, ISupportStoreSettings, ISupportUpdate, ISupportViewControlAdding, IBarManagerHolder {
		public const string QuickAccessToolbarNodeName = "QuickAccessToolbar";
		private const string QuickAccessToolbarItemNodeName = "Item";
		private const string QuickAccessToolbarActionIDAttributeName = "ActionID";
		private const string QuickAccessToolbarGroupNodeName = "Group";
		private const string QuickAccessToolbarGroupIDAttributeName = "GroupID";
		private NavBarControl navBar;
		private View view;
		private Control viewSite;
		private DictionaryNode templateInfo;
		/// <summary>
		/// This snapshot of the bar layout is taken in ReloadSettings before stored customization
		/// is applied. SaveSettings writes bar customization only when the snapshot exists, and
		/// uses it as the baseline against the current layout.
		/// </summary>
		private DictionaryNode initialXtraBarsCustomization; //used in saveSettings
		private ContextActionsMenu contextMenu;
		private List<IActionContainer> containers;
		private TemplateInfoNodeWrapper ribbonTemplateInfo;
		private RibbonActionRegistrator actionRegistrator;
		private RibbonActionContainer defaultActionContainer;
		private DictionaryNode formStateNode;
		private DictionaryNode navBarStateNode;
		private DictionaryNode barStateNode;
		private DictionaryNode quickAccessToolbarNode;
		protected RibbonActionRegistrator ActionRegistrator {
			get { return actionRegistrator; }
		}
		/// <summary>
		/// Makes one RibbonActionContainer per container in the application's ActionDesign. The one
		/// whose Id matches PredefinedCategory.Unspecified becomes the default, and if several
		/// match, the last one wins. If none matches, an extra Unspecified container is appended,
		/// and the context menu's containers always come last. This needs actionRegistrator and
		/// contextMenu, so it can only run at the end of Initialize.
		/// </summary>
		protected virtual List<IActionContainer> CreateActionContainers() {
			List<IActionContainer> result = new List<IActionContainer>();
			ApplicationNodeWrapper application = new ApplicationNodeWrapper(RibbonTemplateInfo.Node.Dictionary);
			ActionContainersActionsNodeWrapper containersNodeWrapper = new ActionContainersActionsNodeWrapper(application.ActionDesign);
			RibbonActionContainer container;
			foreach(ActionContainerNodeWrapper containerNodeWrapper in containersNodeWrapper.Containers.ActionContainers) {
				container = new RibbonActionContainer(actionRegistrator, containerNodeWrapper.Id);
				result.Add(container);
				if(containerNodeWrapper.Id == PredefinedCategory.Unspecified.ToString()) {
					defaultActionContainer = container;
				}
			}
			if(defaultActionContainer == null) {
				defaultActionContainer = new RibbonActionContainer(actionRegistrator, PredefinedCategory.Unspecified.ToString());
				result.Add(defaultActionContainer);
			}
			result.AddRange(contextMenu.Containers);
			return result;
		}
		/// <summary>
		/// Walks categories, then pages, then groups, then items. Any entry with a negative Index
		/// is skipped together with its whole subtree: for example, a page with Index -1
		/// contributes none of its groups or items. The category with Id "Default" reuses the
		/// ribbon's built-in default category, and every other category is created with its own
		/// caption and color.
		/// </summary>
		protected virtual void BuildRibbon() {
			for(int i = 0; i < RibbonTemplateInfo.PageCategories.Count; i++) {
				if(RibbonTemplateInfo.PageCategories[i].Index >= 0) {
					PageCategoryInfoNodeWrapper pageCategoryNodeWrapper = RibbonTemplateInfo.PageCategories[i];
					RibbonPageCategory ribbonPageCategory;
					if(pageCategoryNodeWrapper.Id == "Default") {
						ribbonPageCategory = Ribbon.DefaultPageCategory;
					}
					else {
						ribbonPageCategory = new RibbonPageCategory(pageCategoryNodeWrapper.Caption, System.Drawing.Color.FromKnownColor(pageCategoryNodeWrapper.Color));
						Ribbon.PageCategories.Add(ribbonPageCategory);
					}
					ribbonPageCategory.Name = pageCategoryNodeWrapper.Id;
					for(int j = 0; j < pageCategoryNodeWrapper.Pages.Count; j++) {
						if(pageCategoryNodeWrapper.Pages[j].Index >= 0) {
							PageInfoNodeWrapper pageNodeWrapper = pageCategoryNodeWrapper.Pages[j];
							RibbonPage page = new RibbonPage(pageNodeWrapper.Caption);
							page.Name = pageNodeWrapper.Id;
							ribbonPageCategory.Pages.Add(page);
							for(int k = 0; k < pageNodeWrapper.PageGroups.Count; k++) {
								if(pageNodeWrapper.PageGroups[k].Index >= 0) {
									PageGroupInfoNodeWrapper pageGroupNodeWrapper = pageNodeWrapper.PageGroups[k];
									RibbonPageGroup pageGroup = new RibbonPageGroup(pageGroupNodeWrapper.Caption);
									pageGroup.ShowCaptionButton = false;
									pageGroup.Name = pageGroupNodeWrapper.Id;
									ImageInfo pageGroupImageInfo = ImageLoader.Instance.GetImageInfo(pageGroupNodeWrapper.ImageName);
									if(!pageGroupImageInfo.IsEmpty) {
										pageGroup.Glyph = pageGroupImageInfo.Image;
									}
									// Groups are added hidden, and this method never makes them
									// visible.
									pageGroup.Visible = false;
									page.Groups.Add(pageGroup);
									for(int n = 0; n < pageGroupNodeWrapper.Items.Count; n++) {
										if(pageGroupNodeWrapper.Items[n].Index >= 0) {
											ItemInfoNodeWrapper itemNodeWrapper = pageGroupNodeWrapper.Items[n];
											// Item creation and linking into the group are left to
											// the registrator.
											ActionRegistrator.RegisterItem(itemNodeWrapper, pageGroup);
										}
									}
								}
							}
						}
					}
				}

			}
		}
		/// <summary>
		/// With a null view, only the site's controls are cleared, and a null site is tolerated.
		/// With a view, the site must be non-null. The view's controls are built and docked to
		/// fill, then swapped into the site while layout is suspended. The finally block resumes
		/// layout even if adding the control or building the context menu throws. Focus moves in
		/// both branches.
		/// </summary>
		protected virtual void SetViewCore(View view) {
			if(view == null) {
				if(viewSite != null) {
					viewSite.Controls.Clear();
				}
			}
			else {
				view.CreateControls();
				Control newViewControl = (Control)view.Control;
				newViewControl.Dock = DockStyle.Fill;
				viewSite.SuspendLayout();
				try {
					viewSite.Controls.Clear();
					if(newViewControl is ISupportUpdate) {
						((ISupportUpdate)newViewControl).BeginUpdate();
					}
					// Handlers run after the old control is removed but before the new one is
					// added.
					if(ViewControlAdding != null) {
						ViewControlAdding(this, EventArgs.Empty);
					}
					viewSite.Controls.Add(newViewControl);
					// The context menu is rebuilt for each view placed in the site.
					contextMenu.CreateControls(view);
					if(newViewControl is ISupportUpdate) {
						((ISupportUpdate)newViewControl).EndUpdate();
					}
				}
				finally {
					viewSite.ResumeLayout();
				}
			}
			MoveFocusToFirstViewControl();
		}
		private void MoveFocusToFirstViewControl() {
			if(viewSite != null) {
				// This searches forward for tab stops only, includes nested children and does not
				// wrap, so it selects the first tab-stop control inside the site.
				viewSite.SelectNextControl(viewSite, true, true, true, false);
			}
		}
		private void view_ControlsCreated(object sender, EventArgs e) {
			// When the current view recreates its controls, this puts the new control into the
			// site. The subscription is made in SetView.
			SetViewCore(view);
		}
		protected DictionaryNode TemplateInfo {
			get { return templateInfo; }
		}
		/// <summary>
		/// Reduces the containers to their ContainerId values and delegates to the string overload.
		/// </summary>
		protected void Initialize(IActionContainer[] viewPopupContainers, Control viewSite, NavBarControl navBar) {
			List<string> viewPopupContainerIds = new List<string>();
			foreach(IActionContainer container in viewPopupContainers) {
				viewPopupContainerIds.Add(container.ContainerId);
			}
			Initialize(viewPopupContainerIds.ToArray(), viewSite, navBar);
		}
		/// <summary>
		/// The order matters here. The registrator needs Ribbon, BuildRibbon registers items
		/// through the registrator, and the context menu must exist before CreateActionContainers
		/// appends its containers. RibbonTemplateInfo must be non-null, which holds only when the
		/// constructor with template info was used.
		/// </summary>
		protected void Initialize(string[] viewPopupContainerIds, Control viewSite, NavBarControl navBar) {
			actionRegistrator = new RibbonActionRegistrator(Ribbon);
			BuildRibbon();
			contextMenu = new ContextActionsMenu(this, viewPopupContainerIds);
			this.viewSite = viewSite;
			this.navBar = navBar;
			containers = CreateActionContainers();
		}
		protected virtual DictionaryNode GetFormStateNode() {
			// The key is the current view's Id, or "Default" when no view is set. Since
			// SetSettings calls this, the view that is current at that moment decides which form
			// state is used.
			return templateInfo.GetChildNode("FormState", "ID", View != null ? View.Id : "Default");
		}
		protected virtual DictionaryNode GetBarCustomizationNode() {
			return templateInfo.GetChildNode("XtraBarsCustomization", "ID", "Default");
		}
		protected virtual DictionaryNode GetQuickAccessToolbarNode() {
			// Unlike the other lookups, this one reads from the ribbon template info rather than
			// from the settings node passed to SetSettings.
			return ribbonTemplateInfo.Node.GetChildNode(QuickAccessToolbarNodeName);
		}
		protected virtual DictionaryNode GetNavBarCustomizationNode() {
			return templateInfo.GetChildNode("NavBarCustomization");
		}
		/// <summary>
		/// SetView(null) both detaches the ControlsCreated handler and clears the site.
		/// base.Dispose runs in finally, so it still runs if any cleanup step throws.
		/// </summary>
		protected override void Dispose(bool disposing) {
			try {
				if(disposing) {
					if(contextMenu != null) {
						contextMenu.Dispose();
						contextMenu = null;
					}
					SetView(null);
					if(BarManager != null) {
						BarManager.Dispose();
					}
					if(viewSite != null) {
						viewSite = null;
					}
				}
			}
			finally {
				base.Dispose(disposing);
			}
		}
		protected override void OnShown(EventArgs e) {
			base.OnShown(e);
			MoveFocusToFirstViewControl();
		}
		/// <summary>
		/// This leaves RibbonTemplateInfo null, and BuildRibbon and CreateActionContainers both
		/// dereference it, so Initialize needs the other constructor.
		/// </summary>
		public RibbonFormTemplateBase() { }
		public RibbonFormTemplateBase(TemplateInfoNodeWrapper ribbonTemplateInfo) {
			this.ribbonTemplateInfo = ribbonTemplateInfo;
		}
		public TemplateInfoNodeWrapper RibbonTemplateInfo {
			get { return ribbonTemplateInfo; }
		}
		public RibbonQuickAccessToolbar QuickAccessToolbar {
			get {
				if(Ribbon == null)
					return null;
				return Ribbon.Toolbar;
			}
		}
		public BarManager BarManager {
			get { return Ribbon.Manager; }
		}
		public NavBarControl NavBar {
			get { return navBar; }
		}
		public View View {
			get { return view; }
		}
		#region ISupportUpdate Members
		/// <summary>
		/// Locks the bar manager first and then each MainMenuItem. EndUpdate releases them in
		/// reverse order: the menu items first, then the manager.
		/// </summary>
		void ISupportUpdate.BeginUpdate() {
			if(BarManager != null) {
				BarManager.BeginUpdate();
				foreach(BarItem barItem in BarManager.Items) {
					MainMenuItem menuItem = barItem as MainMenuItem;
					if (menuItem != null) {
						menuItem.BeginUpdate();
					}
				}
			}
		}
		void ISupportUpdate.EndUpdate() {
			if(BarManager != null) {
				foreach(BarItem barItem in BarManager.Items) {
					MainMenuItem menuItem = barItem as MainMenuItem;
					if (menuItem != null) {
						menuItem.EndUpdate();
					}
				}
				BarManager.EndUpdate();
			}
		}
		#endregion
		/// <summary>
		/// The handler on the previous view is removed before the field is replaced, so an old view
		/// can no longer reach the form. ViewChanged is raised only for a non-null view, and it
		/// fires before that view's controls are in the site.
		/// </summary>
		public virtual void SetView(View view) {
			if(this.view != null) {
				this.view.ControlsCreated -= new EventHandler(view_ControlsCreated);
			}
			this.view = view;
			if(view != null) {
				if(ViewChanged != null) {
					ViewChanged(this, EventArgs.Empty);
				}
				SetViewCore(view);
				SetFormIcon(view);
				this.view.ControlsCreated += new EventHandler(view_ControlsCreated);
			}
			else {
				SetViewCore(null);
			}
		}
		/// <summary>
		/// Prefers the large image for the view's ImageName and falls back to the small one,
		/// wrapping either in a new Bitmap. If neither is found, the previous icon stays.
		/// </summary>
		protected virtual void SetFormIcon(View view) {
			if (view != null && view.Info != null) {
				Image image = ImageLoader.Instance.GetLargeImageInfo(view.Info.GetAttributeValue("ImageName")).Image;
				if (image != null) {
					Ribbon.ApplicationIcon = new Bitmap(image);
				}
				else {
					Image smallImage = ImageLoader.Instance.GetImageInfo(view.Info.GetAttributeValue("ImageName")).Image;
					if (smallImage != null) {
						Ribbon.ApplicationIcon = new Bitmap(smallImage);
					}
				}
			}
		}
		/// <summary>
		/// The four nodes are resolved once and cached here, and ReloadSettings and SaveSettings
		/// later use only the cached nodes.
		/// </summary>
		public virtual void SetSettings(DictionaryNode templateInfo) {
			this.templateInfo = templateInfo;
			formStateNode = GetFormStateNode();
			navBarStateNode = GetNavBarCustomizationNode();
			barStateNode = GetBarCustomizationNode();
			quickAccessToolbarNode = GetQuickAccessToolbarNode();
			ReloadSettings();
		}
		public virtual void ReloadSettings() {
			if(formStateNode != null) {
				new FormStateAndBoundsManager().Load(this, new SettingsStorageOnDictionary(formStateNode));
			}
			if(navBarStateNode != null && navBar != null) {
				XtraNavBarHelper.ApplyCustomization(navBar, navBarStateNode);
			}
			if(barStateNode != null && BarManager != null) {
				// Links are created before the snapshot, presumably so that it covers every item
				// link.
				BarManager.ForceLinkCreate();
				initialXtraBarsCustomization = XtraBarsHelper.Serialize(BarManager);
				XtraBarsHelper.ApplyCustomization(BarManager, barStateNode);
			}
			if (quickAccessToolbarNode != null) {
				ApplyQuickAccessToolbarCustomization(QuickAccessToolbar, quickAccessToolbarNode);
			}
		}
		/// <summary>
		/// Replaces the toolbar links by walking the child nodes in order. An Item node adds the
		/// first ribbon item whose Name equals its ActionID, and a Group node adds the group named
		/// by its GroupID. Unknown IDs, empty ActionIDs and nodes with any other name are skipped.
		/// quickAccessToolbar must be non-null.
		/// </summary>
		private void ApplyQuickAccessToolbarCustomization(RibbonQuickAccessToolbar quickAccessToolbar, DictionaryNode quickAccessToolbarNode) {
			quickAccessToolbar.ItemLinks.Clear();
			foreach (DictionaryNode node in quickAccessToolbarNode.ChildNodes) {
				if (node.Name == QuickAccessToolbarItemNodeName) {
					string actionId = node.GetAttribute(QuickAccessToolbarActionIDAttributeName).Value;
					if (!string.IsNullOrEmpty(actionId)) {
						foreach (BarItem item in quickAccessToolbar.Ribbon.Items) {
							if (item.Name == actionId) {
								quickAccessToolbar.ItemLinks.Add(item);
								break;
							}
						}
					}
				}
				if(node.Name == QuickAccessToolbarGroupNodeName){
					RibbonPageGroup group = quickAccessToolbar.Ribbon.GetGroupByName(node.GetAttribute(QuickAccessToolbarGroupIDAttributeName).Value);
					if (group != null) {
						group.AddGroupToToolbar();
					}
				}
			}
		}
		public virtual void SaveSettings() {
			SuspendLayout();
			if(formStateNode != null) {
				new FormStateAndBoundsManager().Save(this, new SettingsStorageOnDictionary(formStateNode));
			}
			if(navBarStateNode != null && navBar != null) {
				XtraNavBarHelper.WriteCustomization(navBar, navBarStateNode);
			}
			// Nothing is written unless ReloadSettings captured a baseline snapshot.
			if(barStateNode != null && BarManager != null && initialXtraBarsCustomization != null) {
				XtraBarsHelper.WriteCustomization(initialXtraBarsCustomization, XtraBarsHelper.Serialize(BarManager), barStateNode);
			}
			// This relies on SetSettings having set quickAccessToolbarNode.
			if(QuickAccessToolbar != null) {
				quickAccessToolbarNode.ChildNodes.Clear();
				// The node's children are rebuilt from the recent links. A link whose item is
				// tagged with an ItemInfoNodeWrapper becomes an Item node keyed by the item's
				// name, and one tagged with a RibbonPageGroup becomes a Group node keyed by the
				// group's name. Index is the link's position, so links [action A, group G] give
				// Item A with Index 0 and Group G with Index 1. A link with any other tag writes
				// nothing but still uses up its position.
				for(int i = 0;i < QuickAccessToolbar.ItemLinks.RecentLinkCount;i++) {
					if (QuickAccessToolbar.ItemLinks.GetRecentLink(i).Item.Tag is ItemInfoNodeWrapper) {
						SaveQuickAccessToolbarNode(QuickAccessToolbarItemNodeName, QuickAccessToolbarActionIDAttributeName, QuickAccessToolbar.ItemLinks.GetRecentLink(i).Item.Name, i);
					}
					if(QuickAccessToolbar.ItemLinks.GetRecentLink(i).Item.Tag is RibbonPageGroup) {
						SaveQuickAccessToolbarNode(QuickAccessToolbarGroupNodeName, QuickAccessToolbarGroupIDAttributeName, ((RibbonPageGroup)QuickAccessToolbar.ItemLinks.GetRecentLink(i).Item.Tag).Name, i);
					}
				}
			}
			ResumeLayout();
		}
		private void SaveQuickAccessToolbarNode(string nodeName, string attributeName, string attributeValue, int index) {
			// The path has the form Item[@ActionID='A'], built from the node name, attribute name
			// and value.
			DictionaryNode node = quickAccessToolbarNode.GetChildNodeByPath(string.Format("{0}[@{1}='{2}']", nodeName,attributeName, attributeValue));
			node.SetAttribute(attributeName, attributeValue);
			node.SetAttribute("Index", index);
		}
		public virtual ICollection<IActionContainer> GetContainers() {
			return containers;
		}
		public virtual IActionContainer DefaultContainer {
			get { return defaultActionContainer; }
		}
		/// <summary>
		/// Replaces every status bar link with one static item per message, and an empty collection
		/// just clears the bar. Each item's Tag is built from the text before the first colon, so
		/// "Status: Ready" uses "Status", while a message with no colon uses the whole text.
		/// </summary>
		public virtual void SetStatus(ICollection<string> statusMessages) {
			if (BarManager != null) {
				RibbonStatusBar statusBar = Ribbon.StatusBar;
				if (statusBar != null) {
					statusBar.ItemLinks.Clear();
					foreach (string message in statusMessages) {
						BarStaticItem statusBarItem = new BarStaticItem();
						statusBarItem.Visibility = BarItemVisibility.OnlyInRuntime;
						statusBarItem.AutoSize = BarStaticItemSize.Content;
						statusBarItem.Caption = message;
						statusBarItem.Tag = EasyTestTagHelper.FormatTestField(message.Split(':')[0]);
						statusBar.ItemLinks.Add(statusBarItem);
					}
				}
			}
		}
		public virtual void SetCaption(string caption) {
			this.Text = caption;
		}
		public object ViewSiteControl {
			get { return viewSite; }
		}
		public event EventHandler ViewControlAdding;
		/// <summary>
		/// Reads true only for Sizable. Setting false chooses FixedDialog, so any other border
		/// style also reads false.
		/// </summary>
		public bool IsSizeable {
			get { return this.FormBorderStyle == FormBorderStyle.Sizable; }
			set { this.FormBorderStyle = value ? FormBorderStyle.Sizable : FormBorderStyle.FixedDialog; }
		}
		public event EventHandler ViewChanged;
	}
}
