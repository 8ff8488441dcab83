/*
 * A filter control column that edits its values with LookupEditProperties and takes its value type
 * from their member info, so PropertiesEdit must hold the instance that CreateEditProperties
 * creates.
 */
using System;
using DevExpress.Web.ASPxEditors;
#pragma warning disable 1591

namespace DevExpress.ExpressApp.Web.Editors.ASPx {
    public class FilterControlLookupEditColumn : FilterControlEditColumn {
        public FilterControlLookupEditColumn() { }
        protected override Type GetPropertyType() {
            return PropertiesLookupEdit.MemberInfo.MemberType;
        }
        protected override EditPropertiesBase CreateEditProperties() {
            return new LookupEditProperties();
        }
        public LookupEditProperties PropertiesLookupEdit {
            get { return (LookupEditProperties)PropertiesEdit; }
        }
    }
}
