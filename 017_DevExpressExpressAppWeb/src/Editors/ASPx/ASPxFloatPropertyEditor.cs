/*
 * Edits Single values through the integer spin editor it derives from, replacing the integer
 * default display format and edit mask and switching the spin control to float numbers.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using DevExpress.ExpressApp.Editors;
using DevExpress.ExpressApp.Utils;
using DevExpress.ExpressApp.Web.TestScripts;
using DevExpress.Web.ASPxEditors;

namespace DevExpress.ExpressApp.Web.Editors.ASPx {
    [PropertyEditor(typeof(Single))]
    public class ASPxFloatPropertyEditor : ASPxIntPropertyEditor, ITestable {
        public const string FloatDefaultDisplayFormat = "{0:#,###,##0.##############################}";
        public ASPxFloatPropertyEditor(Type objectType, DictionaryNode info)
            : base(objectType, info) {
            // Only the inherited integer defaults are swapped; a format or mask already set to
            // another value is kept.
            if(DisplayFormat == IntDefaultDisplayFormat) {
                DisplayFormat = FloatDefaultDisplayFormat;
            }
            if(EditMask == IntDefaultEditMask) {
                EditMask = "F";
            }
        }
        protected override void SetupControl(WebControl control) {
            base.SetupControl(control);
            // Other control types get the base setup only.
            if(control is ASPxSpinEdit) {
                ASPxSpinEdit spinEdit = (ASPxSpinEdit)control;
                spinEdit.NumberType = SpinEditNumberType.Float;
            }
        }
        /// <summary>
        /// Left empty, so the float editor applies no restrictions.
        /// </summary>
        protected override void CreateRestrictions(WebControl spinEdit) { }
    }
}
