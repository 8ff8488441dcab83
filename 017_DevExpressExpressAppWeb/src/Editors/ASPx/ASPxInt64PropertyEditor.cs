/*
 * Registers an editor for Int64 properties that reuses the integer editor from
 * ASPxIntPropertyEditor unchanged.
 */
using System;
using DevExpress.ExpressApp.Editors;

namespace DevExpress.ExpressApp.Web.Editors.ASPx {
    [PropertyEditor(typeof(Int64))]
    public class ASPxInt64PropertyEditor : ASPxIntPropertyEditor {
        public ASPxInt64PropertyEditor(Type objectType, DictionaryNode info) : base(objectType, info) { }
    }
}
