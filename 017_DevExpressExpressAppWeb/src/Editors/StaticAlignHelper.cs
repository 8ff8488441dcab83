/*
 * Reads the horizontal and vertical alignment settings from a model node and appends matching CSS
 * class names to a web control's existing CssClass. The two axes are handled independently. A
 * Default value, or any value not listed in a switch, adds nothing for that axis, so one call
 * appends at most two classes.
 */
using DevExpress.ExpressApp.Model.NodeGenerators;
using System.Web.UI.WebControls;
using DevExpress.ExpressApp.NodeWrappers;
using StaticHorizontalAlign = DevExpress.ExpressApp.Editors.StaticHorizontalAlign;
using StaticVerticalAlign = DevExpress.ExpressApp.Editors.StaticVerticalAlign;

namespace DevExpress.ExpressApp.Web.Editors {
    internal class StaticAlignHelper { 
        public static void ApplyAlign(WebControl control, DictionaryNode info) {
            NodeWrapper wrapper = new NodeWrapper(info); 
            // A node without a HorizontalAlign value yields Default, which matches no case below.
            StaticHorizontalAlign horAlign = wrapper.GetEnumValue("HorizontalAlign", StaticHorizontalAlign.Default);
            switch (horAlign) {
                case StaticHorizontalAlign.Center:
                    // Each class is appended with a leading space, so the classes already on the
                    // control are kept. Calling ApplyAlign twice on the same control appends the
                    // classes a second time.
                    control.CssClass += " alignCenter";
                    break;
                case StaticHorizontalAlign.Left:
                    control.CssClass += " alignLeft";
                    break;
                case StaticHorizontalAlign.Right:
                    control.CssClass += " alignRight";
                    break;
            }

            StaticVerticalAlign vertAlign = wrapper.GetEnumValue("VerticalAlign", StaticVerticalAlign.Default);
            switch (vertAlign) {
                case StaticVerticalAlign.Top:
                    control.CssClass += " alignTop";
                    break;
                case StaticVerticalAlign.Middle:
                    control.CssClass += " alignMiddle";
                    break;
                case StaticVerticalAlign.Bottom:
                    control.CssClass += " alignBottom";
                    break;
            }
        }
    }
}
