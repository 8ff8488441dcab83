/*
 * Lets a filter criteria column reuse a property editor's own control. Once a property editor is
 * assigned, CreateEditInstance has it build its control in edit mode and wraps that control in a
 * parameter picker when the member type has criteria parameters. Otherwise it falls back to a
 * plain text box. The in-place value stored by AssignInplaceProperties is written into whichever
 * control results, and it is written again each time the property editor reads its value.
 */
using System;
using System.Web.UI;
using DevExpress.ExpressApp.Editors;
using DevExpress.Web.ASPxEditors;

namespace DevExpress.ExpressApp.Web.Editors.ASPx {
    public class ASPxPropertyEditorProperties : EditPropertiesBase {
        private ASPxPropertyEditor aspxPropertyEditor;
        private object editValue;
        private CriteriaParameterListProvider parameterListProvider;
        public ASPxPropertyEditorProperties() {
            parameterListProvider = new CriteriaParameterListProvider();
        }
        private void propertyEditor_ValueRead(object sender, EventArgs e) {
            ((ASPxEditBase)((ASPxPropertyEditor)sender).Editor).Value = editValue;
        }
        protected override void AssignInplaceProperties(CreateEditorArgs args) {
            base.AssignInplaceProperties(args);
            // Kept for CreateEditInstance and for the ValueRead handler, which run after this
            // call.
            editValue = args.EditValue;
        }
        public override string GetDisplayText(CreateDisplayControlArgs args, bool encode) {
            if(aspxPropertyEditor != null) {
                // The format comes from the property editor: for example, the float default turns
                // 1234.5 into 1,234.5.
                return String.Format(aspxPropertyEditor.DisplayFormat, args.EditValue);
            }
            return base.GetDisplayText(args, encode);
        }
        protected override ASPxEditBase CreateEditInstance() {
            ASPxEditBase editor = null;
            if(aspxPropertyEditor != null) {
                // Read-only reasons are cleared so the control is created editable; the "In
                // Criteria" reason is added only after creation.
                aspxPropertyEditor.ReadOnly.Clear();
                aspxPropertyEditor.ViewEditMode = ViewEditMode.Edit;
                aspxPropertyEditor.CreateControl();
                editor = aspxPropertyEditor.Editor as ASPxEditBase;
                aspxPropertyEditor.ReadOnly.SetItemValue("In Criteria", true);
            }
            if(editor != null && aspxPropertyEditor != null) {
                // Each ValueRead puts the stored criteria value back into the control, and Enabled
                // and ReadOnly on the control itself are forced so the criteria value stays
                // editable.
                aspxPropertyEditor.ValueRead += new EventHandler(propertyEditor_ValueRead);
                editor.Enabled = true;
                editor.ReadOnly = false;
            }
            // Reached with no property editor assigned, or when its control is not an
            // ASPxEditBase.
            if(editor == null) {
                editor = RenderHelper.CreateASPxTextBox();
            }
            // A parameter picker is offered only when the value is empty or already holds a
            // parameter, and only if at least one parameter name matches the member's type.
            if(aspxPropertyEditor != null && (editValue == null || ValueWithParametersEdit.IsValueParametrized(editValue))) {
                if(parameterListProvider.GetParameterNamesByDataType(aspxPropertyEditor.MemberInfo.MemberType).Count > 0) {
                    ValueWithParametersEdit valueWithParametersEdit = new ValueWithParametersEdit();
                    valueWithParametersEdit.ValueEdit = editor;
                    valueWithParametersEdit.SetParameters(parameterListProvider.GetParameterNamesByDataType(aspxPropertyEditor.MemberInfo.MemberType));
                    editor = valueWithParametersEdit;
                }
            }
            // This also writes the value into the wrapper when one was created.
            editor.Value = editValue;
            return editor;
        }
        public ASPxPropertyEditor ASPxPropertyEditor {
            get {
                return aspxPropertyEditor; 
            }
            set {
                // Re-assigning the same editor returns early, so the display format is not copied
                // again.
                if(aspxPropertyEditor == value) {
                    return;
                }
                aspxPropertyEditor = value;
                DisplayFormatString = aspxPropertyEditor.DisplayFormat;
            }
        }
    }
}
