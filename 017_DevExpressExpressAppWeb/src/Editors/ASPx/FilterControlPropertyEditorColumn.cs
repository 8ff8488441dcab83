/*
 * A filter control column whose values are edited through ASPxPropertyEditorProperties and whose
 * value type comes from the wrapped property editor's member.
 */
using System;
using DevExpress.Web.ASPxEditors;

namespace DevExpress.ExpressApp.Web.Editors.ASPx {
    public class FilterControlPropertyEditorColumn : FilterControlEditColumn {
        public FilterControlPropertyEditorColumn() { }
        protected override Type GetPropertyType() {
            // Needs a property editor assigned to the properties first; otherwise the member
            // lookup has nothing to read.
            return PropertiesASPxPropertyEditor.ASPxPropertyEditor.MemberInfo.MemberType;
        }
        protected override EditPropertiesBase CreateEditProperties() {
            return new ASPxPropertyEditorProperties();
        }
        public ASPxPropertyEditorProperties PropertiesASPxPropertyEditor {
            get { return (ASPxPropertyEditorProperties)PropertiesEdit; }
        }
    }
}
