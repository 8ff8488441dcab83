/*
 * Drives a simple lookup editor: a drop-down with action buttons in neighboring table cells. Text
 * is read and written through a temporary ASPxComboBox test object built on the same id and
 * caption, so selection follows the combo box rules of exact item-text matching. Act finds a
 * sibling button by title and clicks it.
 */
namespace DevExpress.ExpressApp.Web.TestScripts {
    internal class JSASPxSimpleLookupTestControl : IJScriptTestControl {
        public const string ClassName = "ASPxSimpleLookup";
        #region IJScriptTestControl Members
        public string JScriptClassName {
            get { return ClassName; }
        }
        public TestScriptsDeclarationBase ScriptsDeclaration {
            get {
                StandardTestControlScriptsDeclaration result = new ASPxStandardTestControlScriptsDeclaration();
                // The helper is recreated on every call, and its targetErrorControl is pointed at
                // this control before use.
                result.GetTextFunctionBody = @"
				var listBox = eval('new ASPxComboBox(this.id, this.caption)');
				listBox.targetErrorControl = this;
				return listBox.GetText();
				";
                result.SetTextFunctionBody = @"
				var listBox = eval('new ASPxComboBox(this.id, this.caption)');
				listBox.targetErrorControl = this;
				listBox.SetText(value);
				";
                // A missing value logs an error and returns, since there is no default action. The
                // row is found two parents above the drop-down's main element. The scan skips
                // nodes without an id, the drop-down itself, and anything that is not a client
                // control exposing GetMainElement.
                result.ActFunctionBody = @"				
				if(value == undefined || value == null)	{
					this.LogOperationError('A default action does not defined for contol ' + this.caption);
					return;
				}
				var row = this.control.GetMainElement().parentElement.parentElement; //TR/TD/DropDownList
				var button = null;
				for(var i = 0; i < row.cells.length; i++) {
					for(var j = 0; j < row.cells[i].childNodes.length; j++) {
						var el = row.cells[i].childNodes[j];
						if(!el.id) 
							continue;
						button = this.GetClientControlById(el.id);
						if(button == this.control || !button || !button.GetMainElement)
							continue;
						if(button.GetMainElement().title == value) {
							button.DoClick();
							return;
						}
					}
				}
				this.LogOperationError('The action ' + value + ' does not defined for contol ' + this.caption);
				";
                // Returns the negation of the control's readOnly property, so an undefined or
                // false readOnly reports enabled and a true one reports disabled.
                result.IsEnabledFunctionBody = @"				
				if(this.control.readOnly != 'udefined') {
					return !this.control.readOnly;
				}
				return true;
                ";
                return result;
            }
        }
        #endregion
    }
}
