/*
 * Reads and writes the value of an ASPxMemo text area from test scripts.
 */
namespace DevExpress.ExpressApp.Web.TestScripts {
    internal class JSASPxMemoTestControl : IJScriptTestControl {
        public const string ClassName = "ASPxMemo";
        #region IJScriptTestControl Members
        public string JScriptClassName {
            get { return ClassName; }
        }
        public TestScriptsDeclarationBase ScriptsDeclaration {
            get {
                // A null value is returned as an empty string, so scripts comparing text get ''
                // rather than null.
                StandardTestControlScriptsDeclaration result = new ASPxStandardTestControlScriptsDeclaration(); result.GetTextFunctionBody = @"	
					var value = this.control.GetValue();			
					return (value == null) ? '' : value;
					";
                // Writing to a read-only memo logs an error and returns without changing it.
                // Otherwise the value is set, and when autoPostBack is on, xafDoPostBack is called
                // with the control name.
                result.SetTextFunctionBody = @"
		if(this.control.inputElement.readOnly) {
			this.LogOperationError('Editor ' + this.caption + ' is readonly.');
			return;
		}			
		
		this.control.SetValue(value);
		
		if(this.autoPostBack) {
		    xafDoPostBack(this.control.name, '');
		}
		";
                return result;
            }
        }
        #endregion
    }
}
