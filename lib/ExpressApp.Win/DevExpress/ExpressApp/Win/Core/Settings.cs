/*
 * Persists window and control layout as text options in model nodes. ISettingsStorage reads and
 * writes named string options under a path, and SettingsStorageOnDictionary maps a path to a child
 * node and an option to an attribute. FormStateAndBoundsManager saves a form's state and bounds
 * through it as invariant-culture text and reads them back. XtraBarsHelper serializes bars into a
 * node; its diff writer needs one serialization taken before user changes and one taken after, and
 * ApplyCustomization replays a stored diff. XtraNavBarHelper reads and writes group expansion
 * keyed by caption.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using DevExpress.XtraBars;
using DevExpress.XtraNavBar;

namespace DevExpress.ExpressApp.Win.Core {
	public interface ISettingsStorage {
		string LoadOption(string optionPath, string optionName);
		void SaveOption(string optionPath, string optionName, string optionValue);
	}
	// Options kept as attributes of a model node (or of its child nodes by path).
	public class SettingsStorageOnDictionary : ISettingsStorage {
		private readonly DictionaryNode node;
		public SettingsStorageOnDictionary(DictionaryNode node) {
			this.node = node;
		}
		/// <summary>
		/// An empty path means the node itself; otherwise saving goes through GetChildNodeByPath,
		/// while loading uses FindChildNodeByPath, whose result may be null.
		/// </summary>
		private DictionaryNode GetNode(string optionPath, bool create) {
			if(string.IsNullOrEmpty(optionPath)) {
				return node;
			}
			return create ? node.GetChildNodeByPath(optionPath) : node.FindChildNodeByPath(optionPath) as DictionaryNode;
		}
		public string LoadOption(string optionPath, string optionName) {
			DictionaryNode target = GetNode(optionPath, false);
			// A missing node and a missing attribute both load as null.
			return target != null ? target.GetAttributeValue(optionName, null) : null;
		}
		public void SaveOption(string optionPath, string optionName, string optionValue) {
			GetNode(optionPath, true).SetAttribute(optionName, optionValue);
		}
	}
	// A form's window state and normal bounds.
	public class FormStateAndBoundsManager {
		public FormStateAndBoundsManager() { }
		private static int? LoadInt(ISettingsStorage storage, string name) {
			int result;
			string value = storage.LoadOption(string.Empty, name);
			// Missing or unparsable text gives null; the invariant culture matches how Save writes
			// the numbers.
			return int.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out result) ? result : (int?)null;
		}
		public void Load(Form form, ISettingsStorage storage) {
			int? left = LoadInt(storage, "X"), top = LoadInt(storage, "Y"), width = LoadInt(storage, "Width"), height = LoadInt(storage, "Height");
			// Bounds are applied only when all four values load; the Manual start position keeps
			// Windows from placing the form elsewhere.
			if(left.HasValue && top.HasValue && width.HasValue && height.HasValue) {
				form.StartPosition = FormStartPosition.Manual;
				form.Bounds = new Rectangle(left.Value, top.Value, width.Value, height.Value);
			}
			string state = storage.LoadOption(string.Empty, "State");
			if(!string.IsNullOrEmpty(state)) {
				// Enum.Parse is case-sensitive and throws on a name that is not a FormWindowState
				// member.
				FormWindowState windowState = (FormWindowState)Enum.Parse(typeof(FormWindowState), state);
				// A form saved while minimized reopens in the normal state.
				form.WindowState = windowState == FormWindowState.Minimized ? FormWindowState.Normal : windowState;
			}
		}
		public void Save(Form form, ISettingsStorage storage) {
			// When the form is maximized or minimized, its own bounds are not its normal ones, so
			// RestoreBounds supplies the size and place it returns to.
			Rectangle bounds = form.WindowState == FormWindowState.Normal ? form.Bounds : form.RestoreBounds;
			storage.SaveOption(string.Empty, "State", form.WindowState.ToString());
			storage.SaveOption(string.Empty, "X", bounds.X.ToString(CultureInfo.InvariantCulture));
			storage.SaveOption(string.Empty, "Y", bounds.Y.ToString(CultureInfo.InvariantCulture));
			storage.SaveOption(string.Empty, "Width", bounds.Width.ToString(CultureInfo.InvariantCulture));
			storage.SaveOption(string.Empty, "Height", bounds.Height.ToString(CultureInfo.InvariantCulture));
		}
	}
	// The bars' layout as a model node: each bar's visibility and its links' group starts. The
	// model keeps only what the user changed from the form's own layout.
	public static class XtraBarsHelper {
		public static DictionaryNode Serialize(BarManager manager) {
			DictionaryNode result = new DictionaryNode("Bars");
			foreach(Bar bar in manager.Bars) {
				DictionaryNode barNode = result.AddChildNode("Bar");
				barNode.SetAttribute("Name", bar.BarName);
				barNode.SetAttribute("Visible", bar.Visible);
				foreach(BarItemLink link in bar.ItemLinks) {
					// Links whose item has no name are skipped, and an item linked twice on one
					// bar is recorded once, with the first link's group start.
					if(!string.IsNullOrEmpty(link.Item.Name) && barNode.FindChildNode("Link", "Name", link.Item.Name) == null) {
						DictionaryNode linkNode = barNode.AddChildNode("Link");
						linkNode.SetAttribute("Name", link.Item.Name);
						linkNode.SetAttribute("BeginGroup", link.BeginGroup);
					}
				}
			}
			return result;
		}
		public static void ApplyCustomization(BarManager manager, DictionaryNode customization) {
			foreach(DictionaryNode barNode in customization.ChildNodes) {
				// Bars are matched by BarName; a node naming no existing bar is skipped.
				Bar bar = manager.Bars.Find(delegate(Bar candidate) { return candidate.BarName == barNode.GetAttributeValue("Name"); });
				if(bar == null) {
					continue;
				}
				// A missing attribute keeps the bar's current visibility.
				bar.Visible = barNode.GetAttributeBoolValue("Visible", bar.Visible);
				foreach(DictionaryNode linkNode in barNode.ChildNodes) {
					// Every link on the bar whose item has the node's name takes the stored group
					// start.
					foreach(BarItemLink link in bar.ItemLinks) {
						if(link.Item.Name == linkNode.GetAttributeValue("Name")) {
							link.BeginGroup = linkNode.GetAttributeBoolValue("BeginGroup", link.BeginGroup);
						}
					}
				}
			}
		}
		public static void WriteCustomization(DictionaryNode initial, DictionaryNode current, DictionaryNode target) {
			// Target is emptied first so that stale entries vanish; when current has no diffs
			// against initial, target stays empty.
			target.ChildNodes.Clear();
			DictionaryNode diffs = current.GetDiffs(initial);
			if(diffs != null) {
				target.CombineWith(diffs);
			}
		}
	}
	// The navigation bar's groups: which are expanded.
	public static class XtraNavBarHelper {
		public static void ApplyCustomization(NavBarControl navBar, DictionaryNode customization) {
			foreach(NavBarGroup group in navBar.Groups) {
				// Groups are found by caption, so groups that share a caption read the same node.
				DictionaryNode groupNode = customization.FindChildNode("Group", "Caption", group.Caption);
				if(groupNode != null) {
					group.Expanded = groupNode.GetAttributeBoolValue("Expanded", group.Expanded);
				}
			}
			// RefreshLinks runs after all expansion states are set.
			navBar.RefreshLinks();
		}
		public static void WriteCustomization(NavBarControl navBar, DictionaryNode customization) {
			// The tree view's expansion is copied back to the groups first, so the saved values
			// are the ones shown; nodes not tagged with a group are ignored.
			foreach(TreeNode node in navBar.Tree.Nodes) {
				NavBarGroup group = node.Tag as NavBarGroup;
				if(group != null) {
					group.Expanded = node.IsExpanded;
				}
			}
			foreach(NavBarGroup group in navBar.Groups) {
				// Each caption has one node, which holds the Expanded flag.
				customization.GetChildNode("Group", "Caption", group.Caption).SetAttribute("Expanded", group.Expanded);
			}
		}
	}
}
