/*
 * Maps an ASPxCheckBox onto the text-based test script interface, where the checked state is read
 * and written as the strings 'True' and 'False'.
 */
namespace DevExpress.ExpressApp.Web.TestScripts {
    public class JSASPxCheckBoxTestControl : IJScriptTestControl {
        public const string ClassName = "ASPxCheckBox";
        #region IJScriptTestControl Members
        public string JScriptClassName {
            get { return ClassName; }
        }
        public TestScriptsDeclarationBase ScriptsDeclaration {
            get {
                ASPxStandardTestControlScriptsDeclaration result = new ASPxStandardTestControlScriptsDeclaration();
                result.GetTextFunctionBody = @"				
				return this.control.GetChecked() ? 'True' : 'False';
				";
                // Only the exact strings 'True' and 'False' are expected, and any other value logs
                // an error. If the script keeps running after the error, the comparison that
                // follows maps a value such as 'yes' to false.
                result.SetTextFunctionBody = @"				
				if(value != 'True' && value != 'False') {
					this.LogOperationError('Available values for bool property are True and False.' + value + 'is not valid value.');
				}			
				var newValue = value == 'True' ? true : false;
				this.control.SetChecked(newValue);
				";
                return result;
            }
        }
        #endregion
    }
}
