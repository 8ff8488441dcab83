// Part of the Visual Studio stand-in (stands in for Visual Studio's toolbox: EnvDTE.ToolBox, its tabs and
// items). The tabs and items are kept in <local application data>/Microsoft/VisualStudio/<version>/toolbox.xml,
// read at start and written when Visual Studio quits. Each tab holds the built-in "Pointer" item first, which
// is not saved. AddEncodedItem does the toolbox installer package's command 256: it decodes the item and adds it.
using System;
using System.Collections.Generic;
using System.Drawing.Design;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Text;
using System.Xml;

namespace VisualStudioStandIn {
	public class Toolbox {
		const string PointerName = "Pointer";
		readonly DevelopmentEnvironment environment;
		readonly string fileName;
		readonly List<ToolboxTab> tabs = new List<ToolboxTab>();
		ToolboxTab activeTab;
		public Toolbox(DevelopmentEnvironment environment, string version) {
			this.environment = environment;
			fileName = GetFileName(version);
			if(!File.Exists(fileName))
				return;
			XmlDocument document = new XmlDocument();
			document.Load(fileName);
			foreach(XmlElement tabElement in document.DocumentElement.SelectNodes("tab")) {
				ToolboxTab tab = CreateTab(tabElement.GetAttribute("name"));
				foreach(XmlElement itemElement in tabElement.SelectNodes("item"))
					tab.Items.Add(new ToolboxEntry(tab, itemElement.GetAttribute("name"), itemElement.GetAttribute("type"), itemElement.GetAttribute("codeBase")));
			}
		}
		public static string GetFileName(string version) {
			return Path.Combine(Path.Combine(Path.Combine(Path.Combine(
				Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Microsoft"), "VisualStudio"), version), "toolbox.xml");
		}
		internal DevelopmentEnvironment Owner { get { return environment; } }
		internal List<ToolboxTab> Tabs { get { return tabs; } }
		public ToolboxTabs ToolBoxTabs { get { return new ToolboxTabs(this); } }
		internal void Activate(ToolboxTab tab) {
			activeTab = tab;
		}
		internal ToolboxTab CreateTab(string name) {
			ToolboxTab tab = new ToolboxTab(this, name);
			tab.Items.Add(new ToolboxEntry(tab, PointerName, null, null));
			tabs.Add(tab);
			return tab;
		}
		public void AddEncodedItem(string data) {
			int separator = data.LastIndexOf(';');
			string tabName = data.Substring(0, separator);
			byte[] bytes = new byte[(data.Length - separator - 1) / 2];
			for(int i = 0; i < bytes.Length; i++)
				bytes[i] = Convert.ToByte(data.Substring(separator + 1 + i * 2, 2), 16);
			BinaryFormatter formatter = new BinaryFormatter();
			formatter.SurrogateSelector = new ToolboxItemSelector();
			ToolboxEntry entry = (ToolboxEntry)formatter.Deserialize(new MemoryStream(bytes, false));
			ToolboxTab tab = tabs.Find(delegate(ToolboxTab t) { return t.Name == tabName; }) ?? CreateTab(tabName);
			if(tab.Items.Exists(delegate(ToolboxEntry e) { return e.TypeName == entry.TypeName; }))
				return;
			entry.Tab = tab;
			tab.Items.Add(entry);
		}
		public static string ToHex(object value) {
			MemoryStream stream = new MemoryStream();
			new BinaryFormatter().Serialize(stream, value);
			StringBuilder text = new StringBuilder();
			foreach(byte b in stream.ToArray())
				text.Append(b.ToString("X2"));
			return text.ToString();
		}
		internal void Save() {
			XmlDocument document = new XmlDocument();
			XmlElement root = (XmlElement)document.AppendChild(document.CreateElement("toolbox"));
			foreach(ToolboxTab tab in tabs) {
				XmlElement tabElement = (XmlElement)root.AppendChild(document.CreateElement("tab"));
				tabElement.SetAttribute("name", tab.Name);
				foreach(ToolboxEntry entry in tab.Items) {
					if(entry.TypeName == null)
						continue;
					XmlElement itemElement = (XmlElement)tabElement.AppendChild(document.CreateElement("item"));
					itemElement.SetAttribute("name", entry.Name);
					itemElement.SetAttribute("type", entry.TypeName);
					itemElement.SetAttribute("codeBase", entry.CodeBase);
				}
			}
			Directory.CreateDirectory(Path.GetDirectoryName(fileName));
			document.Save(fileName);
		}
		// Reads a serialized System.Drawing.Design.ToolboxItem (or a subclass) as an entry; Mono's ToolboxItem has
		// no deserialization constructor.
		class ToolboxItemSelector : ISurrogateSelector, ISerializationSurrogate {
			ISurrogateSelector next;
			public void ChainSelector(ISurrogateSelector selector) {
				next = selector;
			}
			public ISurrogateSelector GetNextSelector() {
				return next;
			}
			public ISerializationSurrogate GetSurrogate(Type type, StreamingContext context, out ISurrogateSelector selector) {
				selector = typeof(ToolboxItem).IsAssignableFrom(type) ? this : null;
				return selector == null ? null : this;
			}
			public void GetObjectData(object obj, SerializationInfo info, StreamingContext context) {
				throw new NotSupportedException();
			}
			public object SetObjectData(object obj, SerializationInfo info, StreamingContext context, ISurrogateSelector selector) {
				System.Reflection.AssemblyName assemblyName = (System.Reflection.AssemblyName)info.GetValue("AssemblyName", typeof(System.Reflection.AssemblyName));
				return new ToolboxEntry(null, info.GetString("DisplayName"), info.GetString("TypeName"), assemblyName == null ? null : assemblyName.CodeBase);
			}
		}
	}
	public class ToolboxTabs {
		readonly Toolbox toolbox;
		public ToolboxTabs(Toolbox toolbox) {
			this.toolbox = toolbox;
		}
		public int Count { get { return toolbox.Tabs.Count; } }
		/// <summary>
		/// Convert.ToInt32 means only a one-based number, or its string form, works here; a tab
		/// name throws FormatException, whereas Visual Studio's ToolBoxTabs.Item also finds a tab
		/// by name.
		/// </summary>
		public ToolboxTab Item(object index) {
			return toolbox.Tabs[Convert.ToInt32(index) - 1];
		}
		public ToolboxTab Add(string name) {
			return toolbox.CreateTab(name);
		}
	}
	public class ToolboxTab {
		readonly Toolbox toolbox;
		readonly string name;
		readonly List<ToolboxEntry> items = new List<ToolboxEntry>();
		public ToolboxTab(Toolbox toolbox, string name) {
			this.toolbox = toolbox;
			this.name = name;
		}
		public string Name { get { return name; } }
		internal List<ToolboxEntry> Items { get { return items; } }
		public ToolboxItems ToolBoxItems { get { return new ToolboxItems(this); } }
		public DevelopmentEnvironment DTE { get { return toolbox.Owner; } }
		public void Activate() {
			toolbox.Activate(this);
		}
		public void Delete() {
			toolbox.Tabs.Remove(this);
		}
	}
	public class ToolboxItems {
		readonly ToolboxTab tab;
		public ToolboxItems(ToolboxTab tab) {
			this.tab = tab;
		}
		public int Count { get { return tab.Items.Count; } }
		public ToolboxEntry Item(object index) {
			return tab.Items[Convert.ToInt32(index) - 1];
		}
	}
	public class ToolboxEntry {
		readonly string name;
		readonly string typeName;
		readonly string codeBase;
		ToolboxTab tab;
		public ToolboxEntry(ToolboxTab tab, string name, string typeName, string codeBase) {
			this.tab = tab;
			this.name = name;
			this.typeName = typeName;
			this.codeBase = codeBase;
		}
		public string Name { get { return name; } }
		public string TypeName { get { return typeName; } }
		public string CodeBase { get { return codeBase; } }
		internal ToolboxTab Tab { get { return tab; } set { tab = value; } }
		public void Delete() {
			tab.Items.Remove(this);
		}
	}
}
