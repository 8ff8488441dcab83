/*
 * Edits Decimal properties through the integer editor, adding currency formatting and fractional
 * input. SetupControl lets a spin editor accept floats, and ReadEditModeValueCore copies the value
 * into it, preferring the formatted display text.
 */
using System;
using System.Web.UI.WebControls;
using DevExpress.ExpressApp.Editors;
using DevExpress.ExpressApp.Web.TestScripts;
using DevExpress.Web.ASPxEditors;

namespace DevExpress.ExpressApp.Web.Editors.ASPx {
    [PropertyEditor(typeof(Decimal))]
    public class ASPxDecimalPropertyEditor : ASPxIntPropertyEditor, ITestable {
        public const string DecimalDefaultDisplayFormat = "{0:C}";
        public const string DecimalDefaultEditMask = "C";
        public ASPxDecimalPropertyEditor(Type objectType, DictionaryNode info)
            : base(objectType, info) {
            // Only formats still equal to the integer defaults are replaced, so a format set
            // elsewhere is kept.
            if(DisplayFormat == IntDefaultDisplayFormat) {
                DisplayFormat = DecimalDefaultDisplayFormat;
            }
            if(EditMask == IntDefaultEditMask) {
                EditMask = DecimalDefaultEditMask;
            }
        }
        protected override void SetupControl(WebControl control) {
            base.SetupControl(control);
            if(control is ASPxSpinEdit) {
                ASPxSpinEdit spinEdit = (ASPxSpinEdit)control;
                spinEdit.NumberType = SpinEditNumberType.Float;
            }
        }
        /// <summary>
        /// Overridden with an empty body and no base call, so this editor creates no restrictions.
        /// </summary>
        protected override void CreateRestrictions(WebControl spinEdit) {
        }
        protected override void ReadEditModeValueCore() {
            if(ASPxEditor is ASPxSpinEdit) {
                ASPxSpinEdit spinEdit = (ASPxSpinEdit)ASPxEditor;
                spinEdit.Value = PropertyValue;
                Decimal value;
                string str = GetPropertyDisplayValue();
                // The display text is used only if it parses as a Decimal; otherwise the raw
                // value's ToString is used, and a null value leaves the text as is.
                if(Decimal.TryParse(str, out value)) {
                    spinEdit.Text = str;
                }
                else if(PropertyValue != null) {
                    spinEdit.Text = PropertyValue.ToString();
                }
            }
        }
    }
}
