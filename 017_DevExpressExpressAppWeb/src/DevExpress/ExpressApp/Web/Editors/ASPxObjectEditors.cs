/*
 * Provides the web editors for reference members and the custom controls that they and the filter
 * editor build on. ASPxObjectPropertyEditorBase shows the referenced object as a link whose click
 * opens a detail view of it in a new object space. ASPxLookupFindEdit pairs a read-only text box
 * with a find button and takes the chosen key back through a postback argument.
 * LookupEditProperties fills a combo box with the objects of the member's type, and
 * ValueWithParametersEdit lets a named criteria parameter replace a value. ImageEdit and
 * DropDownImageEdit render images inline as PNG data URLs.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using DevExpress.ExpressApp.Actions;
using DevExpress.ExpressApp.DC;
using DevExpress.ExpressApp.Editors;
using DevExpress.ExpressApp.Utils;

using DevExpress.Web.ASPxEditors;

namespace DevExpress.ExpressApp.Web.Editors.ASPx {
	/// <summary>
	/// An editor of a reference member: set up with the object space and application, it opens
	/// popups (through the application's popup window manager) to pick or edit the object.
	/// </summary>
	public abstract class ASPxObjectPropertyEditorBase : ASPxPropertyEditor, IComplexPropertyEditor {
		protected WebApplication application;
		protected ObjectSpace objectSpace;
		protected ASPxObjectPropertyEditorBase(Type objectType, DictionaryNode info) : base(objectType, info) { }
		/// <summary>
		/// Until this runs, application is null and a link click does nothing; the cast throws for
		/// an application that is not a WebApplication.
		/// </summary>
		public virtual void Setup(ObjectSpace objectSpace, XafApplication application) {
			this.objectSpace = objectSpace;
			this.application = (WebApplication)application;
		}
		protected override WebControl CreateEditModeControlCoreInternal() {
			return RenderHelper.CreateASPxTextBox();
		}
		protected override WebControl CreateViewModeControlCore() {
			LinkButton result = new LinkButton();
			result.CssClass = "Editor";
			// Clicking the link posts back and opens the referenced object.
			result.Click += delegate { ExecuteNavigation(); };
			return result;
		}
		protected override void ReadViewModeValueCore() {
			LinkButton link = InplaceViewModeEditor as LinkButton;
			if(link != null) {
				// The display text is HTML-encoded, and with no referenced object the link is
				// disabled, so it cannot navigate.
				link.Text = System.Web.HttpUtility.HtmlEncode(GetPropertyDisplayValue());
				link.Enabled = PropertyValue != null;
			}
			else {
				// A subclass whose view control is not a link falls back to the base text
				// rendering.
				base.ReadViewModeValueCore();
			}
		}
		void ExecuteNavigation() {
			if(PropertyValue == null || application == null) {
				return;
			}
			// The referenced object is fetched through a fresh object space with GetObject before
			// the detail view is built on it.
			ObjectSpace navigationSpace = application.CreateObjectSpace();
			ShowViewParameters parameters = new ShowViewParameters(application.CreateDetailView(navigationSpace, navigationSpace.GetObject(PropertyValue), true));
			NavigateToObject(parameters);
			// NavigateToObject may adjust the parameters first; the main window is passed as the
			// source frame only when this editor belongs to a view, otherwise null is passed.
			application.ShowView(parameters, View != null ? (Frame)application.MainWindow : null);
		}
		/// <summary>
		/// Sets up how the referenced object's view is shown.
		/// </summary>
		protected virtual void NavigateToObject(ShowViewParameters showViewParameters) {
		}
		/// <summary>
		/// Lets subclasses dispose an action field whether or not it was ever created.
		/// </summary>
		protected void DisposeAction(ActionBase action) {
			if(action != null) {
				action.Dispose();
			}
		}
	}
	/// <summary>
	/// A read-only text with a find button; the chosen object's key comes back in Hidden (set by
	/// the popup) and posts back as "found" + key.
	/// </summary>
	public class ASPxLookupFindEdit : Table, INamingContainer, IPostBackEventHandler {
		readonly ASPxTextBox textBox;
		readonly ASPxButton findButton;
		/// <summary>
		/// The hidden input carries the chosen key; Value reads and writes it.
		/// </summary>
		readonly HtmlInputHidden hidden = new HtmlInputHidden();
		public ASPxLookupFindEdit() {
			TableRow row = new TableRow();
			Rows.Add(row);
			TableCell textCell = new TableCell();
			row.Cells.Add(textCell);
			TableCell buttonCell = new TableCell();
			row.Cells.Add(buttonCell);
			textBox = RenderHelper.CreateASPxTextBox();
			textBox.ID = "Edit";
			textBox.ReadOnly = true;
			textCell.Controls.Add(textBox);
			// The IDs Edit, Key and Find are fixed inside this naming container, so each part's
			// client id follows from the container's.
			hidden.ID = "Key";
			textCell.Controls.Add(hidden);
			findButton = RenderHelper.CreateASPxButton();
			findButton.ID = "Find";
			findButton.Text = "...";
			// With AutoPostBack off, the button only runs the client script given to
			// SetFindButtonClientScript.
			findButton.AutoPostBack = false;
			buttonCell.Controls.Add(findButton);
		}
		public event EventHandler ValueChanged;
		public event EventHandler<CallbackEventArgs> Callback;
		public bool AutoPostBack { get; set; }
		/// <summary>
		/// Read-only disables only the find button; the text box is read-only in every case.
		/// </summary>
		public bool ReadOnly {
			get { return !findButton.Enabled; }
			set { findButton.Enabled = !value; }
		}
		public HtmlInputHidden Hidden {
			get { return hidden; }
		}
		public string Text {
			get { return textBox.Text; }
			set { textBox.Text = value; }
		}
		public string Value {
			get { return hidden.Value; }
			// A null value is stored as an empty string.
			set { hidden.Value = value ?? string.Empty; }
		}
		public void SetFindButtonClientScript(string script) {
			// processOnServer = false keeps the click on the client, and the given script runs in
			// the same handler.
			findButton.ClientSideEvents.Click = "function(s, e) { e.processOnServer = false; " + script + "; }";
		}
		void IPostBackEventHandler.RaisePostBackEvent(string eventArgument) {
			string argument = eventArgument ?? string.Empty;
			// For "found42" the text after the five-letter prefix, "42", becomes Value and
			// ValueChanged fires; Callback then receives every argument, including "found" ones.
			if(argument.StartsWith("found", StringComparison.Ordinal)) {
				Value = argument.Substring(5);
				if(ValueChanged != null) {
					ValueChanged(this, EventArgs.Empty);
				}
			}
			if(Callback != null) {
				Callback(this, new CallbackEventArgs(argument));
			}
		}
	}
	/// <summary>
	/// The lookup editor's settings inside the filter control: the lookup's class and member.
	/// </summary>
	public class LookupEditProperties : EditPropertiesBase {
		public ObjectSpace ObjectSpace { get; set; }
		public ITypeInfo ObjectTypeInfo { get; set; }
		public IMemberInfo MemberInfo { get; set; }
		public DictionaryNode Info { get; set; }
		protected override ASPxEditBase CreateEditInstance() {
			ASPxComboBox result = RenderHelper.CreateASPxComboBox();
			// Each item shows the helper's display text for the object and carries its key as the
			// value; without ObjectSpace or MemberInfo the combo box stays empty.
			if(ObjectSpace != null && MemberInfo != null) {
				LookupEditorHelper helper = new LookupEditorHelper(null, ObjectSpace, MemberInfo.MemberTypeInfo, Info);
				foreach(object obj in ObjectSpace.CreateCollection(MemberInfo.MemberType)) {
					result.Items.Add(helper.GetDisplayText(obj, WebPropertyEditor.EmptyValue, null), ObjectSpace.GetKeyValue(obj));
				}
			}
			return result;
		}
	}
	/// <summary>
	/// A value editor with a drop-down of criteria parameters beside it: the value is the
	/// editor's value or the chosen parameter's name (starting with '@').
	/// </summary>
	public class ValueWithParametersEdit : ASPxEditBase, INamingContainer {
		ASPxEditBase valueEdit;
		readonly ASPxComboBox parameters = new ASPxComboBox();
		public ValueWithParametersEdit() : base(HtmlTextWriterTag.Span) {
			parameters.ID = "Parameters";
			Controls.Add(parameters);
		}
		public static bool IsValueParametrized(object value) {
			string text = value as string;
			return text != null && text.StartsWith("@", StringComparison.Ordinal);
		}
		public ASPxEditBase ValueEdit {
			get { return valueEdit; }
			set {
				valueEdit = value;
				valueEdit.ID = "Value";
				// Inserted at index 0, so it renders before the parameter drop-down.
				Controls.AddAt(0, valueEdit);
			}
		}
		public void SetParameters(IList<string> names) {
			parameters.Items.Clear();
			// The first item has a null value, so choosing it makes Value fall back to the value
			// editor.
			parameters.Items.Add("", null);
			foreach(string name in names) {
				// For parameter "Today" the item shows "Today" and holds "@Today", which
				// IsValueParametrized recognises.
				parameters.Items.Add(name, "@" + name);
			}
		}
		public override object Value {
			get {
				object parameter = parameters.Value;
				// A chosen parameter wins over the value editor's value.
				return parameter != null ? parameter : valueEdit != null ? valueEdit.Value : null;
			}
			set {
				// A string starting with "@" selects the parameter item; other values go to the
				// value editor and are dropped while none is set.
				if(IsValueParametrized(value)) {
					parameters.Value = value;
				}
				else if(valueEdit != null) {
					valueEdit.Value = value;
				}
			}
		}
		protected override void RenderContents(HtmlTextWriter writer) {
			// Only the children are rendered inside the span.
			RenderChildren(writer);
		}
	}
	/// <summary>
	/// Shows an image (scaled to CustomImageHeight when set) inline in the page.
	/// </summary>
	public class ImageEdit : WebControl {
		readonly bool readOnly;
		public ImageEdit(bool readOnly) : base(HtmlTextWriterTag.Img) {
			this.readOnly = readOnly;
			ImageSizeMode = ImageSizeMode.StretchImage;
		}
		public System.Drawing.Image Image { get; set; }
		public ImageSizeMode ImageSizeMode { get; set; }
		public int CustomImageHeight { get; set; }
		/// <summary>
		/// The image is PNG-encoded and embedded base64 in the src, so the page carries the picture
		/// itself.
		/// </summary>
		internal static string ToDataUrl(System.Drawing.Image image) {
			using(MemoryStream stream = new MemoryStream()) {
				image.Save(stream, ImageFormat.Png);
				return "data:image/png;base64," + Convert.ToBase64String(stream.ToArray());
			}
		}
		protected override void AddAttributesToRender(HtmlTextWriter writer) {
			base.AddAttributesToRender(writer);
			if(Image != null) {
				writer.AddAttribute(HtmlTextWriterAttribute.Src, ToDataUrl(Image));
				// Only the height is written, so the browser scales the width in proportion.
				if(CustomImageHeight > 0) {
					writer.AddAttribute(HtmlTextWriterAttribute.Height, CustomImageHeight.ToString(System.Globalization.CultureInfo.InvariantCulture));
				}
			}
			// An empty alt is written with or without an image.
			writer.AddAttribute(HtmlTextWriterAttribute.Alt, "");
		}
	}
	/// <summary>
	/// An image asked for by key (QueryImage) when the control is shown; in a popup or inline.
	/// </summary>
	public class DropDownImageEdit : ImageEdit {
		readonly bool showInPopup;
		readonly int key;
		public DropDownImageEdit(bool readOnly, bool showInPopup, int key) : base(readOnly) {
			this.showInPopup = showInPopup;
			this.key = key;
		}
		public event EventHandler<QueryImageEventArgs> QueryImage;
		protected override void OnPreRender(EventArgs e) {
			base.OnPreRender(e);
			// Asked in OnPreRender, before attributes are rendered; with no handler the Image set
			// earlier stays.
			if(QueryImage != null) {
				QueryImageEventArgs args = new QueryImageEventArgs(key);
				QueryImage(this, args);
				Image = args.Image;
			}
		}
	}
}
