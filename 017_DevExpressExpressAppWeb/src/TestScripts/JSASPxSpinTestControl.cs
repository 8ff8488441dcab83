/*
 * Drives an ASPxSpin numeric editor. Its script declaration is built once in the static
 * constructor, and every ScriptsDeclaration read returns that same instance.
 */
namespace DevExpress.ExpressApp.Web.TestScripts {
    public class JSASPxSpinTestControl : IJScriptTestControl {
        public const string ClassName = "ASPxSpin";
        /// <summary>
        /// Shared by all instances, so any change a caller makes to this object is seen by every
        /// later reader.
        /// </summary>
        static StandardTestControlScriptsDeclaration scriptDeclatation;
        static JSASPxSpinTestControl() {
            scriptDeclatation = new ASPxStandardTestControlScriptsDeclaration();			
			// The control formats its own number. Concatenating with '' turns a non-null result
			// into a string, and null becomes an empty string.
			scriptDeclatation.GetTextFunctionBody = @"
			//TODO Morgan 
			// replace next line with 'var value = this.control.GetText();'
			var value = this.control.GetFormattedNumber(this.control.GetNumber());
			return (value == null) ? '' : '' + value;
			";
			// Same rules as the memo editor: read-only logs an error and returns, and auto
			// postback triggers xafDoPostBack after setting the value.
			scriptDeclatation.SetTextFunctionBody = @"
		if(this.control.inputElement.readOnly) {
			this.LogOperationError('Editor ' + this.caption + ' is readonly.');
			return;
		}			
		
		this.control.SetValue(value);
		
		if(this.autoPostBack) {
		    xafDoPostBack(this.control.name, '');
		}
		";
        }
        #region IJScriptTestControl Members
        public string JScriptClassName {
            get { return ClassName; }
        }
        public TestScriptsDeclarationBase ScriptsDeclaration {
            get { return scriptDeclatation; }
        }
        #endregion
    }
}
