/*
 * Builds a ribbon from standard controls. RibbonControl owns a RibbonBarManager, a default page
 * category plus further categories, and a quick access toolbar. Categories hold pages, pages hold
 * groups and groups hold links. The collections set each child's parent on insert and call
 * RibbonControl.Rebuild, as do visibility and link changes, so a change redraws the whole ribbon.
 * Rebuild waits for a handle and for the end of a manager update. The ribbon takes the skin's
 * panel colour and sizes its height from the selected page's groups.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraBars.Controls;

namespace DevExpress.XtraBars {
	public partial class BarItem {
		/// <summary>
		/// Starts as Default, which has no Large bit.
		/// </summary>
		private DevExpress.XtraBars.Ribbon.RibbonItemStyles ribbonStyle;
		// How a ribbon page group shows the item: Large puts the image above the caption.
		public DevExpress.XtraBars.Ribbon.RibbonItemStyles RibbonStyle {
			get { return ribbonStyle; }
			set {
				ribbonStyle = value;
				OnChanged();
			}
		}
	}
}
namespace DevExpress.XtraBars.Ribbon {
	/// <summary>
	/// Values combine as bits, and All is the three non-default bits together; CreateControl tests
	/// only the Large bit.
	/// </summary>
	[Flags]
	public enum RibbonItemStyles { Default = 0, Large = 1, SmallWithText = 2, SmallWithoutText = 4, All = 7 }
	// The ribbon's bar manager: it holds the ribbon's items; the end of an update redraws the ribbon.
	public class RibbonBarManager : BarManager {
		private readonly RibbonControl ribbon;
		public RibbonBarManager(RibbonControl ribbon) {
			this.ribbon = ribbon;
		}
		public RibbonControl Ribbon {
			get { return ribbon; }
		}
		public override void ForceLinkCreate() {
			base.ForceLinkCreate();
			// Runs at the outermost EndUpdate, when the manager is no longer locked, so the
			// ribbon's own Rebuild goes ahead after the bars.
			ribbon.Rebuild();
		}
	}
	// A ribbon on plain controls: the quick access toolbar above a tab per visible page; a tab
	// shows the page's visible groups, each a group box with a tool strip of its links.
	public class RibbonControl : Control, IBarObject {
		private readonly RibbonBarManager manager;
		private readonly RibbonPageCategory defaultPageCategory;
		private readonly RibbonPageCategoryCollection pageCategories;
		private readonly RibbonQuickAccessToolbar toolbar;
		private readonly ToolStrip toolbarStrip = new ToolStrip();
		private readonly TabControl tabs = new TabControl();
		private readonly Dictionary<TabPage, RibbonPage> tabPages = new Dictionary<TabPage, RibbonPage>();
		/// <summary>
		/// Holds the page to show after each rebuild. It is kept as a page, not a tab, because
		/// every rebuild replaces all tabs.
		/// </summary>
		private RibbonPage selectedPage;
		private Image applicationIcon;
		/// <summary>
		/// True while Rebuild swaps tabs, so the selection changes this causes do not overwrite
		/// selectedPage.
		/// </summary>
		private bool rebuilding;
		public RibbonControl() {
			manager = new RibbonBarManager(this);
			defaultPageCategory = new RibbonPageCategory(string.Empty, Color.Empty);
			defaultPageCategory.Ribbon = this;
			pageCategories = new RibbonPageCategoryCollection(this);
			toolbar = new RibbonQuickAccessToolbar(this);
			Dock = DockStyle.Top;
			// A starting height; UpdateHeight replaces it once a tab is selected.
			Height = 124;
			toolbarStrip.Name = "quickAccessToolbar";
			toolbarStrip.GripStyle = ToolStripGripStyle.Hidden;
			toolbarStrip.RenderMode = ToolStripRenderMode.System;
			toolbarStrip.Dock = DockStyle.Top;
			tabs.Name = "pages";
			tabs.Dock = DockStyle.Fill;
			tabs.SelectedIndexChanged += delegate {
				// Ignored during Rebuild, when clearing and adding tabs moves the selection.
				// Otherwise the user's pick becomes the page restored after the next rebuild.
				if(!rebuilding && tabs.SelectedTab != null) {
					selectedPage = tabPages[tabs.SelectedTab];
					UpdateHeight();
				}
			};
			Controls.Add(tabs);
			Controls.Add(toolbarStrip);
			// The subscription to this static event is removed in Dispose, so skin changes stop
			// reaching a disposed ribbon.
			DevExpress.LookAndFeel.UserLookAndFeel.Default.StyleChanged += LookAndFeel_StyleChanged;
			ApplySkin();
		}
		private void LookAndFeel_StyleChanged(object sender, EventArgs e) {
			ApplySkin();
		}
		// The ribbon takes the panel colour of the application's skin; its tab pages and the tool
		// strips of their groups show it.
		private void ApplySkin() {
			string skinName = DevExpress.LookAndFeel.UserLookAndFeel.Default.SkinName;
			// With no skin name, the system control colour is used.
			BackColor = string.IsNullOrEmpty(skinName) ? SystemColors.Control : DevExpress.LookAndFeel.SkinPalette.GetPalette(skinName).Panel;
			toolbarStrip.BackColor = BackColor;
			foreach(TabPage tab in tabPages.Keys) {
				tab.BackColor = BackColor;
				// Relies on the layout Rebuild makes: each tab's first control is the groups
				// panel, and each group's first control is its tool strip.
				foreach(Control group in tab.Controls[0].Controls) {
					((ToolStrip)group.Controls[0]).BackColor = BackColor;
				}
			}
			Invalidate(true);
		}
		// The ribbon's height: the quick access toolbar, the tabs and the groups of the selected
		// page as they wrap in its width.
		internal void UpdateHeight() {
			if(tabs.SelectedTab != null) {
				Rectangle page = tabs.DisplayRectangle;
				// The groups wrap in the width the tab display area has at the ribbon's width,
				// Width - tabs.Width + page.Width. With Width 800, tabs.Width 800 and a display
				// area 792 wide, they wrap in 792.
				Size groups = tabs.SelectedTab.Controls[0].GetPreferredSize(new Size(Width - tabs.Width + page.Width, 0));
				// Adds the toolbar, the tab header and borders (tabs.Height minus the display
				// height), and the wrapped groups. Toolbar 25, tabs 100 with display 74 and groups
				// 90 give 25 + 26 + 90 = 141.
				Height = toolbarStrip.Height + tabs.Height - page.Height + groups.Height;
			}
		}
		public RibbonBarManager Manager {
			get { return manager; }
		}
		BarManager IBarObject.Manager {
			get { return manager; }
		}
		public BarItemCollection Items {
			get { return manager.Items; }
		}
		public Image ApplicationIcon {
			get { return applicationIcon; }
			set {
				applicationIcon = value;
				Rebuild();
			}
		}
		public string ApplicationButtonKeyTip { get; set; }
		public RibbonStatusBar StatusBar { get; set; }
		public RibbonQuickAccessToolbar Toolbar {
			get { return toolbar; }
		}
		public RibbonPageCategory DefaultPageCategory {
			get { return defaultPageCategory; }
		}
		public RibbonPageCategoryCollection PageCategories {
			get { return pageCategories; }
		}
		public RibbonPage SelectedPage {
			get { return selectedPage; }
			set {
				selectedPage = value;
				SelectTab();
			}
		}
		/// <summary>
		/// Returns a new list on each read, default category first, so its pages come first in the
		/// tabs and in searches.
		/// </summary>
		internal IEnumerable<RibbonPageCategory> AllCategories {
			get {
				List<RibbonPageCategory> result = new List<RibbonPageCategory>();
				result.Add(defaultPageCategory);
				result.AddRange(pageCategories);
				return result;
			}
		}
		/// <summary>
		/// Returns the first group with this name, going through categories, then pages, then
		/// groups in order; hidden pages and groups are included.
		/// </summary>
		public RibbonPageGroup GetGroupByName(string name) {
			foreach(RibbonPageCategory category in AllCategories) {
				foreach(RibbonPage page in category.Pages) {
					foreach(RibbonPageGroup group in page.Groups) {
						if(group.Name == name) {
							return group;
						}
					}
				}
			}
			return null;
		}
		protected override void OnLayout(LayoutEventArgs levent) {
			// The height is recomputed on every layout, before the base lays out the child
			// controls.
			UpdateHeight();
			base.OnLayout(levent);
		}
		protected override void OnHandleCreated(EventArgs e) {
			base.OnHandleCreated(e);
			// Rebuild does nothing without a handle, so changes made before this point first show
			// here.
			Rebuild();
		}
		private static void ClearItems(ToolStrip strip) {
			// Items are detached before they are disposed. A disposed item's link handler drops
			// its subscription at the bar item's next change.
			List<ToolStripItem> old = new List<ToolStripItem>();
			foreach(ToolStripItem item in strip.Items) {
				old.Add(item);
			}
			strip.Items.Clear();
			foreach(ToolStripItem item in old) {
				item.Dispose();
			}
		}
		// Redraws the ribbon from its pages, groups and links; waits while the manager is updating
		// and until the control is shown.
		internal void Rebuild() {
			if(!IsHandleCreated || IsDisposed || manager.IsUpdateLocked) {
				return;
			}
			// Set before any tab is touched so SelectedIndexChanged leaves selectedPage alone; the
			// finally block resets it even if a step throws.
			rebuilding = true;
			SuspendLayout();
			try {
				ClearItems(toolbarStrip);
				if(applicationIcon != null) {
					// The application icon is the toolbar's first entry, before the quick access
					// links.
					toolbarStrip.Items.Add(new ToolStripLabel(applicationIcon));
				}
				foreach(BarItemLink link in toolbar.ItemLinks) {
					toolbarStrip.Items.Add(link.CreateToolStripItem());
				}
				// The old tabs are detached and removed from the map before disposal, so tabPages
				// maps only the current tabs.
				List<TabPage> oldTabs = new List<TabPage>(tabPages.Keys);
				tabs.TabPages.Clear();
				tabPages.Clear();
				foreach(TabPage tab in oldTabs) {
					tab.Dispose();
				}
				foreach(RibbonPageCategory category in AllCategories) {
					foreach(RibbonPage page in category.Pages) {
						// A hidden page gets no tab. If it is the selected page, SelectTab finds
						// no match and the tab control keeps its own selection.
						if(!page.Visible) {
							continue;
						}
						// Pages of other categories carry the category text: a page "Format" in
						// category "Tools" shows as "Tools: Format".
						TabPage tab = new TabPage(category == defaultPageCategory ? page.Text : category.Text + ": " + page.Text);
						tab.Name = page.Name;
						FlowLayoutPanel panel = new FlowLayoutPanel();
						panel.Dock = DockStyle.Fill;
						panel.WrapContents = true;
						foreach(RibbonPageGroup group in page.Groups) {
							if(group.Visible) {
								// Each rebuild makes new group controls; hidden groups are left
								// out.
								panel.Controls.Add(group.CreateControl());
							}
						}
						tab.Controls.Add(panel);
						tabs.TabPages.Add(tab);
						tabPages.Add(tab, page);
					}
				}
				// Restores the selection by page. ApplySkin then colours the new tabs and group
				// strips.
				SelectTab();
				ApplySkin();
			}
			finally {
				ResumeLayout();
				rebuilding = false;
			}
		}
		private void SelectTab() {
			foreach(KeyValuePair<TabPage, RibbonPage> pair in tabPages) {
				// Pages are compared by reference; with no match, the selection stays as the tab
				// control has it.
				if(pair.Value == selectedPage) {
					tabs.SelectedTab = pair.Key;
				}
			}
		}
		protected override void Dispose(bool disposing) {
			if(disposing) {
				DevExpress.LookAndFeel.UserLookAndFeel.Default.StyleChanged -= LookAndFeel_StyleChanged;
				// This control creates the manager, so it disposes it too.
				manager.Dispose();
			}
			base.Dispose(disposing);
		}
	}
	public class RibbonPageCategory {
		private readonly RibbonPageCollection pages;
		public RibbonPageCategory(string text, Color color) {
			Text = text;
			Color = color;
			pages = new RibbonPageCollection(this);
		}
		public string Text { get; set; }
		public string Name { get; set; }
		public Color Color { get; set; }
		public RibbonPageCollection Pages {
			get { return pages; }
		}
		/// <summary>
		/// Set by RibbonPageCategoryCollection on insert, and for the default category by
		/// RibbonControl's constructor.
		/// </summary>
		public RibbonControl Ribbon { get; internal set; }
	}
	public class RibbonPage {
		private readonly RibbonPageGroupCollection groups;
		private bool visible = true;
		public RibbonPage(string text) {
			Text = text;
			groups = new RibbonPageGroupCollection(this);
		}
		public string Text { get; set; }
		public string Name { get; set; }
		public RibbonPageGroupCollection Groups {
			get { return groups; }
		}
		/// <summary>
		/// Set by RibbonPageCollection when the page is added.
		/// </summary>
		public RibbonPageCategory Category { get; internal set; }
		internal RibbonControl Ribbon {
			get { return Category != null ? Category.Ribbon : null; }
		}
		public bool Visible {
			get { return visible; }
			set {
				// Only a real change rebuilds, and only once the page belongs to a ribbon.
				if(visible != value) {
					visible = value;
					if(Ribbon != null) {
						Ribbon.Rebuild();
					}
				}
			}
		}
	}
	public class RibbonPageGroup {
		private readonly BarItemLinkCollection itemLinks = new BarItemLinkCollection();
		private bool visible = true;
		public RibbonPageGroup(string text) {
			Text = text;
			// Link changes rebuild the ribbon once the group is on a page of a ribbon; before that
			// they are only stored.
			itemLinks.Changed += delegate {
				if(Ribbon != null) {
					Ribbon.Rebuild();
				}
			};
		}
		public string Text { get; set; }
		public string Name { get; set; }
		public Image Glyph { get; set; }
		public bool ShowCaptionButton { get; set; }
		public BarItemLinkCollection ItemLinks {
			get { return itemLinks; }
		}
		public RibbonPage Page { get; internal set; }
		internal RibbonControl Ribbon {
			get { return Page != null ? Page.Ribbon : null; }
		}
		public bool Visible {
			get { return visible; }
			set {
				if(visible != value) {
					visible = value;
					if(Ribbon != null) {
						Ribbon.Rebuild();
					}
				}
			}
		}
		// A drop-down of the group's items on the quick access toolbar; its Tag is the group.
		public void AddGroupToToolbar() {
			// Copies the group's items as they are now, without their BeginGroup settings; later
			// links of the group do not reach the drop-down. Ribbon must not be null, so the group
			// must already be on a page in a ribbon.
			BarSubItem item = new BarSubItem();
			item.Caption = Text;
			item.Name = Name;
			item.Glyph = Glyph;
			item.Tag = this;
			foreach(BarItemLink link in itemLinks) {
				item.AddItem(link.Item);
			}
			// Adding to the toolbar's links rebuilds the ribbon.
			Ribbon.Toolbar.ItemLinks.Add(item);
		}
		internal Control CreateControl() {
			GroupBox box = new GroupBox();
			box.Text = Text;
			box.Name = Name;
			ToolStrip strip = new ToolStrip();
			strip.GripStyle = ToolStripGripStyle.Hidden;
			strip.RenderMode = ToolStripRenderMode.System;
			strip.Dock = DockStyle.Fill;
			// The group fits its shown items, again when one shows or hides.
			EventHandler fit = delegate {
				// Width is the larger of the strip's preferred width and the caption width plus 8,
				// then plus 12; height is always 80. A strip of 150 with a caption of 60 gives
				// 162.
				box.Size = new Size(Math.Max(strip.PreferredSize.Width, TextRenderer.MeasureText(Text ?? string.Empty, box.Font).Width + 8) + 12, 80);
				if(Ribbon != null) {
					Ribbon.UpdateHeight();
				}
			};
			foreach(BarItemLink link in itemLinks) {
				if(link.BeginGroup && strip.Items.Count > 0) {
					strip.Items.Add(new ToolStripSeparator());
				}
				ToolStripItem item = link.CreateToolStripItem();
				// Large items put the image above the text and use LargeGlyph when set; otherwise
				// the normal glyph stays.
				if((link.Item.RibbonStyle & RibbonItemStyles.Large) != 0) {
					item.TextImageRelation = TextImageRelation.ImageAboveText;
					if(link.Item.LargeGlyph != null) {
						item.Image = link.Item.LargeGlyph;
					}
				}
				// Showing or hiding any item refits the box and the ribbon's height.
				item.AvailableChanged += fit;
				strip.Items.Add(item);
			}
			box.Controls.Add(strip);
			// Called directly once, so the box has its size before it is added to the panel.
			fit(box, EventArgs.Empty);
			return box;
		}
	}
	public class RibbonPageCategoryCollection : Collection<RibbonPageCategory> {
		private readonly RibbonControl ribbon;
		internal RibbonPageCategoryCollection(RibbonControl ribbon) {
			this.ribbon = ribbon;
		}
		protected override void InsertItem(int index, RibbonPageCategory item) {
			// The category gets its ribbon before it is stored, and then the whole ribbon is
			// rebuilt.
			item.Ribbon = ribbon;
			base.InsertItem(index, item);
			ribbon.Rebuild();
		}
	}
	public class RibbonPageCollection : Collection<RibbonPage> {
		private readonly RibbonPageCategory category;
		internal RibbonPageCollection(RibbonPageCategory category) {
			this.category = category;
		}
		protected override void InsertItem(int index, RibbonPage item) {
			// The page gets its category before it is stored; a category not yet in a ribbon
			// causes no rebuild.
			item.Category = category;
			base.InsertItem(index, item);
			if(category.Ribbon != null) {
				category.Ribbon.Rebuild();
			}
		}
	}
	public class RibbonPageGroupCollection : Collection<RibbonPageGroup> {
		private readonly RibbonPage page;
		internal RibbonPageGroupCollection(RibbonPage page) {
			this.page = page;
		}
		protected override void InsertItem(int index, RibbonPageGroup item) {
			// The group gets its page first, so its later link changes can reach the ribbon.
			item.Page = page;
			base.InsertItem(index, item);
			if(page.Ribbon != null) {
				page.Ribbon.Rebuild();
			}
		}
	}
	public class RibbonQuickAccessToolbar {
		private readonly RibbonControl ribbon;
		private readonly BarItemLinkCollection itemLinks = new BarItemLinkCollection();
		public RibbonQuickAccessToolbar(RibbonControl ribbon) {
			this.ribbon = ribbon;
			// Toolbar link changes, including those from AddGroupToToolbar, rebuild the ribbon.
			itemLinks.Changed += delegate { ribbon.Rebuild(); };
		}
		public RibbonControl Ribbon {
			get { return ribbon; }
		}
		public BarItemLinkCollection ItemLinks {
			get { return itemLinks; }
		}
	}
	public class RibbonStatusBar : StatusStrip {
		private readonly BarItemLinkCollection itemLinks = new BarItemLinkCollection();
		public RibbonStatusBar() {
			// Each link change recreates every status item; the Ribbon property plays no part in
			// this.
			itemLinks.Changed += delegate { Rebuild(); };
		}
		public RibbonControl Ribbon { get; set; }
		public BarItemLinkCollection ItemLinks {
			get { return itemLinks; }
		}
		private void Rebuild() {
			List<ToolStripItem> old = new List<ToolStripItem>();
			foreach(ToolStripItem item in Items) {
				old.Add(item);
			}
			Items.Clear();
			foreach(ToolStripItem item in old) {
				item.Dispose();
			}
			foreach(BarItemLink link in itemLinks) {
				Items.Add(link.CreateToolStripItem());
			}
		}
	}
	public class RibbonForm : Form {
		public RibbonForm() { }
		public RibbonControl Ribbon { get; set; }
		public RibbonStatusBar StatusBar { get; set; }
	}
}
