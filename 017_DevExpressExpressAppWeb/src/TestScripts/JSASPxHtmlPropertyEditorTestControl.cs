/*
 * Supplies the JavaScript class name and script bodies that let client-side tests read, write and
 * check whether an HTML editor control is enabled.
 */
using System.Web.UI;
using DevExpress.ExpressApp.Web.TestScripts;
using DevExpress.ExpressApp.Utils;

namespace DevExpress.ExpressApp.Web.TestScripts {
    public class JSASPxHtmlPropertyEditorTestControl : IJScriptTestControl {
        public const string ClasssName = "ASPxHtmlPropertyEditor";
        public string JScriptClassName {
            get { return ClasssName; }
        }
        /// <summary>
        /// Each read of this property builds a new declaration object.
        /// </summary>
        public TestScriptsDeclarationBase ScriptsDeclaration {
            get {
                ASPxStandardTestControlScriptsDeclaration declaration = new ASPxStandardTestControlScriptsDeclaration();
                // A null HTML value is returned as an empty string, so the text getter never
                // yields null.
                declaration.GetTextFunctionBody = @"
					var value = this.control.GetHtml();
					return (value == null) ? '' : value;
					";
                declaration.IsEnabledFunctionBody = @"
					return !this.control.disabled; 
					";
                // The script writes the incoming value as the editor's HTML.
                declaration.SetTextFunctionBody = @"
					this.control.SetHtml(value);
					";
                return declaration;
            }
        }
    }
}
