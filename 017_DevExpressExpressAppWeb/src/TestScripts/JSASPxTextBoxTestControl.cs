/*
 * Supplies the JavaScript function bodies that test scripts use for text boxes under the class
 * name ASPxTextBox. Get returns the editor value, or an empty string when it is null. Set
 * validates the input before writing the value and posting back.
 */
namespace DevExpress.ExpressApp.Web.TestScripts
{
	internal class JSASPxTextBoxTestControl : IJScriptTestControl{
		public const string ClassName = "ASPxTextBox";
		#region Script declarations
        private static StandardTestControlScriptsDeclaration scriptDeclatation;
        /// <summary>
        /// Runs once and shares its declaration across all instances.
        /// </summary>
        static JSASPxTextBoxTestControl() {
            scriptDeclatation = new ASPxStandardTestControlScriptsDeclaration();
			scriptDeclatation.GetTextFunctionBody = @"
			var value = this.control.GetValue();			
			return (value == null) ? '' : value;
			";
            // The length check runs before the read-only check. For example, with maxLength 5, the
            // value "abcdef" (length 6) logs an error and nothing is written.
            scriptDeclatation.SetTextFunctionBody = @"
			//B34542
			if(this.control.inputElement.maxLength < value.length){
				this.LogOperationError('Editor MaxLength ' + this.control.inputElement.maxLength + ' < input value length ' + value.length);
				return;
			}
			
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
		#endregion
		#region IJScriptTestControl Members

        public string JScriptClassName{
            get { return ClassName; }
        }
        public TestScriptsDeclarationBase ScriptsDeclaration {
            get { return scriptDeclatation; }
		}
		#endregion
	}
}
