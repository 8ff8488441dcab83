using System;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using DevExpress.XtraBars;
using DevExpress.XtraNavBar;

namespace DevExpress.ExpressApp.Win.Core {
	// Named options under a path of child nodes.
	public interface ISettingsStorage {
		string LoadOption(string optionPath, string optionName);
		void SaveOption(string optionPath, string optionName, string optionValue);
	}
	public class SettingsStorageOnDictionary : ISettingsStorage {
		private readonly DictionaryNode node;
		public SettingsStorageOnDictionary(DictionaryNode node) {
			this.node = node;
		}
		private DictionaryNode GetNode(string optionPath, bool create) {
			if(string.IsNullOrEmpty(optionPath)) {
				return node;
			}
			return create ? node.GetChildNodeByPath(optionPath) : node.FindChildNodeByPath(optionPath) as DictionaryNode;
		}
		public string LoadOption(string optionPath, string optionName) {
			DictionaryNode optionNode = GetNode(optionPath, false);
			return optionNode != null ? optionNode.GetAttributeValue(optionName, null) : null;
		}
		public void SaveOption(string optionPath, string optionName, string optionValue) {
			GetNode(optionPath, true).SetAttribute(optionName, optionValue);
		}
	}
	// A form's window state and normal bounds.
	public class FormStateAndBoundsManager {
		public FormStateAndBoundsManager() { }
		public void Load(Form form, ISettingsStorage storage) {
			string bounds = storage.LoadOption(string.Empty, "Bounds");
			if(!string.IsNullOrEmpty(bounds)) {
				string[] parts = bounds.Split(',');
				form.StartPosition = FormStartPosition.Manual;
				form.Bounds = new Rectangle(int.Parse(parts[0], CultureInfo.InvariantCulture), int.Parse(parts[1], CultureInfo.InvariantCulture),
					int.Parse(parts[2], CultureInfo.InvariantCulture), int.Parse(parts[3], CultureInfo.InvariantCulture));
			}
			string state = storage.LoadOption(string.Empty, "State");
			if(!string.IsNullOrEmpty(state)) {
				FormWindowState windowState = (FormWindowState)Enum.Parse(typeof(FormWindowState), state);
				form.WindowState = windowState == FormWindowState.Minimized ? FormWindowState.Normal : windowState;
			}
		}
		public void Save(Form form, ISettingsStorage storage) {
			Rectangle bounds = form.WindowState == FormWindowState.Normal ? form.Bounds : form.RestoreBounds;
			storage.SaveOption(string.Empty, "Bounds", string.Format(CultureInfo.InvariantCulture, "{0},{1},{2},{3}", bounds.X, bounds.Y, bounds.Width, bounds.Height));
			storage.SaveOption(string.Empty, "State", form.WindowState.ToString());
		}
	}
	// The bars of a manager as model nodes: a Bar node per bar with an Item node per link.
	public static class XtraBarsHelper {
		public static DictionaryNode Serialize(BarManager manager) {
			DictionaryNode result = new DictionaryNode("Bars");
			foreach(Bar bar in manager.Bars) {
				DictionaryNode barNode = result.AddChildNode("Bar");
				barNode.SetAttribute("Name", bar.BarName);
				foreach(BarItemLink link in bar.ItemLinks) {
					DictionaryNode itemNode = barNode.AddChildNode("Item");
					itemNode.SetAttribute("Name", link.Item.Name);
					itemNode.SetAttribute("BeginGroup", link.BeginGroup);
				}
			}
			return result;
		}
		// Puts each stored bar's links in the stored order; links the node does not name stay after.
		public static void ApplyCustomization(BarManager manager, DictionaryNode node) {
			foreach(DictionaryNode barNode in node.ChildNodes) {
				Bar bar = manager.Bars.Find(delegate(Bar b) { return b.BarName == barNode.GetAttributeValue("Name"); });
				if(bar == null) {
					continue;
				}
				int index = 0;
				foreach(DictionaryNode itemNode in barNode.ChildNodes) {
					foreach(BarItemLink link in bar.ItemLinks) {
						if(link.Item.Name == itemNode.GetAttributeValue("Name")) {
							bar.ItemLinks.Remove(link);
							bar.ItemLinks.Insert(index++, link.Item).BeginGroup = itemNode.GetAttributeBoolValue("BeginGroup");
							break;
						}
					}
				}
			}
		}
		// Keeps the current bars in the node when they differ from the initial ones.
		public static void WriteCustomization(DictionaryNode initial, DictionaryNode current, DictionaryNode node) {
			node.ChildNodes.Clear();
			if(initial.ToXml() != current.ToXml()) {
				foreach(DictionaryNode barNode in current.ChildNodes) {
					node.AddChildNode(barNode.Clone());
				}
			}
		}
	}
	// Which navigation groups are expanded.
	public static class XtraNavBarHelper {
		public static void ApplyCustomization(NavBarControl navBar, DictionaryNode node) {
			foreach(NavBarGroup group in navBar.Groups) {
				DictionaryNode groupNode = node.FindChildNode("Group", "Caption", group.Caption);
				if(groupNode != null) {
					group.Expanded = groupNode.GetAttributeBoolValue("Expanded", true);
				}
			}
			navBar.RefreshLinks();
		}
		public static void WriteCustomization(NavBarControl navBar, DictionaryNode node) {
			foreach(NavBarGroup group in navBar.Groups) {
				node.GetChildNode("Group", "Caption", group.Caption).SetAttribute("Expanded", group.Expanded);
			}
		}
	}
}
