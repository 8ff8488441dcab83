/*
 * Supplies the common server side of the web controls. A control renders its markup through the
 * WebControl base and then writes a script that creates its client object from its class name,
 * ids, enabled state, ClientSideEvents handlers and JSProperties. In OnPreRender it puts the
 * shared client script and its own keyed script blocks into the page, so script blocks stored
 * after that point never reach the page. Callbacks come in through ICallbackEventHandler: the
 * argument goes to the virtual RaiseCallbackEvent, and the default result is the control's whole
 * markup, rendered again. The style, padding and image property classes used by the editors live
 * here too.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Web.UI;
using System.Web.UI.WebControls;
using DevExpress.Web.ASPxClasses.Internal;

namespace DevExpress.Web.ASPxClasses {
	public enum DefaultBoolean { True, False, Default }
	/// <summary>
	/// Base of the suite's web controls: a plain WebControl that writes a small client object
	/// (window[ClientID]) with the client-side events and the JS properties, and that takes
	/// callbacks and script blocks.
	/// </summary>
	public abstract class ASPxWebControl : WebControl, ICallbackEventHandler {
		/// <summary>
		/// RenderUtils.RegisterClientScript reads the embedded script from this assembly under this
		/// exact name, so the resource name and this constant must match.
		/// </summary>
		public const string ScriptResourceName = "DevExpress.Web.Scripts.aspx.js";
		/// <summary>
		/// Created on first read of ClientSideEvents; RenderClientObject reads that property, so it
		/// exists after any render.
		/// </summary>
		ClientSideEvents clientSideEvents;
		Dictionary<string, object> jsProperties;
		/// <summary>
		/// Registering a key again replaces its earlier script. Each key reaches the page as
		/// ClientID plus "_" plus the key, so two controls of one type using the same key don't
		/// overwrite each other.
		/// </summary>
		readonly Dictionary<string, string> scriptBlocks = new Dictionary<string, string>();
		bool clientEnabled = true;
		string callbackArgument;
		protected ASPxWebControl() : this(HtmlTextWriterTag.Div) { }
		protected ASPxWebControl(HtmlTextWriterTag tag) : base(tag) {
			// The client-side API is off unless a page turns it on.
			EnableClientSideAPI = false;
			EnableDefaultAppearance = true;
		}
		public ClientSideEvents ClientSideEvents {
			get {
				if(clientSideEvents == null)
					clientSideEvents = new ClientSideEvents();
				return clientSideEvents;
			}
		}
		public bool EnableClientSideAPI { get; set; }
		public bool EnableDefaultAppearance { get; set; }
		/// <summary>
		/// Combined with WebControl.Enabled when the client object is written: the client gets true
		/// only when both are true.
		/// </summary>
		public virtual bool ClientEnabled {
			get { return clientEnabled; }
			set { clientEnabled = value; }
		}
		/// <summary>
		/// Entries are written in the dictionary's enumeration order. Keys go through ToJSString
		/// and values through ToJSValue.
		/// </summary>
		public Dictionary<string, object> JSProperties {
			get {
				if(jsProperties == null)
					jsProperties = new Dictionary<string, object>();
				return jsProperties;
			}
		}
		/// <summary>
		/// Subclasses choose the client class by overriding GetClientObjectClassName; ASPxComboBox,
		/// for example, gives ASPxClientComboBox.
		/// </summary>
		protected internal string ClientObjectClassName {
			get { return GetClientObjectClassName(); }
		}
		protected virtual string GetClientObjectClassName() {
			return "ASPxClientControl";
		}
		protected void RegisterScriptBlock(string key, string script) {
			scriptBlocks[key] = script;
		}
		/// <summary>
		/// Called in OnPreRender just before the stored blocks go to the page; overrides call
		/// RegisterScriptBlock here.
		/// </summary>
		protected virtual void RegisterScriptBlocks() {
		}
		protected override void OnPreRender(EventArgs e) {
			base.OnPreRender(e);
			// A control rendered without a page registers no scripts, but Render still writes its
			// client-object script.
			if(Page != null) {
				// The shared script is registered before this control's own blocks.
				RenderUtils.RegisterClientScript(Page);
				RegisterScriptBlocks();
				foreach(KeyValuePair<string, string> block in scriptBlocks)
					Page.ClientScript.RegisterClientScriptBlock(GetType(), ClientID + "_" + block.Key, block.Value, false);
			}
		}
		protected override void Render(HtmlTextWriter writer) {
			// The client-object script is written after the control's own markup, so the element
			// already exists when the browser runs the script.
			base.Render(writer);
			RenderClientObject(writer);
		}
		/// <summary>
		/// Overrides append further statements after the closing "});" of the create call.
		/// </summary>
		protected virtual void AddClientObjectProperties(StringBuilder script) {
		}
		protected void RenderClientObject(HtmlTextWriter writer) {
			StringBuilder script = new StringBuilder();
			// "{{" is an escaped brace that opens the properties object. For a combo box "cb1"
			// with UniqueID "ctl00$cb1", enabled and with no handlers, this gives
			// aspxCreateControl('ASPxClientComboBox','cb1','ctl00$cb1',true,{},{
			script.AppendFormat("aspxCreateControl('{0}','{1}','{2}',{3},{4},{{", ClientObjectClassName, ClientID, UniqueID,
				ClientEnabled && Enabled ? "true" : "false", ClientSideEvents.ToScript());
			bool first = true;
			// Writes comma-separated key:value pairs. JSProperties of cpCount=3 and cpName="x"
			// give 'cpCount':3,'cpName':'x'.
			foreach(KeyValuePair<string, object> property in JSProperties) {
				if(!first)
					script.Append(",");
				first = false;
				script.Append(RenderUtils.ToJSString(property.Key)).Append(":").Append(RenderUtils.ToJSValue(property.Value));
			}
			script.Append("});");
			AddClientObjectProperties(script);
			RenderUtils.WriteScriptHtml(writer, script.ToString());
		}
		protected string GetCallbackReference(string argumentScript) {
			// Returns client code that sends argumentScript to the server; the reply goes to the
			// client function aspxCallbackResult with the ClientID as its context. It needs Page
			// to be set.
			return Page.ClientScript.GetCallbackEventReference(this, argumentScript, "aspxCallbackResult", "'" + ClientID + "'");
		}
		protected virtual void RaiseCallbackEvent(string eventArgument) {
		}
		/// <summary>
		/// Renders the control again, including the client-object script from Render, into an
		/// invariant-culture writer and returns that markup.
		/// </summary>
		protected virtual object GetCallbackResult() {
			StringBuilder builder = new StringBuilder();
			using(HtmlTextWriter writer = new HtmlTextWriter(new System.IO.StringWriter(builder, CultureInfo.InvariantCulture)))
				RenderControl(writer);
			return builder.ToString();
		}
		void ICallbackEventHandler.RaiseCallbackEvent(string eventArgument) {
			callbackArgument = eventArgument;
			RaiseCallbackEvent(eventArgument);
		}
		string ICallbackEventHandler.GetCallbackResult() {
			object result = GetCallbackResult();
			// A null result reaches the client as an empty string.
			return result == null ? "" : result.ToString();
		}
	}
	/// <summary>
	/// The client-side event handlers of a control: each a JavaScript function text, called as
	/// handler(sender, e) by the client object.
	/// </summary>
	public class ClientSideEvents {
		/// <summary>
		/// Ordinal sorting writes handlers in a stable name order, so Click comes before Init
		/// whatever order they were set in.
		/// </summary>
		readonly SortedDictionary<string, string> handlers = new SortedDictionary<string, string>(StringComparer.Ordinal);
		string Get(string name) {
			string result;
			return handlers.TryGetValue(name, out result) ? result : "";
		}
		void Set(string name, string value) {
			// Setting null or "" removes the handler, so it is left out of ToScript.
			if(String.IsNullOrEmpty(value))
				handlers.Remove(name);
			else
				handlers[name] = value;
		}
		public string ButtonClick { get { return Get("ButtonClick"); } set { Set("ButtonClick", value); } }
		public string CheckedChanged { get { return Get("CheckedChanged"); } set { Set("CheckedChanged", value); } }
		public string Click { get { return Get("Click"); } set { Set("Click", value); } }
		public string CloseUp { get { return Get("CloseUp"); } set { Set("CloseUp", value); } }
		public string ContextMenu { get { return Get("ContextMenu"); } set { Set("ContextMenu", value); } }
		public string Init { get { return Get("Init"); } set { Set("Init", value); } }
		public string ItemClick { get { return Get("ItemClick"); } set { Set("ItemClick", value); } }
		public string KeyPress { get { return Get("KeyPress"); } set { Set("KeyPress", value); } }
		public string SelectedIndexChanged { get { return Get("SelectedIndexChanged"); } set { Set("SelectedIndexChanged", value); } }
		public string ValueChanged { get { return Get("ValueChanged"); } set { Set("ValueChanged", value); } }
		public string RowClick { get { return Get("RowClick"); } set { Set("RowClick", value); } }
		public string SelectionChanged { get { return Get("SelectionChanged"); } set { Set("SelectionChanged", value); } }
		public string EndCallback { get { return Get("EndCallback"); } set { Set("EndCallback", value); } }
		public string ActiveTabChanged { get { return Get("ActiveTabChanged"); } set { Set("ActiveTabChanged", value); } }
		internal string ToScript() {
			StringBuilder result = new StringBuilder("{");
			bool first = true;
			foreach(KeyValuePair<string, string> handler in handlers) {
				if(!first)
					result.Append(",");
				first = false;
				// Text that starts with "function" once trimmed is written as it is; any other
				// text becomes a function body. Click = "alert(1)" gives
				// Click:function(s,e){alert(1)}.
				result.Append(handler.Key).Append(":").Append(handler.Value.Trim().StartsWith("function", StringComparison.Ordinal) ? handler.Value : "function(s,e){" + handler.Value + "}");
			}
			return result.Append("}").ToString();
		}
	}
	public class Paddings {
		public Unit Padding { get; set; }
		public Unit PaddingLeft { get; set; }
		public Unit PaddingRight { get; set; }
		public Unit PaddingTop { get; set; }
		public Unit PaddingBottom { get; set; }
		internal void AddTo(CssStyleCollection style) {
			// An empty Unit adds nothing. A Unit of 4px adds padding:4px, written with the
			// invariant culture.
			if(!Padding.IsEmpty)
				style["padding"] = Padding.ToString(CultureInfo.InvariantCulture);
		}
	}
	public class AppearanceStyleBase : TableItemStyle {
		readonly Paddings paddings = new Paddings();
		public Paddings Paddings {
			get { return paddings; }
		}
		protected override void FillStyleAttributes(CssStyleCollection attributes, IUrlResolutionService urlResolver) {
			// The TableItemStyle attributes are filled first, then the padding entry is added.
			base.FillStyleAttributes(attributes, urlResolver);
			paddings.AddTo(attributes);
		}
	}
	public class AppearanceSelectedStyle : AppearanceStyleBase {
	}
	public class AppearanceStyle : AppearanceStyleBase {
		readonly AppearanceSelectedStyle hoverStyle = new AppearanceSelectedStyle();
		public AppearanceSelectedStyle HoverStyle {
			get { return hoverStyle; }
		}
	}
	public class ImageProperties {
		public string Url { get; set; }
		public string AlternateText { get; set; }
		public Unit Width { get; set; }
		public Unit Height { get; set; }
		public bool IsEmpty {
			get { return String.IsNullOrEmpty(Url); }
		}
		internal void Render(HtmlTextWriter writer, bool enabled, string urlDisabled) {
			if(IsEmpty)
				return;
			// UrlDisabled takes the place of Url only while the image is disabled and urlDisabled
			// is non-empty.
			writer.AddAttribute(HtmlTextWriterAttribute.Src, !enabled && !String.IsNullOrEmpty(urlDisabled) ? urlDisabled : Url);
			writer.AddAttribute(HtmlTextWriterAttribute.Alt, AlternateText ?? "");
			if(!Width.IsEmpty)
				writer.AddAttribute(HtmlTextWriterAttribute.Width, Width.Value.ToString(CultureInfo.InvariantCulture));
			if(!Height.IsEmpty)
				writer.AddAttribute(HtmlTextWriterAttribute.Height, Height.Value.ToString(CultureInfo.InvariantCulture));
			writer.AddAttribute(HtmlTextWriterAttribute.Border, "0");
			writer.RenderBeginTag(HtmlTextWriterTag.Img);
			writer.RenderEndTag();
		}
	}
	public class ImagePropertiesEx : ImageProperties {
		public string UrlDisabled { get; set; }
	}
	public class ButtonImageProperties : ImagePropertiesEx {
	}
	public class ItemImageProperties : ImagePropertiesEx {
	}
	public class MenuItemImageProperties : ItemImageProperties {
	}
	public class TabImageProperties : ItemImageProperties {
	}
}
