/*
 * An obsolete subclass that adds nothing: it only passes the parametrized action to the base
 * item's constructor.
 */
using System;
using System.Web.UI.WebControls;
using DevExpress.Web.ASPxEditors;
using DevExpress.ExpressApp;
using DevExpress.ExpressApp.Actions;

namespace DevExpress.ExpressApp.Web.Templates.ActionContainers {
    [System.Obsolete("Use the 'ParametrizedActionItem' class instead.")]
    public class VerticalParametrizedActionItem : ParametrizedActionItem{
        public VerticalParametrizedActionItem(ParametrizedAction action)
            : base(action){}
    }
}
