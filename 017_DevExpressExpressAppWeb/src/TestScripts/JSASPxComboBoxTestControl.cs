/*
 * Drives an ASPxComboBox from test scripts by item text. Reading returns the editor's text, and
 * writing selects the first list item whose text matches exactly. Both properties are virtual, so
 * a subclass can replace the client class name or the scripts.
 */
namespace DevExpress.ExpressApp.Web.TestScripts {
    public class JSASPxComboBoxTestControl : IJScriptTestControl {
        public const string ClassName = "ASPxComboBox";
        #region IJScriptTestControl Members
        public virtual string JScriptClassName {
            get { return ClassName; }
        }
        public virtual TestScriptsDeclarationBase ScriptsDeclaration {
            get {
                ASPxStandardTestControlScriptsDeclaration decl = new ASPxStandardTestControlScriptsDeclaration(); decl.GetTextFunctionBody =
                @"                    
					return this.control.GetText();";
                // Items are compared in index order and the loop stops at the first exact match.
                // After SetSelectedIndex, aspxEValueChanged is called with the control name. If no
                // item text equals the value, an error naming the caption is logged.
                decl.SetTextFunctionBody =
@"
					var isFound = false;					
					for(i = 0; i < this.control.GetItemCount(); i++) {
						if(this.control.GetItem(i).text == value) {
							this.control.SetSelectedIndex(i);
							aspxEValueChanged(this.control.name);
							isFound = true;
							break;
						}
					}
					if (!isFound) {
						this.LogOperationError('It is impossible to set value in control: ' + this.caption + '. The list does not contains value');
					}";
                // Act reuses SetText, so acting with a value selects that list item.
                decl.ActFunctionBody = @"
					this.SetText(value);";
                decl.IsEnabledFunctionBody = @"
					return this.control.GetEnabled();
				";
                return decl;
            }
        }
        #endregion
    }
}
