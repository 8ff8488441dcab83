/*
 * Supplies the JavaScript function bodies that test scripts use for date editors under the class
 * name ASPxDate. Get returns the formatted date, or an empty string when it is null. Set and Act
 * log an error and stop when the input is read-only. Both raise a postback when autoPostBack is
 * set.
 */
namespace DevExpress.ExpressApp.Web.TestScripts
{
	internal class JSASPxDateTestControl : IJScriptTestControl{
		public const string ClassName = "ASPxDate";
		#region Script declarations
        private static StandardTestControlScriptsDeclaration scriptDeclatation;
        /// <summary>
        /// The static constructor runs once, so every instance shares a single script declaration.
        /// </summary>
        static JSASPxDateTestControl() {
            scriptDeclatation = new ASPxStandardTestControlScriptsDeclaration();
			scriptDeclatation.GetTextFunctionBody = @"
			var value = this.control.GetFormattedDate();
			return (value == null) ? '' : value;
			";
            scriptDeclatation.SetTextFunctionBody = @"
		if(this.control.inputElement.readOnly) {
			this.LogOperationError('Editor ' + this.caption + ' is readonly.');
			return;
		}			
		
			this.control.SetText(value);
			aspxEValueChanged(this.control.name);
		if(this.autoPostBack) {
		    xafDoPostBack(this.control.name, '');
		}
		";
			// Act only acts on the value 'Clear'. Any other value skips the clearing but still
			// posts back when autoPostBack is set.
			scriptDeclatation.ActFunctionBody = @"
		if(this.control.inputElement.readOnly) {
			this.LogOperationError('Editor ' + this.caption + ' is readonly.');
			return;
		}			
				if(value == 'Clear'	){
							this.control.SetText('');
							aspxEValueChanged(this.control.name);
						}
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
