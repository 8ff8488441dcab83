/*
 * Registers an editor for Double properties that reuses the Single editor's float spin setup,
 * format and mask.
 */
using System;
using DevExpress.ExpressApp.Editors;
using DevExpress.ExpressApp.Utils;

namespace DevExpress.ExpressApp.Web.Editors.ASPx {
    [PropertyEditor(typeof(Double))]
    public class ASPxDoublePropertyEditor : ASPxFloatPropertyEditor {
        public ASPxDoublePropertyEditor(Type objectType, DictionaryNode info)
            : base(objectType, info) {
        }
    }
}
