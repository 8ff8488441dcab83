/*
 * Supplies the JavaScript function bodies that test scripts use to drive an ASPxButtonEdit editor
 * in the browser. They read and write its value, check whether its input accepts typing, and click
 * its first button.
 */
namespace DevExpress.ExpressApp.Web.TestScripts {
    public class JSASPxButtonEditTestControl : IJScriptTestControl {
        public const string ClassName = "ASPxButtonEdit";
        #region IJScriptTestControl Members
        public string JScriptClassName {
            get { return ClassName; }
        }
        static JSASPxButtonEditTestControl() {
        }
        public TestScriptsDeclarationBase ScriptsDeclaration {
            get {
                // Each read of this property builds a new declaration, so callers get separate
                // instances.
                StandardTestControlScriptsDeclaration result = new ASPxStandardTestControlScriptsDeclaration();
                result.IsEnabledFunctionBody = @"
				return !this.control.inputElement.readOnly;
				";
                result.SetTextFunctionBody = @"		
				this.control.SetValue(value);
				";
                result.GetTextFunctionBody = @"
				return this.control.GetValue();
				";
                // Act always targets button index 0. If that button is disabled, it logs an
                // operation error instead of clicking.
                result.ActFunctionBody = @"
				if(this.control.GetButton(0).isDisabled){
					this.LogOperationError('It is to execute Edit action in control: ' + this.caption);
				}else{
					aspxBEClick(this.control.name, 0);
				}
				";
                return result;
            }
        }
        #endregion
    }
}
