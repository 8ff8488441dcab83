/*
 * Edits an int property as a pick from the TEnum values: the base enum editor builds its choices
 * from the type that GetEnumType returns, and the picked value is cast back to int.
 */
using System;
using DevExpress.ExpressApp.Editors;
using DevExpress.ExpressApp.Utils;
using DevExpress.ExpressApp.Web.TestScripts;

namespace DevExpress.ExpressApp.Web.Editors.ASPx {
    [PropertyEditor(typeof(int), false)]
    public class ASPxEnumIntPropertyEditor<TEnum> : ASPxEnumPropertyEditor, ITestable {
        public ASPxEnumIntPropertyEditor(Type objectType, DictionaryNode info) : base(objectType, info) { }
        protected override object GetControlValueCore() {
            return (int)base.GetControlValueCore();
        }
        protected override Type GetEnumType() {
            return typeof(TEnum);
        }
    }
}
