/*
 * Drives a lookup property editor rendered as a table. The first cell of its first row holds the
 * text editor, and the other child nodes in that row are buttons identified by their title. Text
 * reads and writes go through an extra client function, GetEditControl, which locates the editor's
 * client control. Act locates a button by title and clicks it.
 */
namespace DevExpress.ExpressApp.Web.TestScripts {
    internal class JSASPxLookupProperytEditorTestControl : IJScriptTestControl {
        public const string ClassName = "ASPxLookupPropertyEditor";
        #region IJScriptTestControl Members
        public string JScriptClassName {
            get { return ClassName; }
        }
        public TestScriptsDeclarationBase ScriptsDeclaration {
            get {
                StandardTestControlScriptsDeclaration result = new ASPxStandardTestControlScriptsDeclaration();
                result.SetTextFunctionBody = @"
					return this.GetEditControl().SetText(value);
				";
                result.GetTextFunctionBody = @"
					return this.GetEditControl().GetText();
				";
                // With no value, Act looks for the button titled 'Find'. It scans every child node
                // of every cell in the first row and skips nodes that do not resolve to a client
                // control exposing GetMainElement. It clicks the first title match and returns. If
                // nothing matches, it logs an error.
                result.ActFunctionBody = @"
				if(!value) {
					value = 'Find';
				}
				var row = this.control.rows[0];
				var button = null;
				for(var i = 0; i < row.cells.length; i++) {
					for(var j = 0; j < row.cells[i].childNodes.length; j++) {
						var el = row.cells[i].childNodes[j];
						button = this.GetClientControlById(el.id);
						if(!button || !button.GetMainElement)
							continue;
						if(button.GetMainElement().title == value) {
							button.DoClick();
							return;
						}
					}
				}
				this.LogOperationError('Unknown editor action: ' + value);
				";
                // GetEditControl scans the child nodes of the first cell in the first row. It
                // returns the first node whose id resolves to a client control, and SetText and
                // GetText both depend on it.
                result.AdditionalFunctions = new JSFunctionDeclaration[]{
                new JSFunctionDeclaration(
					"GetEditControl",
					"",
					@"
					if(this.editControl == null){
						for(var j = 0; j < this.control.rows[0].cells[0].childNodes.length; j++) {
							var el = this.control.rows[0].cells[0].childNodes[j];
							editControl = this.GetClientControlById(el.id);
							if(editControl) {
								return editControl;
							}
						}
					}
					return editControl;
					")};
                return result;
            }
        }
        #endregion
    }
}
