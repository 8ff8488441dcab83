/*
 * Models a WinForms navigation bar in which NavBarGroup and NavBarItem only hold data, and
 * NavBarControl draws its Groups as a TreeView: one node per group, with child nodes for the
 * visible items, each node tagged with its object. The tree does not follow edits to Groups or
 * items and changes only when RefreshLinks runs, either directly or from the outermost EndUpdate.
 * A user selecting an enabled item node raises LinkClicked, PerformClick raises it from code, and
 * SelectLink only moves the selection.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace DevExpress.XtraNavBar {
	public class NavBarItem {
		public NavBarItem() { }
		public NavBarItem(string caption) {
			Caption = caption;
		}
		public string Caption { get; set; }
		public string Hint { get; set; }
		public object Tag { get; set; }
		public bool Enabled { get; set; } = true;
		public bool Visible { get; set; } = true;
	}
	public class NavBarGroup {
		private readonly List<NavBarItem> itemLinks = new List<NavBarItem>();
		public NavBarGroup() { }
		public NavBarGroup(string caption) {
			Caption = caption;
		}
		public string Caption { get; set; }
		public string Name { get; set; }
		public bool Expanded { get; set; } = true;
		public List<NavBarItem> ItemLinks {
			get { return itemLinks; }
		}
		public NavBarItem AddItem(NavBarItem item) {
			itemLinks.Add(item);
			return item;
		}
	}
	public class NavBarLinkEventArgs : EventArgs {
		private readonly NavBarItem link;
		public NavBarLinkEventArgs(NavBarItem link) {
			this.link = link;
		}
		public NavBarItem Link {
			get { return link; }
		}
	}
	public delegate void NavBarLinkEventHandler(object sender, NavBarLinkEventArgs e);
	// The navigation bar: groups of links, drawn as a tree; a click on a link raises LinkClicked.
	public class NavBarControl : UserControl {
		private readonly List<NavBarGroup> groups = new List<NavBarGroup>();
		private readonly TreeView tree = new TreeView();
		/// <summary>
		/// Nesting depth of BeginUpdate calls; after two BeginUpdate calls, only the second
		/// EndUpdate rebuilds the tree.
		/// </summary>
		private int updateCount;
		public NavBarControl() {
			tree.Dock = DockStyle.Fill;
			tree.HideSelection = false;
			tree.FullRowSelect = true;
			tree.AfterSelect += delegate(object sender, TreeViewEventArgs e) {
				NavBarItem item = e.Node.Tag as NavBarItem;
				// Setting SelectedNode from code, as SelectLink does, gives Action Unknown, so
				// only mouse or keyboard selection counts; group nodes carry a NavBarGroup tag and
				// fail the cast.
				if(item != null && item.Enabled && e.Action != TreeViewAction.Unknown) {
					OnLinkClicked(item);
				}
			};
			Controls.Add(tree);
		}
		public event NavBarLinkEventHandler LinkClicked;
		public List<NavBarGroup> Groups {
			get { return groups; }
		}
		public TreeView Tree {
			get { return tree; }
		}
		/// <summary>
		/// Skips the Enabled check that tree selection makes and does not select the item's node.
		/// </summary>
		public void PerformClick(NavBarItem item) {
			OnLinkClicked(item);
		}
		protected void OnLinkClicked(NavBarItem item) {
			if(LinkClicked != null) {
				LinkClicked(this, new NavBarLinkEventArgs(item));
			}
		}
		public void SelectLink(NavBarItem item) {
			foreach(TreeNode group in tree.Nodes) {
				foreach(TreeNode node in group.Nodes) {
					if(node.Tag == item) {
						tree.SelectedNode = node;
					}
				}
			}
		}
		public void BeginUpdate() {
			updateCount++;
		}
		public void EndUpdate() {
			if(--updateCount == 0) {
				RefreshLinks();
			}
		}
		/// <summary>
		/// Rebuilding clears the selection and reads Expanded only here, so a group the user
		/// collapses is not written back; hidden items get no node, so SelectLink cannot find them.
		/// </summary>
		public void RefreshLinks() {
			tree.BeginUpdate();
			tree.Nodes.Clear();
			foreach(NavBarGroup group in groups) {
				TreeNode groupNode = tree.Nodes.Add(group.Caption);
				groupNode.Tag = group;
				foreach(NavBarItem item in group.ItemLinks) {
					if(item.Visible) {
						TreeNode node = groupNode.Nodes.Add(item.Caption);
						node.Tag = item;
						node.ToolTipText = item.Hint;
					}
				}
				if(group.Expanded) {
					groupNode.Expand();
				}
			}
			tree.EndUpdate();
		}
	}
}
