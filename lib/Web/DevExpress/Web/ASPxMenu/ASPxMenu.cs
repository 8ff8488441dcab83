/*
 * Implements a server-side menu built from a tree of MenuItem objects. Each item knows its parent
 * or, for top-level items, the owning menu; MenuItemCollection.Add records these, and from them an
 * item's index and a path string such as "0i2" are derived. The path ties the parts together: it
 * names template containers, forms the ids of the rendered list elements, goes to the client on
 * click, and comes back in a "CLICK|path" postback. GetItemByPath resolves that path before
 * ItemClick is raised. Templates are instantiated into flat child containers rebuilt at Load, and
 * rendering finds them again by the same path-based id.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Web.UI;
using System.Web.UI.WebControls;

using DevExpress.Web.ASPxClasses;

namespace DevExpress.Web.ASPxMenu {
	public enum Orientation { Horizontal, Vertical }
	public class MenuItem {
		readonly MenuItemCollection items;
		readonly MenuItemImageProperties image = new MenuItemImageProperties();
		public MenuItem() {
			// The child collection is bound to this item, so items added to it get this item as
			// Parent.
			items = new MenuItemCollection(this);
			Visible = true;
			Enabled = true;
			ClientEnabled = true;
		}
		public MenuItem(string text) : this() {
			Text = text;
		}
		public MenuItem(string text, string name) : this(text) {
			Name = name;
		}
		public string Text { get; set; }
		public string Name { get; set; }
		public string ToolTip { get; set; }
		public string NavigateUrl { get; set; }
		public bool Visible { get; set; }
		public bool Enabled { get; set; }
		public bool ClientEnabled { get; set; }
		public bool BeginGroup { get; set; }
		public ITemplate Template { get; set; }
		public MenuItemImageProperties Image {
			get { return image; }
		}
		public MenuItemCollection Items {
			get { return items; }
		}
		public MenuItem Parent { get; internal set; }
		internal ASPxMenuBase OwnerMenu { get; set; }
		/// <summary>
		/// Only top-level items hold OwnerMenu; nested items find the menu by walking up Parent to
		/// the root.
		/// </summary>
		public ASPxMenuBase Menu {
			get { return Parent != null ? Parent.Menu : OwnerMenu; }
		}
		/// <summary>
		/// Position within the parent's Items, or within the menu's Items for a top-level item; -1
		/// for an item that is in neither.
		/// </summary>
		public int Index {
			get {
				MenuItemCollection collection = Parent != null ? Parent.Items : Menu != null ? Menu.Items : null;
				return collection == null ? -1 : collection.IndexOf(this);
			}
		}
		/// <summary>
		/// The item's place in the menu: the indices from the root, joined by "i".
		/// </summary>
		internal string Path {
			// Example: the third child of the first top-level item has path "0i2", and a detached
			// item gives "-1".
			get { return Parent != null ? Parent.Path + "i" + Index.ToString(CultureInfo.InvariantCulture) : Index.ToString(CultureInfo.InvariantCulture); }
		}
	}
	public class MenuItemCollection : IEnumerable {
		readonly List<MenuItem> items = new List<MenuItem>();
		readonly MenuItem owner;
		readonly ASPxMenuBase menu;
		/// <summary>
		/// A collection belongs either to an item or to a menu, depending on the constructor used;
		/// the other field stays null.
		/// </summary>
		internal MenuItemCollection(MenuItem owner) {
			this.owner = owner;
		}
		internal MenuItemCollection(ASPxMenuBase menu) {
			this.menu = menu;
		}
		public int Count {
			get { return items.Count; }
		}
		public MenuItem this[int index] {
			get { return items[index]; }
		}
		/// <summary>
		/// Overwrites Parent and OwnerMenu from this collection. In the menu's own collection
		/// Parent becomes null, and in an item's collection OwnerMenu becomes null, so Menu and
		/// Index resolve through the right chain.
		/// </summary>
		public MenuItem Add(MenuItem item) {
			item.Parent = owner;
			item.OwnerMenu = menu;
			items.Add(item);
			return item;
		}
		public MenuItem Add(string text) {
			return Add(new MenuItem(text));
		}
		public MenuItem Add(string text, string name) {
			return Add(new MenuItem(text, name));
		}
		public void AddRange(IEnumerable<MenuItem> range) {
			foreach(MenuItem item in range)
				Add(item);
		}
		public void Remove(MenuItem item) {
			items.Remove(item);
		}
		public void Clear() {
			items.Clear();
		}
		public int IndexOf(MenuItem item) {
			return items.IndexOf(item);
		}
		/// <summary>
		/// Searches depth first, checking each item and then its descendants before moving to the
		/// next sibling. The first match wins, and the result is null when nothing matches.
		/// Example: a top-level item A with a child "x", followed by a top-level item named "x",
		/// returns A's child.
		/// </summary>
		public MenuItem FindByName(string name) {
			foreach(MenuItem item in items) {
				if(item.Name == name)
					return item;
				MenuItem found = item.Items.FindByName(name);
				if(found != null)
					return found;
			}
			return null;
		}
		public IEnumerator GetEnumerator() {
			return items.GetEnumerator();
		}
	}
	public class MenuItemTemplateContainer : Control, INamingContainer {
		public MenuItemTemplateContainer(MenuItem item) {
			Item = item;
		}
		public MenuItem Item { get; private set; }
	}
	public class MenuItemEventArgs : EventArgs {
		public MenuItemEventArgs(MenuItem item) {
			Item = item;
		}
		public MenuItem Item { get; private set; }
	}
	public delegate void MenuItemEventHandler(object source, MenuItemEventArgs e);
	public class MenuItemStyle : AppearanceStyle {
	}
	/// <summary>
	/// A menu rendered as nested lists. A click calls the client-side ItemClick handler with
	/// e.item (name, GetItemCount()) and e.processOnServer; when that stays true the page posts
	/// back with "CLICK|path" and ItemClick is raised on the server.
	/// </summary>
	public abstract class ASPxMenuBase : ASPxWebControl, IPostBackEventHandler, INamingContainer {
		/// <summary>
		/// Key under which ItemClick handlers are stored in the control's Events list.
		/// </summary>
		static readonly object itemClickEvent = new object();
		readonly MenuItemCollection items;
		readonly MenuItemStyle itemStyle = new MenuItemStyle();
		readonly MenuItemStyle subMenuItemStyle = new MenuItemStyle();
		readonly AppearanceStyle subMenuStyle = new AppearanceStyle();
		readonly ImageProperties itemImage = new ImageProperties();
		readonly ImageProperties subMenuItemImage = new ImageProperties();
		/// <summary>
		/// Set once the template containers exist, so EnsureTemplates builds them only once until
		/// OnLoad clears the flag.
		/// </summary>
		bool templatesCreated;
		protected ASPxMenuBase() : base(HtmlTextWriterTag.Div) {
			items = new MenuItemCollection(this);
			ShowPopOutImages = DefaultBoolean.Default;
		}
		public MenuItemCollection Items {
			get { return items; }
		}
		public bool AutoPostBack { get; set; }
		public MenuItemStyle ItemStyle {
			get { return itemStyle; }
		}
		public MenuItemStyle SubMenuItemStyle {
			get { return subMenuItemStyle; }
		}
		public AppearanceStyle SubMenuStyle {
			get { return subMenuStyle; }
		}
		public ImageProperties ItemImage {
			get { return itemImage; }
		}
		public ImageProperties SubMenuItemImage {
			get { return subMenuItemImage; }
		}
		public Unit SeparatorHeight { get; set; }
		public DefaultBoolean ShowPopOutImages { get; set; }
		public event MenuItemEventHandler ItemClick {
			add { Events.AddHandler(itemClickEvent, value); }
			remove { Events.RemoveHandler(itemClickEvent, value); }
		}
		protected virtual void OnItemClick(MenuItemEventArgs e) {
			MenuItemEventHandler handler = (MenuItemEventHandler)Events[itemClickEvent];
			if(handler != null)
				handler(this, e);
		}
		/// <summary>
		/// CreateTemplates uses this id for each container and RenderItems looks it up with
		/// FindControl, so both must agree. The path keeps these ids unique among the menu's flat
		/// children.
		/// </summary>
		protected string GetItemTemplateContainerID(MenuItem item) {
			return "ITC" + item.Path;
		}
		/// <summary>
		/// Ids for an item's template span and text link, which RenderItems prefixes with ClientID
		/// and an underscore. Example for path "0i2": "DXI0i2_ITC" and "DXI0i2_T".
		/// </summary>
		protected string GetItemTemplateCellID(MenuItem item) {
			return "DXI" + item.Path + "_ITC";
		}
		protected string GetItemTextCellID(MenuItem item) {
			return "DXI" + item.Path + "_T";
		}
		protected override string GetClientObjectClassName() {
			return "ASPxClientMenu";
		}
		/// <summary>
		/// Walks the collections one path segment at a time. Example: "0i2" gives
		/// Items[0].Items[2]. A segment that is not an integer, is negative, or is past the end
		/// returns null. An empty path also returns null, because its single segment does not
		/// parse.
		/// </summary>
		public MenuItem GetItemByPath(string path) {
			MenuItemCollection collection = items;
			MenuItem result = null;
			foreach(string part in path.Split('i')) {
				int index;
				if(!Int32.TryParse(part, NumberStyles.Integer, CultureInfo.InvariantCulture, out index) || collection == null || index < 0 || index >= collection.Count)
					return null;
				result = collection[index];
				collection = result.Items;
			}
			return result;
		}
		/// <summary>
		/// Visits the whole tree, including invisible items, and adds every container directly to
		/// the menu's Controls rather than nesting them.
		/// </summary>
		void CreateTemplates(MenuItemCollection collection) {
			foreach(MenuItem item in collection) {
				if(item.Template != null) {
					MenuItemTemplateContainer container = new MenuItemTemplateContainer(item);
					container.ID = GetItemTemplateContainerID(item);
					item.Template.InstantiateIn(container);
					Controls.Add(container);
				}
				CreateTemplates(item.Items);
			}
		}
		void EnsureTemplates() {
			if(templatesCreated)
				return;
			templatesCreated = true;
			// Clearing first drops the containers from an earlier build, so a rebuild does not add
			// duplicate ids.
			Controls.Clear();
			CreateTemplates(items);
		}
		protected override void OnLoad(EventArgs e) {
			base.OnLoad(e);
			// Resetting the flag makes the build at Load reflect item changes made before it.
			// After this, PreRender and render reuse these containers, so a templated item added
			// later finds no container and renders as a text link.
			templatesCreated = false;
			EnsureTemplates();
		}
		protected override void OnPreRender(EventArgs e) {
			EnsureTemplates();
			base.OnPreRender(e);
		}
		void IPostBackEventHandler.RaisePostBackEvent(string eventArgument) {
			// Any other argument is ignored; after the six-character prefix, the rest is a path.
			if(eventArgument == null || !eventArgument.StartsWith("CLICK|", StringComparison.Ordinal))
				return;
			MenuItem item = GetItemByPath(eventArgument.Substring(6));
			// A click on a disabled or hidden item, or a path that resolves to nothing, raises no
			// event.
			if(item != null && item.Enabled && item.Visible)
				OnItemClick(new MenuItemEventArgs(item));
		}
		protected override void RenderContents(HtmlTextWriter writer) {
			EnsureTemplates();
			RenderItems(writer, items, true);
		}
		protected virtual bool IsVertical {
			get { return true; }
		}
		void RenderItems(HtmlTextWriter writer, MenuItemCollection collection, bool root) {
			// The root list's class follows IsVertical; nested lists get dxmSubMenu plus the
			// sub-menu style's class.
			writer.AddAttribute(HtmlTextWriterAttribute.Class, root ? (IsVertical ? "dxmVertical" : "dxmHorizontal") : "dxmSubMenu " + subMenuStyle.CssClass);
			writer.RenderBeginTag(HtmlTextWriterTag.Ul);
			foreach(MenuItem item in collection) {
				// A hidden item is skipped together with its whole subtree.
				if(!item.Visible)
					continue;
				string path = item.Path;
				// An item counts as enabled only when both the item and the menu are enabled on
				// the server and on the client.
				bool enabled = item.Enabled && item.ClientEnabled && Enabled && ClientEnabled;
				writer.AddAttribute(HtmlTextWriterAttribute.Id, ClientID + "_DXI" + path + "_");
				// Trim removes the leading space when the style class is empty. Example: a
				// top-level item with no style class, BeginGroup set and disabled gets
				// "dxmBeginGroup dxmDisabled".
				string css = (root ? itemStyle.CssClass : subMenuItemStyle.CssClass) + (item.BeginGroup ? " dxmBeginGroup" : "") + (enabled ? "" : " dxmDisabled");
				writer.AddAttribute(HtmlTextWriterAttribute.Class, css.Trim());
				if(!String.IsNullOrEmpty(item.Name))
					writer.AddAttribute("data-name", item.Name);
				writer.RenderBeginTag(HtmlTextWriterTag.Li);
				Control template = FindControl(GetItemTemplateContainerID(item));
				if(template != null) {
					writer.AddAttribute(HtmlTextWriterAttribute.Id, ClientID + "_" + GetItemTemplateCellID(item));
					writer.RenderBeginTag(HtmlTextWriterTag.Span);
					template.RenderControl(writer);
					writer.RenderEndTag();
				}
				else {
					writer.AddAttribute(HtmlTextWriterAttribute.Id, ClientID + "_" + GetItemTextCellID(item));
					// A disabled item never carries its real link and falls back to "#".
					if(!String.IsNullOrEmpty(item.NavigateUrl) && enabled)
						writer.AddAttribute(HtmlTextWriterAttribute.Href, ResolveClientUrl(item.NavigateUrl));
					else
						writer.AddAttribute(HtmlTextWriterAttribute.Href, "#");
					if(!String.IsNullOrEmpty(item.ToolTip))
						writer.AddAttribute(HtmlTextWriterAttribute.Title, item.ToolTip);
					// Only items without a link get the click script, which returns false so the
					// browser does not follow "#". A disabled item with a link therefore gets
					// neither its link nor the click script.
					if(String.IsNullOrEmpty(item.NavigateUrl))
						writer.AddAttribute(HtmlTextWriterAttribute.Onclick, "aspxMIClick('" + ClientID + "','" + path + "',event);return false;");
					writer.RenderBeginTag(HtmlTextWriterTag.A);
					item.Image.Render(writer, enabled, item.Image.UrlDisabled);
					writer.WriteEncodedText(item.Text ?? "");
					writer.RenderEndTag();
				}
				// Sub-items are rendered as a nested list inside this item's li.
				if(item.Items.Count > 0)
					RenderItems(writer, item.Items, false);
				writer.RenderEndTag();
			}
			writer.RenderEndTag();
		}
		protected override void AddClientObjectProperties(System.Text.StringBuilder script) {
			// The post-back reference is built with a quoted placeholder, which is then swapped
			// for the script variable arg. This lets client code call postBack with, for example,
			// "CLICK|0i2". Without a Page, the function body is empty.
			script.Append("window['" + ClientID + "'].postBack=function(arg){" + (Page == null ? "" : Page.ClientScript.GetPostBackEventReference(this, "ARG").Replace("'ARG'", "arg")) + ";};");
		}
	}
	public class ASPxMenu : ASPxMenuBase {
		public ASPxMenu() {
			Orientation = Orientation.Horizontal;
		}
		public Orientation Orientation { get; set; }
		/// <summary>
		/// Unlike the base class, which is always vertical, this follows Orientation, which is
		/// horizontal by default.
		/// </summary>
		protected override bool IsVertical {
			get { return Orientation == Orientation.Vertical; }
		}
	}
	/// <summary>
	/// A menu shown at a point by the client (ShowAtPos); hidden until then.
	/// </summary>
	public class ASPxPopupMenu : ASPxMenuBase {
		protected override void AddAttributesToRender(HtmlTextWriter writer) {
			base.AddAttributesToRender(writer);
			// Hidden and absolutely positioned, so the popup takes no space in the page flow while
			// it is hidden.
			writer.AddStyleAttribute(HtmlTextWriterStyle.Display, "none");
			writer.AddStyleAttribute(HtmlTextWriterStyle.Position, "absolute");
		}
		protected override string GetClientObjectClassName() {
			return "ASPxClientPopupMenu";
		}
	}
}
