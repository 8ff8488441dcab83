/*
 * Provides the property editors built on the suite's web editors. ASPxPropertyEditor adapts
 * WebPropertyEditor to ASPx controls: it hooks each edit control's ValueChanged to the write path
 * and maps read-only state onto the control. Its subclasses supply the control and the conversion
 * between it and the member type for strings, integers, enumerations, types and criteria. The
 * Standard namespace adds a read-only default editor and a float editor on text boxes, and
 * ListPropertyEditor hosts a nested list view of a collection member in its own frame, rebuilt
 * with its filters on each request. Values go in through ReadEditModeValueCore and come back
 * through GetControlValueCore.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Web.UI;
using System.Web.UI.WebControls;
using DevExpress.ExpressApp.Actions;
using DevExpress.ExpressApp.DC;
using DevExpress.ExpressApp.Editors;
using DevExpress.ExpressApp.Templates;
using DevExpress.ExpressApp.Utils;
using DevExpress.ExpressApp.Web.TestScripts;

using DevExpress.Web.ASPxEditors;

namespace DevExpress.ExpressApp.Web.Editors.ASPx {
	/// <summary>
	/// A property editor on the suite's web editors: its control is an ASPx editor whose value
	/// change writes the property.
	/// </summary>
	public abstract class ASPxPropertyEditor : WebPropertyEditor {
		protected ASPxPropertyEditor(Type objectType, DictionaryNode info) : base(objectType, info) { }
		public ASPxEditBase ASPxEditor {
			get { return Editor as ASPxEditBase; }
		}
		protected abstract WebControl CreateEditModeControlCoreInternal();
		/// <summary>
		/// AutoPostBack follows ImmediatePostData, so an immediate member posts on each change and
		/// its value is written at once; otherwise the change is written on a later postback.
		/// </summary>
		protected virtual void SetupControl(WebControl control) {
			ASPxEdit edit = control as ASPxEdit;
			if(edit != null) {
				edit.AutoPostBack = ImmediatePostData;
				edit.ValueChanged += EditValueChangedHandler;
			}
		}
		/// <summary>
		/// Each subclass's control passes through SetupControl, so subclasses only need to build
		/// it.
		/// </summary>
		protected override WebControl CreateEditModeControlCore() {
			WebControl result = CreateEditModeControlCoreInternal();
			SetupControl(result);
			return result;
		}
		protected override void ApplyReadOnly() {
			ASPxEditBase edit = ASPxEditor;
			if(edit != null) {
				// Sets the editor's own ReadOnly instead of disabling it as the base class does.
				edit.ReadOnly = ReadOnly.ResultValue || !AllowEdit;
			}
		}
		protected override object GetControlValueCore() {
			return ASPxEditor == null ? null : ASPxEditor.Value;
		}
		protected override void ReadEditModeValueCore() {
			if(ASPxEditor != null) {
				ASPxEditor.Value = PropertyValue;
			}
		}
		/// <summary>
		/// Unhooking the handler stops a dropped control from writing into the object.
		/// </summary>
		public override void BreakLinksToControl(bool unwireEventsOnly) {
			ASPxEdit edit = Editor as ASPxEdit;
			if(edit != null) {
				edit.ValueChanged -= EditValueChangedHandler;
			}
			base.BreakLinksToControl(unwireEventsOnly);
		}
	}
	[PropertyEditor(typeof(string))]
	public class ASPxStringPropertyEditor : ASPxPropertyEditor {
		public ASPxStringPropertyEditor(Type objectType, DictionaryNode info) : base(objectType, info) { }
		public new ASPxTextEdit Editor {
			get { return (ASPxTextEdit)base.Editor; }
		}
		protected override WebControl CreateEditModeControlCoreInternal() {
			ASPxTextEdit result;
			// A RowCount above one gives a multi-line memo with that many rows; one or less gives
			// a single-line text box.
			if(InfoWrapper.RowCount > 1) {
				result = new ASPxMemo();
				((ASPxMemo)result).Rows = InfoWrapper.RowCount;
			}
			else {
				result = RenderHelper.CreateASPxTextBox();
			}
			result.MaxLength = MaxLength;
			result.Password = IsPassword;
			return result;
		}
		protected override object GetControlValueCore() {
			string text = Editor.Text;
			// An empty box stores null, not an empty string.
			return string.IsNullOrEmpty(text) ? null : text;
		}
		protected override void ReadEditModeValueCore() {
			// A password is never put back into the box; WriteValueCore then keeps the stored one
			// when the box posts back empty.
			Editor.Text = IsPassword ? string.Empty : GetPropertyDisplayValue();
		}
		protected override IJScriptTestControl GetEditorTestControlImpl() {
			return new JSASPxTextBoxTestControl();
		}
	}
	/// <summary>
	/// A number editor (a spin box) for integer members; the derived editors show other numbers.
	/// </summary>
	[PropertyEditor(typeof(int))]
	public class ASPxIntPropertyEditor : ASPxPropertyEditor {
		public const string IntDefaultDisplayFormat = "{0}";
		public const string IntDefaultEditMask = "d";
		string editMask;
		public ASPxIntPropertyEditor(Type objectType, DictionaryNode info) : base(objectType, info) {
			// With no DisplayFormat in the model, "{0}" formats the value plainly.
			if(string.IsNullOrEmpty(DisplayFormat)) {
				DisplayFormat = IntDefaultDisplayFormat;
			}
			// The model's EditMask attribute, or "d" when it has none.
			editMask = info.GetAttributeValue("EditMask", IntDefaultEditMask);
		}
		public string EditMask {
			get { return editMask; }
			set { editMask = value; }
		}
		protected override WebControl CreateEditModeControlCoreInternal() {
			ASPxSpinEdit result = new ASPxSpinEdit();
			RenderHelper.SetupASPxWebControl(result);
			result.NumberType = SpinEditNumberType.Integer;
			CreateRestrictions(result);
			return result;
		}
		/// <summary>
		/// Hook for subclasses to restrict the spin edit; this class sets no limits.
		/// </summary>
		protected virtual void CreateRestrictions(WebControl spinEdit) {
		}
		protected override object GetControlValueCore() {
			object value = ASPxEditor.Value;
			if(value == null) {
				// An empty spin box gives null for a nullable member and the type's default (0 for
				// int) for any other.
				return AllowNull ? null : Activator.CreateInstance(MemberInfo.MemberType);
			}
			// For int? the target is the underlying int, because ChangeType cannot convert to a
			// Nullable type; a value of 5 from the spin box becomes int 5.
			Type type = Nullable.GetUnderlyingType(MemberInfo.MemberType) ?? MemberInfo.MemberType;
			return Convert.ChangeType(value, type, CultureInfo.CurrentCulture);
		}
		protected override string GetPropertyDisplayValue() {
			return GetFormattedValue();
		}
		protected override IJScriptTestControl GetEditorTestControlImpl() {
			return new JSASPxSpinTestControl();
		}
	}
	/// <summary>
	/// A drop-down of an enumeration's captions.
	/// </summary>
	[PropertyEditor(typeof(Enum))]
	public class ASPxEnumPropertyEditor : ASPxPropertyEditor {
		EnumDescriptor descriptor;
		public ASPxEnumPropertyEditor(Type objectType, DictionaryNode info) : base(objectType, info) { }
		protected virtual Type GetEnumType() {
			return MemberInfo.MemberType;
		}
		EnumDescriptor Descriptor {
			get {
				// Built once, on first use, from GetEnumType, which subclasses may override.
				if(descriptor == null) {
					descriptor = new EnumDescriptor(GetEnumType());
				}
				return descriptor;
			}
		}
		protected override WebControl CreateEditModeControlCoreInternal() {
			ASPxComboBox result = RenderHelper.CreateASPxComboBox();
			foreach(object value in Enum.GetValues(Descriptor.EnumType)) {
				result.Items.Add(Descriptor.GetCaption(value), value);
			}
			return result;
		}
		protected override void ReadEditModeValueCore() {
			object value = PropertyValue;
			// A stored underlying number such as 2 becomes the enum member with that value, so the
			// combo box can match an item.
			if(value != null && !Descriptor.EnumType.IsInstanceOfType(value)) {
				value = Enum.ToObject(Descriptor.EnumType, value);
			}
			ASPxEditor.Value = value;
		}
		protected override object GetControlValueCore() {
			return ((ASPxComboBox)ASPxEditor).Value;
		}
		protected override string GetPropertyDisplayValue() {
			object value = PropertyValue;
			// The same number-to-member conversion lets a stored number show its caption.
			return value == null ? string.Empty : Descriptor.GetCaption(Descriptor.EnumType.IsInstanceOfType(value) ? value : Enum.ToObject(Descriptor.EnumType, value));
		}
		protected override IJScriptTestControl GetEditorTestControlImpl() {
			return new JSASPxComboBoxTestControl();
		}
	}
	/// <summary>
	/// A drop-down of the business classes that suit the member (IsSuitableType).
	/// </summary>
	[PropertyEditor(typeof(Type))]
	public class ASPxTypePropertyEditor : ASPxPropertyEditor {
		public ASPxTypePropertyEditor(Type objectType, DictionaryNode info) : base(objectType, info) { }
		protected virtual bool IsSuitableType(Type type) {
			return true;
		}
		protected override WebControl CreateEditModeControlCoreInternal() {
			ASPxComboBox result = RenderHelper.CreateASPxComboBox();
			// The first item stands for no type and has a null value.
			result.Items.Add(EmptyValue, null);
			List<ITypeInfo> types = new List<ITypeInfo>(XafTypesInfo.Instance.PersistentTypes);
			// Ordinal sort by full name, so "A.B" comes before "A.a" because uppercase letters
			// sort first.
			types.Sort((a, b) => string.Compare(a.FullName, b.FullName, StringComparison.Ordinal));
			foreach(ITypeInfo typeInfo in types) {
				if(IsSuitableType(typeInfo.Type)) {
					// The item's value is the full name, which GetControlValueCore resolves back
					// to a type.
					result.Items.Add(CaptionHelper.GetClassCaption(typeInfo.FullName), typeInfo.FullName);
				}
			}
			return result;
		}
		protected override void ReadEditModeValueCore() {
			Type type = PropertyValue as Type;
			ASPxEditor.Value = type == null ? null : type.FullName;
		}
		protected override object GetControlValueCore() {
			string name = ((ASPxComboBox)ASPxEditor).Value as string;
			// An empty selection maps to null; any other name is resolved through the types info.
			return string.IsNullOrEmpty(name) ? null : XafTypesInfo.Instance.FindTypeInfo(name).Type;
		}
		protected override string GetPropertyDisplayValue() {
			Type type = PropertyValue as Type;
			return type == null ? string.Empty : CaptionHelper.GetClassCaption(type.FullName);
		}
	}
	/// <summary>
	/// A criteria member's editor: the criteria text, edited in a text box.
	/// </summary>
	/// <summary>
	/// Edits a criteria string with the criteria editor, whose columns are the members of the class
	/// that the member named by CriteriaObjectTypeMemberAttribute holds.
	/// </summary>
	public class ASPxPopupCriteriaPropertyEditor : ASPxPropertyEditor, IComplexPropertyEditor {
		ObjectSpace objectSpace;
		XafApplication application;
		public ASPxPopupCriteriaPropertyEditor(Type objectType, DictionaryNode info) : base(objectType, info) { }
		public void Setup(ObjectSpace objectSpace, XafApplication application) {
			this.objectSpace = objectSpace;
			this.application = application;
		}
		ASPxCriteriaEdit CriteriaEdit {
			get { return base.Editor as ASPxCriteriaEdit; }
		}
		protected override WebControl CreateEditModeControlCoreInternal() {
			ASPxCriteriaEdit result = new ASPxCriteriaEdit();
			// The control's FilterExpressionChanged is wired straight to the write path.
			result.FilterExpressionChanged += EditValueChangedHandler;
			return result;
		}
		protected override object GetControlValueCore() {
			// An empty expression is stored as null.
			return string.IsNullOrEmpty(CriteriaEdit.FilterExpression) ? null : CriteriaEdit.FilterExpression;
		}
		protected override void ReadEditModeValueCore() {
			CriteriaObjectTypeMemberAttribute typeMember = MemberInfo.FindAttribute<CriteriaObjectTypeMemberAttribute>();
			// The class whose members become columns is read from another member of the same
			// object, named by the attribute; if that member holds typeof(X), the columns are X's
			// members. With no attribute, no current object or a non-Type value, the columns are
			// left as they are.
			Type dataType = typeMember == null || CurrentObject == null ? null : XafTypesInfo.Instance.FindTypeInfo(ObjectType).FindMember(typeMember.MemberName).GetValue(CurrentObject) as Type;
			if(dataType != null && application != null) {
				CriteriaEdit.PopulateColumns(new CriteriaEditorHelper(application, objectSpace, XafTypesInfo.Instance.FindTypeInfo(dataType)));
			}
			// A null criteria shows as an empty expression.
			CriteriaEdit.FilterExpression = (string)PropertyValue ?? "";
		}
	}
	/// <summary>
	/// Shows a colour as a swatch with its name.
	/// </summary>
	public static class ASPxColorPropertyEditor {
		public static string GetPropertyTextValue(Color color) {
			// An empty colour gives "", a named one its name, and any other its HTML form such as
			// "#FF8000".
			return color.IsEmpty ? string.Empty : color.IsNamedColor ? color.Name : ColorTranslator.ToHtml(color);
		}
		public static WebControl CreateViewModeControl(Color color, string text) {
			Panel result = new Panel();
			Panel swatch = new Panel();
			swatch.Style["display"] = "inline-block";
			swatch.Style["width"] = "12px";
			swatch.Style["height"] = "12px";
			swatch.BackColor = color;
			result.Controls.Add(swatch);
			// The text is HTML-encoded, and the leading space separates it from the swatch.
			result.Controls.Add(new LiteralControl(" " + System.Web.HttpUtility.HtmlEncode(text)));
			return result;
		}
	}
}
namespace DevExpress.ExpressApp.Web.Editors.Standard {
	/// <summary>
	/// The editor of a member with no editor of its own: its text, read-only.
	/// </summary>
	[PropertyEditor]
	public class DefaultPropertyEditor : TextBoxPropertyEditor {
		public DefaultPropertyEditor(Type objectType, DictionaryNode info) : base(objectType, info) {
			// Because ReadOnly is an OR list, this entry keeps the editor read-only whatever other
			// entries say.
			ReadOnly.SetItemValue("DefaultPropertyEditor", true);
		}
		protected override object GetControlValueCore() {
			// The control is not read; the member's own value is handed back.
			return PropertyValue;
		}
	}
	[PropertyEditor(typeof(float))]
	public class FloatPropertyEditor : TextBoxPropertyEditor {
		public FloatPropertyEditor(Type objectType, DictionaryNode info) : base(objectType, info) { }
		protected override object GetControlValueCore() {
			// An empty box gives null only for a nullable member; for any other, parsing "" throws
			// a FormatException, which WriteValue reports on the page.
			if(AllowNull && string.IsNullOrEmpty(Editor.Text)) {
				return null;
			}
			Type type = Nullable.GetUnderlyingType(MemberInfo.MemberType) ?? MemberInfo.MemberType;
			// The text is parsed as a double in the current culture with any number style, then
			// converted: "1,5" in a comma-decimal culture becomes 1.5 and then float 1.5.
			return Convert.ChangeType(Double.Parse(Editor.Text, NumberStyles.Any, CultureInfo.CurrentCulture), type, CultureInfo.CurrentCulture);
		}
	}
}
namespace DevExpress.ExpressApp.Web {
	/// <summary>
	/// A collection member: a nested list view of the collection in a frame of its own, with the
	/// list's actions (New, Delete, Link, Unlink).
	/// </summary>
	public class ListPropertyEditor : DevExpress.ExpressApp.Web.Editors.WebPropertyEditor, IComplexPropertyEditor {
		XafApplication application;
		ObjectSpace objectSpace;
		Frame frame;
		public ListPropertyEditor(Type objectType, DictionaryNode info) : base(objectType, info) { }
		public void Setup(ObjectSpace objectSpace, XafApplication application) {
			this.objectSpace = objectSpace;
			this.application = application;
		}
		public Frame Frame {
			get { return frame; }
		}
		public ListView ListView {
			get { return frame == null ? null : frame.View as ListView; }
		}
		Control CreateListControl() {
			Panel result = new Panel();
			result.CssClass = "NestedListView";
			// Without Setup or a current object, an empty panel is shown.
			if(application == null || CurrentObject == null) {
				return result;
			}
			PropertyCollectionSource collectionSource = application.CreatePropertyCollectionSource(objectSpace, ObjectType, CurrentObject, MemberInfo, null);
			// The page makes the list again on every request; the new list keeps the old one's filters (Find).
			if(ListView != null) {
				// ListView is still the previous request's view here, because frame is replaced
				// only below; each criteria entry is copied by key.
				foreach(string key in ListView.CollectionSource.Criteria.Keys) {
					collectionSource.Criteria[key] = ListView.CollectionSource.Criteria[key];
				}
			}
			// The nested list uses the default list view model of the collection's element type.
			ListView listView = application.CreateListView(application.FindViewInfo(application.GetListViewId(MemberInfo.ListElementType)), collectionSource, false);
			// The nested frame holds the list view, and its template is added to the panel so the
			// frame renders inside it.
			frame = application.CreateNestedFrame(TemplateContext.NestedFrame);
			frame.SetView(listView);
			NestedFrameTemplate template = new NestedFrameTemplate(frame);
			template.ID = "Frame";
			frame.SetTemplate(template);
			result.Controls.Add(template);
			return result;
		}
		protected override WebControl CreateEditModeControlCore() {
			return (WebControl)CreateListControl();
		}
		/// <summary>
		/// View mode builds the same list, so the nested list looks the same in both modes.
		/// </summary>
		protected override WebControl CreateViewModeControlCore() {
			return (WebControl)CreateListControl();
		}
		protected override object GetControlValueCore() {
			// The control has no value of its own, so the collection is returned as it is.
			return PropertyValue;
		}
		// The nested list shows its objects as they are now (a popup may have changed them).
		protected override void ReadEditModeValueCore() {
			if(ListView != null && ListView.Editor != null) {
				ListView.Editor.Refresh();
			}
		}
		protected override void ReadViewModeValueCore() {
			ReadEditModeValueCore();
		}
		protected override bool IsMemberSetterRequired() {
			// WriteValueCore skips the assignment, so the collection object itself is never
			// replaced.
			return false;
		}
		protected override void Dispose(bool disposing) {
			// The nested frame is disposed along with the editor.
			if(disposing && frame != null) {
				frame.Dispose();
				frame = null;
			}
			base.Dispose(disposing);
		}
	}
}
