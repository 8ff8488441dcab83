/*
 * Subclasses GridViewDataColumnWithInfo without adding members, passing both constructor arguments
 * unchanged to the base constructor.
 */
using System;
using DevExpress.ExpressApp.NodeWrappers;

namespace DevExpress.ExpressApp.Web.Editors.ASPx
{
    /// <summary>
    /// Callers compiling against this type get a warning pointing them to the base class, which
    /// behaves the same since nothing is overridden.
    /// </summary>
    [Obsolete("Use GridViewDataColumnWithInfo instead")]
    public class GridViewDataTextColumnWithInfo : GridViewDataColumnWithInfo
    {
        public GridViewDataTextColumnWithInfo(ColumnInfoNodeWrapper info, ASPxGridViewColumnTemplatesFactory columnTemplatesFactory)
            : base(info, columnTemplatesFactory) { }
    }
}
