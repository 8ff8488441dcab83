/*
 * Converts the framework alignment that AlignmentProvider gives for a value type into the ASP.NET
 * HorizontalAlign used by web controls.
 */
using System;
using System.Web.UI.WebControls;
using DevExpress.ExpressApp.Editors;

namespace DevExpress.ExpressApp.Web.Editors {
    public class WebAlignmentProvider {
        public static HorizontalAlign GetAlignment(Type type) {
            Alignment framework = AlignmentProvider.GetAlignment(type);
            // Starts as NotSet, so any Alignment value other than the four handled below comes
            // back as NotSet.
            HorizontalAlign horAlign = HorizontalAlign.NotSet;
            switch (framework) {
                case Alignment.Right:
                    horAlign = HorizontalAlign.Right;
                    break;
                case Alignment.Left:
                    horAlign = HorizontalAlign.Left;
                    break;
                case Alignment.Center:
                    horAlign = HorizontalAlign.Center;
                    break;
                case Alignment.Justify:
                    horAlign = HorizontalAlign.Justify;
                    break;
            }
            return horAlign;
        }

    }
}
