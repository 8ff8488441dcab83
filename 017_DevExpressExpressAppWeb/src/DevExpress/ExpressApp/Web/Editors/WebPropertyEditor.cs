/*
 * Base of the web property editors: it manages a control for each request and moves the value
 * between that control and the business object. CreateControlCore builds either the edit control
 * or the view control, as ViewEditMode says, and names it from the property name. OnControlCreated
 * then reads the value into it and applies read-only state, which is applied again whenever the
 * ReadOnly list's result changes. Writes run WriteValue, then WriteValueCore, then the
 * PropertyValue setter, which sets the member and marks the object modified. ResetControl and
 * Dispose unhook the controls through BreakLinksToControl.
 */
using System;
using System.Globalization;
using System.Web.UI;
using System.Web.UI.WebControls;
using DevExpress.ExpressApp.Editors;
using DevExpress.ExpressApp.NodeWrappers;
using DevExpress.ExpressApp.Web.TestScripts;

namespace DevExpress.ExpressApp.Web.Editors {
	/// <summary>
	/// A property editor of a web page: in edit mode its control is Editor (made by
	/// CreateEditModeControlCore), in view mode InplaceViewModeEditor (a label with the formatted
	/// value unless CreateViewModeControlCore gives another). A postback's new control value is
	/// written to the object through EditValueChangedHandler; a value the editor cannot convert is
	/// rejected and reported on the page.
	/// </summary>
	public abstract class WebPropertyEditor : PropertyEditor, ITestable {
		/// <summary>
		/// Text shown for a missing value, such as the empty item of the type drop-down.
		/// </summary>
		public const string EmptyValue = "N/A";
		/// <summary>
		/// Combined with OR: any entry set to true makes the editor read-only, and with no entries
		/// it is false.
		/// </summary>
		readonly BoolList readOnly = new BoolList(false, BoolListOperatorType.Or);
		readonly DetailViewItemInfoNodeWrapper infoWrapper;
		string displayFormat;
		WebControl editor;
		WebControl inplaceViewModeEditor;
		protected bool skipEditModeDataBind;
		bool isDisposed;
		protected WebPropertyEditor(Type objectType, DictionaryNode info)
			: base(objectType, info) {
			infoWrapper = new DetailViewItemInfoNodeWrapper(info);
			displayFormat = info.GetAttributeValue("DisplayFormat");
			// Each change of the combined result applies the read-only state to the live control
			// again.
			readOnly.ResultValueChanged += delegate { ApplyReadOnly(); };
		}
		public event EventHandler ValueRead;
		public event EventHandler<ValueStoringEventArgs> ValueStoring;
		public DetailViewItemInfoNodeWrapper InfoWrapper {
			get { return infoWrapper; }
		}
		public BoolList ReadOnly {
			get { return readOnly; }
		}
		public string DisplayFormat {
			get { return displayFormat; }
			set { displayFormat = value; }
		}
		public bool ImmediatePostData {
			get { return infoWrapper.ImmediatePostData; }
		}
		public bool IsPassword {
			get { return Info.GetAttributeBoolValue("IsPassword", false); }
		}
		public int MaxLength {
			get { return Info.GetAttributeIntValue("MaxLength", 0); }
		}
		public bool AllowNull {
			// True for reference types and Nullable<T>; false for plain value types such as int,
			// and false when no member is known.
			get { return MemberInfo != null && (!MemberInfo.MemberType.IsValueType || Nullable.GetUnderlyingType(MemberInfo.MemberType) != null); }
		}
		public bool DisableReadValueOnLoad { get; set; }
		public virtual bool SupportInlineEdit {
			get { return true; }
		}
		public WebControl Editor {
			get { return editor; }
		}
		public WebControl InplaceViewModeEditor {
			get { return inplaceViewModeEditor; }
		}
		public new object PropertyValue {
			get { return base.PropertyValue; }
			set {
				// Without a current object the value is ignored; marking the object modified also
				// needs a view with an object space.
				if(CurrentObject != null) {
					MemberInfo.SetValue(CurrentObject, value);
					if(View != null && View.ObjectSpace != null) {
						View.ObjectSpace.SetModified(CurrentObject);
					}
				}
			}
		}
		protected abstract WebControl CreateEditModeControlCore();
		protected virtual WebControl CreateViewModeControlCore() {
			Label result = new Label();
			result.CssClass = "Editor";
			return result;
		}
		protected override object CreateControlCore() {
			if(ViewEditMode == ViewEditMode.Edit) {
				editor = CreateEditModeControlCore();
				// For property Name the ID starts as "Name_Edit" in edit mode or "Name_View"
				// otherwise, and WebIdHelper corrects it.
				editor.ID = WebIdHelper.GetCorrectedId(PropertyName + "_Edit");
				return editor;
			}
			inplaceViewModeEditor = CreateViewModeControlCore();
			inplaceViewModeEditor.ID = WebIdHelper.GetCorrectedId(PropertyName + "_View");
			return inplaceViewModeEditor;
		}
		protected override void OnControlCreated() {
			// DisableReadValueOnLoad lets an owner fill the control itself; read-only state is
			// applied either way.
			if(!DisableReadValueOnLoad) {
				ReadValue();
			}
			ApplyReadOnly();
		}
		/// <summary>
		/// Makes the control again (after the editor's kind of control may have changed).
		/// </summary>
		protected void PostBackSafetyRecreateControl() {
			if(Control == null) {
				return;
			}
			Control parent = ((Control)Control).Parent;
			// The old control's place in its parent is kept so the new one takes the same slot;
			// the index is -1 when there is no parent.
			int index = parent != null ? parent.Controls.IndexOf((Control)Control) : -1;
			ResetControl();
			CreateControl();
			if(parent != null && index >= 0) {
				// Removing at that index and adding there again keeps the sibling order.
				parent.Controls.RemoveAt(index);
				parent.Controls.AddAt(index, (Control)Control);
			}
		}
		/// <summary>
		/// Forgets the controls (a page makes them again on every request).
		/// </summary>
		public override void ResetControl() {
			BreakLinksToControl(false);
			editor = null;
			inplaceViewModeEditor = null;
			base.ResetControl();
		}
		protected virtual void ApplyReadOnly() {
			if(editor != null) {
				// Enabled only when nothing marks it read-only and AllowEdit holds.
				editor.Enabled = !readOnly.ResultValue && AllowEdit;
			}
		}
		protected abstract object GetControlValueCore();
		protected override object ControlValue {
			get { return GetControlValueCore(); }
		}
		protected virtual string GetPropertyDisplayValue() {
			return GetFormattedValue();
		}
		protected string GetFormattedValue() {
			object value = PropertyValue;
			if(value == null) {
				return string.Empty;
			}
			// Without a format the value's current-culture text is used; with "{0:N2}" a value of
			// 1234.5 becomes "1,234.50" in en-US.
			if(string.IsNullOrEmpty(displayFormat)) {
				return Convert.ToString(value, CultureInfo.CurrentCulture);
			}
			return string.Format(CultureInfo.CurrentCulture, displayFormat, value);
		}
		protected override void ReadValueCore() {
			// Only the controls that exist are filled, and ValueRead fires even when neither does.
			if(editor != null) {
				ReadEditModeValueCore();
			}
			if(inplaceViewModeEditor != null) {
				ReadViewModeValueCore();
			}
			if(ValueRead != null) {
				ValueRead(this, EventArgs.Empty);
			}
		}
		protected abstract void ReadEditModeValueCore();
		protected virtual void ReadViewModeValueCore() {
			ITextControl text = inplaceViewModeEditor as ITextControl;
			if(text != null) {
				// The display text is HTML-encoded before it goes into the control.
				text.Text = System.Web.HttpUtility.HtmlEncode(GetPropertyDisplayValue());
			}
		}
		protected void ReadEditModeValue() {
			if(editor != null) {
				ReadEditModeValueCore();
			}
		}
		protected virtual bool IsMemberSetterRequired() {
			return true;
		}
		protected virtual void OnValueStoring(object newValue) {
			if(ValueStoring != null) {
				ValueStoring(this, new ValueStoringEventArgs(PropertyValue, newValue));
			}
		}
		protected virtual void OnValueStored() {
		}
		protected virtual void WriteValueCore() {
			object value = GetControlValueCore();
			// The browser posts a password box empty: an empty password keeps the stored one.
			if(IsPassword && string.IsNullOrEmpty(value as string)) {
				return;
			}
			// ValueStoring subscribers see the old and new values before the member is set;
			// OnValueStored runs afterwards even when no setter was needed.
			OnValueStoring(value);
			if(IsMemberSetterRequired()) {
				PropertyValue = value;
			}
			OnValueStored();
		}
		/// <summary>
		/// Writes the control's value to the object; a value the editor cannot convert is rejected:
		/// the object keeps its value and the error goes to the page.
		/// </summary>
		public new void WriteValue() {
			// Nothing is written without a current object, outside edit mode, without a control,
			// or when the editor or the member is read-only.
			if(CurrentObject == null || ViewEditMode != ViewEditMode.Edit || editor == null || readOnly.ResultValue || MemberInfo.IsReadOnly) {
				return;
			}
			try {
				WriteValueCore();
			}
			catch(Exception e) {
				// After a conversion error the control is read again from the object, so the
				// rejected input is replaced by the stored value; any other exception propagates.
				if(e is FormatException || e is OverflowException || e is InvalidCastException || e is ArgumentException) {
					ErrorHandling.SetPageError(new FormatException(string.Format(CultureInfo.CurrentCulture, "The value of '{0}' is not valid: {1}", Caption, e.Message), e));
					ReadEditModeValue();
					return;
				}
				throw;
			}
		}
		/// <summary>
		/// Subclasses hook this to their control's value-change events.
		/// </summary>
		protected void EditValueChangedHandler(object sender, EventArgs e) {
			WriteValue();
		}
		public virtual void BreakLinksToControl(bool unwireEventsOnly) {
		}
		public virtual void Refresh() {
			ReadValue();
		}
		protected virtual IJScriptTestControl GetEditorTestControlImpl() {
			return new JSDefaultTestControl();
		}
		protected virtual IJScriptTestControl GetInplaceViewModeEditorTestControlImpl() {
			return new JSLabelTestControl();
		}
		protected virtual string GetEditorClientId() {
			return editor == null ? null : editor.ClientID;
		}
		protected virtual string GetInplaceViewModeEditorClientId() {
			return inplaceViewModeEditor == null ? null : inplaceViewModeEditor.ClientID;
		}
		protected virtual string GetTestCaption() {
			return Caption;
		}
		public string TestCaption {
			get { return GetTestCaption(); }
		}
		public string ClientId {
			// Reports the client id of whichever control the current mode uses.
			get { return ViewEditMode == ViewEditMode.Edit ? GetEditorClientId() : GetInplaceViewModeEditorClientId(); }
		}
		public IJScriptTestControl TestControl {
			get { return ViewEditMode == ViewEditMode.Edit ? GetEditorTestControlImpl() : GetInplaceViewModeEditorTestControlImpl(); }
		}
		protected virtual void Dispose(bool disposing) {
			if(disposing) {
				BreakLinksToControl(false);
			}
		}
		public override void Dispose() {
			// The isDisposed flag makes repeated Dispose calls do nothing.
			if(!isDisposed) {
				isDisposed = true;
				Dispose(true);
				base.Dispose();
			}
		}
	}
	/// <summary>
	/// Carries the member's value before a write and the control's value about to be stored.
	/// </summary>
	public class ValueStoringEventArgs : EventArgs {
		public ValueStoringEventArgs(object oldValue, object newValue) {
			OldValue = oldValue;
			NewValue = newValue;
		}
		public object OldValue { get; private set; }
		public object NewValue { get; private set; }
	}
}
