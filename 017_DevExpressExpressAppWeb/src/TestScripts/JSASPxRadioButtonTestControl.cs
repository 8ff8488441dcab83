/*
 * Lets test scripts select a radio button bound to the ASPxRadioButtonList client class, which is
 * always reported as enabled.
 */
namespace DevExpress.ExpressApp.Web.TestScripts {
    public class JSASPxRadioButtonTestControl : IJScriptTestControl {
        public const string ClassName = "ASPxRadioButtonList";
        #region IJScriptTestControl Members
        public string JScriptClassName {
            get { return ClassName; }
        }
        public TestScriptsDeclarationBase ScriptsDeclaration {
            get {
                StandardTestControlScriptsDeclaration result = new ASPxStandardTestControlScriptsDeclaration();
                result.IsEnabledFunctionBody = @"
				return true;
				";
                // Only 'True' is accepted, and it triggers the click handler for the control name.
                // Any other value, including 'False', logs an error, since the script offers no
                // way to clear the button.
                result.SetTextFunctionBody = @"
				if(value == 'True'){
					aspxChkOnClick(this.control.name);
				}
				else {
					this.LogError('It is impossible to set false value to radio button');
				}			
				";
                result.GetTextFunctionBody = @"
				return this.control.GetValue();
				";
                return result;
            }
        }
        #endregion
    }
}
