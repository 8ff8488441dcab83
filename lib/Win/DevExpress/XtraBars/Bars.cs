using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace DevExpress.XtraBars {
	public enum BarItemVisibility { Always, Never, OnlyInCustomizing, OnlyInRuntime }
	public class ItemClickEventArgs : EventArgs {
		private readonly BarItem item;
		private readonly BarItemLink link;
		public ItemClickEventArgs(BarItem item, BarItemLink link) {
			this.item = item;
			this.link = link;
		}
		public BarItem Item {
			get { return item; }
		}
		public BarItemLink Link {
			get { return link; }
		}
	}
	public delegate void ItemClickEventHandler(object sender, ItemClickEventArgs e);
	// A command of a bar manager; each link shows it on a bar or in a sub-menu.
	[ToolboxItem(false), DesignTimeVisible(false)]
	public class BarItem : Component {
		private string caption = string.Empty;
		private string hint;
		private Image glyph;
		private bool enabled = true;
		private BarItemVisibility visibility = BarItemVisibility.Always;
		private BarManager manager;
		public BarItem() { }
		public event ItemClickEventHandler ItemClick;
		internal event EventHandler Changed;
		protected void OnChanged() {
			if(Changed != null) {
				Changed(this, EventArgs.Empty);
			}
		}
		public string Caption {
			get { return caption; }
			set {
				caption = value;
				OnChanged();
			}
		}
		public string Hint {
			get { return hint; }
			set {
				hint = value;
				OnChanged();
			}
		}
		public Image Glyph {
			get { return glyph; }
			set {
				glyph = value;
				OnChanged();
			}
		}
		public Image LargeGlyph { get; set; }
		public string Name { get; set; }
		public object Tag { get; set; }
		public bool Enabled {
			get { return enabled; }
			set {
				enabled = value;
				OnChanged();
			}
		}
		public BarItemVisibility Visibility {
			get { return visibility; }
			set {
				visibility = value;
				OnChanged();
			}
		}
		public bool IsVisible {
			get { return visibility == BarItemVisibility.Always || visibility == BarItemVisibility.OnlyInRuntime; }
		}
		public BarManager Manager {
			get { return manager; }
			set {
				manager = value;
				if(manager != null && !manager.Items.Contains(this)) {
					manager.Items.Add(this);
				}
			}
		}
		public void PerformClick() {
			OnClick(null);
		}
		protected internal virtual void OnClick(BarItemLink link) {
			if(!enabled || !IsVisible) {
				return;
			}
			ItemClickEventArgs args = new ItemClickEventArgs(this, link);
			if(ItemClick != null) {
				ItemClick(this, args);
			}
			if(manager != null) {
				manager.RaiseItemClick(args);
			}
		}
		// The tool strip item that shows this bar item.
		protected internal virtual ToolStripItem CreateToolStripItem(BarItemLink link) {
			ToolStripButton result = new ToolStripButton();
			result.Click += delegate { OnClick(link); };
			return result;
		}
		protected internal virtual void UpdateToolStripItem(ToolStripItem toolStripItem) {
			toolStripItem.Text = caption;
			toolStripItem.ToolTipText = hint;
			toolStripItem.Image = glyph;
			toolStripItem.Enabled = enabled;
			toolStripItem.Available = IsVisible;
			toolStripItem.Name = Name;
		}
		public override string ToString() {
			return caption;
		}
	}
	public class BarButtonItem : BarItem {
		public BarButtonItem() { }
		public BarButtonItem(BarManager manager, string caption) {
			Manager = manager;
			Caption = caption;
		}
	}
	public class BarCheckItem : BarItem {
		private bool isChecked;
		public BarCheckItem() { }
		public event ItemClickEventHandler CheckedChanged;
		public bool Checked {
			get { return isChecked; }
			set {
				if(isChecked != value) {
					isChecked = value;
					OnChanged();
					if(CheckedChanged != null) {
						CheckedChanged(this, new ItemClickEventArgs(this, null));
					}
				}
			}
		}
		protected internal override void OnClick(BarItemLink link) {
			if(Enabled && IsVisible) {
				Checked = !Checked;
			}
			base.OnClick(link);
		}
		protected internal override void UpdateToolStripItem(ToolStripItem toolStripItem) {
			base.UpdateToolStripItem(toolStripItem);
			((ToolStripButton)toolStripItem).Checked = isChecked;
		}
	}
	public enum BarStaticItemSize { None, Content, Spring }
	public class BarStaticItem : BarItem {
		public BarStaticItem() { }
		public BarStaticItemSize AutoSize { get; set; }
		protected internal override ToolStripItem CreateToolStripItem(BarItemLink link) {
			return new ToolStripLabel();
		}
	}
	// A drop-down of links.
	public class BarSubItem : BarItem {
		private readonly BarItemLinkCollection itemLinks;
		public BarSubItem() {
			itemLinks = new BarItemLinkCollection();
			itemLinks.Changed += delegate { OnChanged(); };
		}
		public BarItemLinkCollection ItemLinks {
			get { return itemLinks; }
		}
		public void AddItem(BarItem item) {
			itemLinks.Add(item);
		}
		protected internal override ToolStripItem CreateToolStripItem(BarItemLink link) {
			return new ToolStripDropDownButton();
		}
		protected internal override void UpdateToolStripItem(ToolStripItem toolStripItem) {
			base.UpdateToolStripItem(toolStripItem);
			ToolStripDropDownItem dropDown = (ToolStripDropDownItem)toolStripItem;
			dropDown.DropDownItems.Clear();
			foreach(BarItemLink subLink in itemLinks) {
				if(subLink.BeginGroup && dropDown.DropDownItems.Count > 0) {
					dropDown.DropDownItems.Add(new ToolStripSeparator());
				}
				dropDown.DropDownItems.Add(subLink.CreateToolStripItem());
			}
		}
	}
	// A text box item; ItemClick comes when Enter is pressed in it.
	public class BarEditItem : BarItem {
		private object editValue;
		public BarEditItem() { }
		public event EventHandler EditValueChanged;
		public object EditValue {
			get { return editValue; }
			set {
				editValue = value;
				if(EditValueChanged != null) {
					EditValueChanged(this, EventArgs.Empty);
				}
			}
		}
		public int Width { get; set; }
		protected internal override ToolStripItem CreateToolStripItem(BarItemLink link) {
			ToolStripTextBox result = new ToolStripTextBox();
			if(Width > 0) {
				result.Width = Width;
			}
			result.TextChanged += delegate { editValue = result.Text; };
			result.KeyDown += delegate(object sender, KeyEventArgs e) {
				if(e.KeyCode == Keys.Enter) {
					EditValue = result.Text;
					OnClick(link);
				}
			};
			return result;
		}
		protected internal override void UpdateToolStripItem(ToolStripItem toolStripItem) {
			string text = toolStripItem.Text;
			base.UpdateToolStripItem(toolStripItem);
			toolStripItem.Text = editValue != null ? editValue.ToString() : text;
			toolStripItem.ToolTipText = string.IsNullOrEmpty(Hint) ? Caption : Hint;
		}
	}
	public class BarItemLink {
		private readonly BarItem item;
		private bool beginGroup;
		internal BarItemLinkCollection owner;
		public BarItemLink(BarItem item) {
			this.item = item;
		}
		public BarItem Item {
			get { return item; }
		}
		public bool BeginGroup {
			get { return beginGroup; }
			set {
				beginGroup = value;
				if(owner != null) {
					owner.OnChanged();
				}
			}
		}
		public ToolStripItem CreateToolStripItem() {
			ToolStripItem result = item.CreateToolStripItem(this);
			item.UpdateToolStripItem(result);
			EventHandler update = null;
			update = delegate {
				if(result.IsDisposed) {
					item.Changed -= update;
				}
				else {
					item.UpdateToolStripItem(result);
				}
			};
			item.Changed += update;
			result.Tag = this;
			return result;
		}
	}
	public class BarItemLinkCollection : IEnumerable<BarItemLink> {
		private readonly List<BarItemLink> links = new List<BarItemLink>();
		private readonly List<BarItemLink> recentLinks = new List<BarItemLink>();
		internal event EventHandler Changed;
		internal void OnChanged() {
			if(Changed != null) {
				Changed(this, EventArgs.Empty);
			}
		}
		public BarItemLink Add(BarItem item) {
			return Insert(links.Count, item);
		}
		public BarItemLink Insert(int index, BarItem item) {
			BarItemLink link = new BarItemLink(item);
			link.owner = this;
			links.Insert(index, link);
			recentLinks.Add(link);
			OnChanged();
			return link;
		}
		public void Remove(BarItemLink link) {
			links.Remove(link);
			recentLinks.Remove(link);
			OnChanged();
		}
		public void Clear() {
			links.Clear();
			recentLinks.Clear();
			OnChanged();
		}
		public BarItemLink this[int index] {
			get { return links[index]; }
		}
		public int Count {
			get { return links.Count; }
		}
		public int RecentLinkCount {
			get { return recentLinks.Count; }
		}
		public BarItemLink GetRecentLink(int index) {
			return recentLinks[index];
		}
		public IEnumerator<BarItemLink> GetEnumerator() {
			return links.GetEnumerator();
		}
		IEnumerator IEnumerable.GetEnumerator() {
			return links.GetEnumerator();
		}
	}
	public class BarItemCollection : System.Collections.ObjectModel.Collection<BarItem> {
		public BarItem FindByName(string name) {
			foreach(BarItem item in this) {
				if(item.Name == name) {
					return item;
				}
			}
			return null;
		}
	}
	public enum BarDockStyle { None, Top, Bottom, Left, Right, Standalone }
	// A tool bar (or the main menu, or the status bar) shown as a tool strip on the manager's form.
	public class Bar {
		private readonly BarManager manager;
		private readonly BarItemLinkCollection itemLinks = new BarItemLinkCollection();
		private ToolStrip control;
		private bool visible = true;
		private readonly List<BarItem> observedItems = new List<BarItem>();
		public Bar(BarManager manager, string barName) {
			this.manager = manager;
			BarName = barName;
			Text = barName;
			itemLinks.Changed += delegate { Rebuild(); };
			if(manager != null) {
				manager.Bars.Add(this);
			}
		}
		public string BarName { get; set; }
		public string Text { get; set; }
		public bool IsMainMenu { get; set; }
		public bool IsStatusBar { get; set; }
		public BarDockStyle DockStyle { get; set; }
		public bool Visible {
			get { return visible; }
			set {
				visible = value;
				if(control != null) {
					control.Visible = value;
				}
			}
		}
		public BarItemLinkCollection ItemLinks {
			get { return itemLinks; }
		}
		public BarManager Manager {
			get { return manager; }
		}
		public ToolStrip Control {
			get {
				if(control == null) {
					control = IsMainMenu ? new MenuStrip() : IsStatusBar ? new StatusStrip() : new ToolStrip();
					control.Name = BarName;
					control.Visible = visible;
					control.Dock = DockStyle == BarDockStyle.Bottom || IsStatusBar ? System.Windows.Forms.DockStyle.Bottom : System.Windows.Forms.DockStyle.Top;
					Rebuild();
				}
				return control;
			}
		}
		internal void Rebuild() {
			if(control == null || (manager != null && manager.IsUpdateLocked)) {
				return;
			}
			control.SuspendLayout();
			List<ToolStripItem> old = new List<ToolStripItem>();
			foreach(ToolStripItem item in control.Items) {
				old.Add(item);
			}
			control.Items.Clear();
			foreach(ToolStripItem item in old) {
				item.Dispose();
			}
			foreach(BarItem item in observedItems) {
				item.Changed -= Item_Changed;
			}
			observedItems.Clear();
			foreach(BarItemLink link in itemLinks) {
				if(link.BeginGroup && control.Items.Count > 0) {
					control.Items.Add(new ToolStripSeparator());
				}
				control.Items.Add(link.CreateToolStripItem());
				if(!observedItems.Contains(link.Item)) {
					observedItems.Add(link.Item);
					link.Item.Changed += Item_Changed;
				}
			}
			UpdateSeparators();
			control.ResumeLayout();
		}
		private void Item_Changed(object sender, EventArgs e) {
			UpdateSeparators();
		}
		// A separator shows only between shown items.
		private void UpdateSeparators() {
			if(control == null) {
				return;
			}
			ToolStripItem pendingSeparator = null;
			bool shownBefore = false;
			foreach(ToolStripItem item in control.Items) {
				if(item is ToolStripSeparator) {
					item.Available = false;
					if(shownBefore) {
						pendingSeparator = item;
					}
				}
				else if(item.Available) {
					if(pendingSeparator != null) {
						pendingSeparator.Available = true;
						pendingSeparator = null;
					}
					shownBefore = true;
				}
			}
		}
		public void AddItem(BarItem item) {
			itemLinks.Add(item);
		}
	}
	// Holds the items and bars of a form; the bars dock on the form as tool strips.
	public class BarManager : Component {
		private readonly BarItemCollection items = new BarItemCollection();
		private readonly List<Bar> bars = new List<Bar>();
		private Control form;
		private int updateCount;
		public BarManager() { }
		public BarManager(IContainer container) : this() {
			container.Add(this);
		}
		public event ItemClickEventHandler ItemClick;
		internal void RaiseItemClick(ItemClickEventArgs args) {
			if(ItemClick != null) {
				ItemClick(this, args);
			}
		}
		public BarItemCollection Items {
			get { return items; }
		}
		public List<Bar> Bars {
			get { return bars; }
		}
		public Bar MainMenu {
			get { return bars.Find(delegate(Bar bar) { return bar.IsMainMenu; }); }
		}
		public Bar StatusBar {
			get { return bars.Find(delegate(Bar bar) { return bar.IsStatusBar; }); }
		}
		// The form (or control) the bars dock on.
		public Control Form {
			get { return form; }
			set {
				form = value;
				if(form != null) {
					for(int i = bars.Count - 1; i >= 0; i--) {
						form.Controls.Add(bars[i].Control);
					}
				}
			}
		}
		internal bool IsUpdateLocked {
			get { return updateCount > 0; }
		}
		public void BeginUpdate() {
			updateCount++;
		}
		public void EndUpdate() {
			if(--updateCount == 0) {
				ForceLinkCreate();
			}
		}
		public void ForceLinkCreate() {
			foreach(Bar bar in bars) {
				bar.Rebuild();
			}
		}
	}
}
