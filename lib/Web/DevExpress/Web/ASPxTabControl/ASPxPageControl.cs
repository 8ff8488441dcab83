/*
 * Implements a tabbed page control whose pages each own a content control. Adding a page to
 * TabPageCollection numbers it and puts its content into the page control's child controls, with
 * an id built from that number, so the content takes part in the page lifecycle. The active page
 * index lives in view state and is also written to a hidden input. On postback LoadPostData reads
 * that input back, which is why the control registers itself for post-data handling in PreRender.
 * Rendering emits the hidden input, one list item per visible tab, and then a content block for
 * every page, with all but the active one hidden.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.Web.UI;
using System.Web.UI.WebControls;
using DevExpress.Web.ASPxClasses;

namespace DevExpress.Web.ASPxTabControl {
	public abstract class TabBase {
		readonly TabImageProperties tabImage = new TabImageProperties();
		protected TabBase() {
			Enabled = true;
			Visible = true;
		}
		public string Text { get; set; }
		public string Name { get; set; }
		public bool Enabled { get; set; }
		public bool Visible { get; set; }
		public TabImageProperties TabImage {
			get { return tabImage; }
		}
		/// <summary>
		/// Assigned by TabPageCollection.Add as the page's position when it was added.
		/// </summary>
		public int Index { get; internal set; }
	}
	public class Tab : TabBase {
	}
	/// <summary>
	/// A page of the page control; its Controls are shown while the page is active.
	/// </summary>
	public class TabPage : TabBase {
		readonly ContentControl content = new ContentControl();
		public TabPage() { }
		public TabPage(string text) {
			Text = text;
		}
		/// <summary>
		/// Children go into the content control rather than the page object, so they render
		/// wherever the page control renders that content.
		/// </summary>
		public ControlCollection Controls {
			get { return content.Controls; }
		}
		internal ContentControl Content {
			get { return content; }
		}
	}
	public class ContentControl : Control, INamingContainer {
	}
	public class TabPageCollection : IEnumerable {
		readonly List<TabPage> pages = new List<TabPage>();
		readonly ASPxPageControl owner;
		internal TabPageCollection(ASPxPageControl owner) {
			this.owner = owner;
		}
		public int Count {
			get { return pages.Count; }
		}
		public TabPage this[int index] {
			get { return pages[index]; }
		}
		public TabPage Add(string text) {
			return Add(new TabPage(text));
		}
		public TabPage Add(TabPage page) {
			// Index is the count before adding, so the third page gets 2 and content id "C2",
			// rendered as ClientID_C2.
			page.Index = pages.Count;
			pages.Add(page);
			page.Content.ID = "C" + page.Index.ToString(CultureInfo.InvariantCulture);
			// Adding the content to the owner's Controls puts it in the control tree, so it gets
			// lifecycle events and view state under the page control's naming scope.
			owner.Controls.Add(page.Content);
			return page;
		}
		public IEnumerator GetEnumerator() {
			return pages.GetEnumerator();
		}
	}
	public abstract class TabControlTemplateContainerBase : Control, INamingContainer {
		protected TabControlTemplateContainerBase(TabBase tab) {
			TabBase = tab;
		}
		public TabBase TabBase { get; private set; }
	}
	public class TabControlTemplateContainer : TabControlTemplateContainerBase {
		public TabControlTemplateContainer(Tab tab) : base(tab) { }
		public Tab Tab {
			// The cast holds because the constructor accepts only a Tab.
			get { return (Tab)TabBase; }
		}
	}
	public class PageControlTemplateContainer : TabControlTemplateContainerBase {
		public PageControlTemplateContainer(TabPage page) : base(page) { }
		public TabPage TabPage {
			get { return (TabPage)TabBase; }
		}
	}
	/// <summary>
	/// Tabs over pages: every page is rendered and the inactive ones hidden; a tab click shows its
	/// page on the client and keeps its index in a field posted back with the form.
	/// </summary>
	public class ASPxPageControl : ASPxWebControl, IPostBackDataHandler, INamingContainer {
		readonly TabPageCollection tabPages;
		readonly AppearanceStyle contentStyle = new AppearanceStyle();
		public ASPxPageControl() : base(HtmlTextWriterTag.Div) {
			tabPages = new TabPageCollection(this);
		}
		public TabPageCollection TabPages {
			get { return tabPages; }
		}
		public AppearanceStyle ContentStyle {
			get { return contentStyle; }
		}
		public ITemplate TabTemplate { get; set; }
		public ITemplate ActiveTabTemplate { get; set; }
		public bool SaveStateToCookies { get; set; }
		public int ActiveTabIndex {
			// Reads 0 until a value is stored, so the first page is active by default.
			get { return ViewState["ActiveTabIndex"] == null ? 0 : (int)ViewState["ActiveTabIndex"]; }
			set { ViewState["ActiveTabIndex"] = value; }
		}
		protected override string GetClientObjectClassName() {
			return "ASPxClientPageControl";
		}
		protected override void OnPreRender(EventArgs e) {
			base.OnPreRender(e);
			// The hidden input is posted under UniqueID$ATI rather than UniqueID, so the framework
			// would not match it to this control on its own. Registering makes LoadPostData run on
			// the next postback.
			if(Page != null)
				Page.RegisterRequiresPostBack(this);
		}
		bool IPostBackDataHandler.LoadPostData(string postDataKey, NameValueCollection postCollection) {
			int index;
			// A missing or unparsable value leaves the stored index unchanged.
			if(Int32.TryParse(postCollection[UniqueID + "$ATI"], NumberStyles.Integer, CultureInfo.InvariantCulture, out index))
				ActiveTabIndex = index;
			// Returning false means RaisePostDataChangedEvent is never requested.
			return false;
		}
		void IPostBackDataHandler.RaisePostDataChangedEvent() {
		}
		protected override void RenderContents(HtmlTextWriter writer) {
			// An index past the last page falls back to the first. Example: ActiveTabIndex 5 with
			// three pages renders page 0 as active.
			int active = ActiveTabIndex < tabPages.Count ? ActiveTabIndex : 0;
			writer.AddAttribute(HtmlTextWriterAttribute.Type, "hidden");
			writer.AddAttribute(HtmlTextWriterAttribute.Id, ClientID + "_ATI");
			writer.AddAttribute(HtmlTextWriterAttribute.Name, UniqueID + "$ATI");
			writer.AddAttribute(HtmlTextWriterAttribute.Value, active.ToString(CultureInfo.InvariantCulture));
			writer.RenderBeginTag(HtmlTextWriterTag.Input);
			writer.RenderEndTag();
			writer.AddAttribute(HtmlTextWriterAttribute.Class, "dxtcTabs");
			writer.RenderBeginTag(HtmlTextWriterTag.Ul);
			foreach(TabPage page in tabPages) {
				if(!page.Visible)
					continue;
				string index = page.Index.ToString(CultureInfo.InvariantCulture);
				writer.AddAttribute(HtmlTextWriterAttribute.Id, ClientID + "_T" + index);
				writer.AddAttribute(HtmlTextWriterAttribute.Class, page.Index == active ? "dxtcTab dxtcActiveTab" : "dxtcTab");
				// Disabled tabs are rendered but get no click handler.
				if(page.Enabled)
					writer.AddAttribute(HtmlTextWriterAttribute.Onclick, "aspxTCTabClick('" + ClientID + "'," + index + ");");
				writer.RenderBeginTag(HtmlTextWriterTag.Li);
				// The active tab uses ActiveTabTemplate when one is set. Every other tab, and the
				// active tab when ActiveTabTemplate is not set, uses TabTemplate.
				ITemplate template = page.Index == active && ActiveTabTemplate != null ? ActiveTabTemplate : TabTemplate;
				if(template != null) {
					// A new container is made, added, bound and rendered on each render, so
					// data-binding expressions in the template see the page through it.
					PageControlTemplateContainer container = new PageControlTemplateContainer(page);
					template.InstantiateIn(container);
					Controls.Add(container);
					container.DataBind();
					container.RenderControl(writer);
				}
				else
					writer.WriteEncodedText(page.Text ?? "");
				writer.RenderEndTag();
			}
			writer.RenderEndTag();
			// Every page's content is written, including invisible pages. A page is displayed only
			// when it is both active and visible, so an active page made invisible leaves no
			// content shown. This method never calls base rendering, so the content controls
			// appear only through these explicit calls.
			foreach(TabPage page in tabPages) {
				writer.AddAttribute(HtmlTextWriterAttribute.Id, ClientID + "_C" + page.Index.ToString(CultureInfo.InvariantCulture));
				writer.AddAttribute(HtmlTextWriterAttribute.Class, ("dxtcContent " + contentStyle.CssClass).Trim());
				if(page.Index != active || !page.Visible)
					writer.AddStyleAttribute(HtmlTextWriterStyle.Display, "none");
				writer.RenderBeginTag(HtmlTextWriterTag.Div);
				page.Content.RenderControl(writer);
				writer.RenderEndTag();
			}
		}
	}
}
