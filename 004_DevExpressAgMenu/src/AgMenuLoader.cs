/*
 * Reads an XML menu description and turns it into a tree of AgMenuItem and AgMenuSeparator
 * objects, which the loader holds as its own list entries. MenuItemSource.DataSource deserializes
 * a stream whose root element is "Menu", GetItem converts each stored item and recurses into its
 * children, and LoadXML appends the converted top-level items. A load runs either from the stream
 * constructor or when Source is set to a relative application resource URI.
 */
namespace DevExpress.AgMenu {
	using System;
	using System.Collections.Generic;
	using System.IO;
	using System.Windows;
	using System.Windows.Controls;
	using System.Windows.Media.Imaging;
	using DevExpress.AgMenu.Internal;
	using MenuItem = DevExpress.AgMenu.Internal.MenuItem;

	public class AgMenuLoader : List<AgMenuItemBase> {
		public AgMenuLoader() {
		}
		public AgMenuLoader(Stream stream) {
			LoadXML(stream);
		}
		/// <summary>
		/// Builds the visual item depth-first, so each returned item already contains all of its
		/// converted descendants.
		/// </summary>
		private AgMenuItemBase GetItem(MenuItem storageItem) {
			AgMenuItemBase agmenuitem;
			// Separators skip only the check and radio flags; header, icon, name, tag and children
			// are still copied to them.
			if(storageItem.IsSeparator) {
				agmenuitem = new AgMenuSeparator();
			} else {
				AgMenuItem item = new AgMenuItem();
				agmenuitem = item;
				item.IsCheckable = storageItem.IsCheckable;
				item.IsChecked = storageItem.IsChecked;
				item.IsRadioItem = storageItem.IsRadioItem;
			}
			agmenuitem.Header = storageItem.Content;
			if(storageItem.Icon != null) {
				BitmapImage bmp = new BitmapImage();
				// The stored icon bytes are decoded as an image stream, so they must hold data
				// BitmapImage can read.
				bmp.SetSource(new MemoryStream(storageItem.Icon));
				agmenuitem.Icon = new Image() { Source = bmp };
			}
			// An empty or missing name is not assigned, so the element keeps its default Name.
			if(!String.IsNullOrEmpty(storageItem.Name)) {
				agmenuitem.Name = storageItem.Name;
			}
			agmenuitem.Tag = storageItem.Tag;
			foreach(MenuItem child in storageItem.Items) {
				agmenuitem.Items.Add(GetItem(child));
			}
			return agmenuitem;
		}
		/// <summary>
		/// Items are appended and the list is never cleared, so loading twice yields duplicate
		/// top-level entries.
		/// </summary>
		public void LoadXML(Stream stream) {
			foreach(MenuItem item in MenuItemSource.DataSource(stream))
				Add(GetItem(item));
		}

		string uri;
		public string Source {
			get { return uri; }
			set {
				// Assigning the current value again skips the reload; any other value loads and
				// appends that resource's items.
				if(uri == value)
					return;
				uri = value;
				LoadXML(Application.GetResourceStream(new Uri(Source, UriKind.Relative)).Stream);
			}
		}
	}

	namespace Internal {
		using System.Xml.Serialization;
		using System.Collections.Generic;

		/// <summary>
		/// XmlSerializer maps the scalar properties to XML attributes, while Icon and Items are
		/// read as child elements.
		/// </summary>
		public class MenuItem {
			public MenuItem() {
				Items = new List<MenuItem>();
			}

			[XmlAttribute]
			public string Content { get; set; }
			public byte[] Icon { get; set; }
			[XmlAttribute]
			public bool IsCheckable { get; set; }
			[XmlAttribute]
			public bool IsChecked { get; set; }
			[XmlAttribute]
			public bool IsRadioItem { get; set; }
			[XmlAttribute]
			public bool IsSeparator { get; set; }
			public List<MenuItem> Items { get; set; }
			[XmlAttribute]
			public string Name { get; set; }
			[XmlAttribute]
			public string Tag { get; set; }
		}

		[XmlRoot("Menu")]
		public class MenuItemSource : List<MenuItem>
		{
			public static MenuItemSource DataSource(Stream stream) {
				XmlSerializer serializer = new XmlSerializer(typeof(MenuItemSource));
				return serializer.Deserialize(stream) as MenuItemSource;
			}
		}
	}
}
