/*
 * Supplies the browser-side test script for the navigation history action container, in the
 * JScript class named below. The act body clicks the child element whose text matches the
 * requested value. The text body reads back the texts of all the children.
 */
using System.Web.UI;
using System.Web.UI.WebControls;
using DevExpress.ExpressApp.Actions;
using DevExpress.ExpressApp.Templates;
using DevExpress.ExpressApp.Web.TestScripts;
using DevExpress.ExpressApp.Localization;
using DevExpress.Persistent.Base;
using DevExpress.Utils;
using DevExpress.ExpressApp.Web.Controls;
using System.Web.UI.HtmlControls;
using DevExpress.ExpressApp.Web.ScriptUtils;
using DevExpress.ExpressApp.Web.Hierarchy;
using DevExpress.ExpressApp.Web.Templates.ActionContainers;

namespace DevExpress.ExpressApp.Web.Templates.ActionContainers {
    public class NavigationHistoryActionContainerJScriptTestControl: IJScriptTestControl {
        #region Implementation of IJScriptTestControl
        public string JScriptClassName {
            get { return "NavigationHistoryActionContainer"; }
        }
        public TestScriptsDeclarationBase ScriptsDeclaration {
            get {
                StandardTestControlScriptsDeclaration result = new StandardTestControlScriptsDeclaration();
                // The control always reports itself as enabled. Whether a single item can be used
                // is checked inside the act body, which logs an error for an item that is disabled
                // or missing.
                result.IsEnabledFunctionBody = @"return true;";
                // Takes the first child whose innerText equals value. It clicks that child only
                // when it is not disabled and its href is not empty. Otherwise it logs an
                // operation error naming the item and the action caption.
                result.ActFunctionBody = @"
				var aspxControl;				
				eval('aspxControl = ' + this.id);
				var i, executableControl;
				for(i = 0; i < aspxControl.children.length; i++) {
					if(aspxControl.children[i].innerText == value) {
						executableControl = aspxControl.children[i];
						break;
					}
				}

				if(executableControl) {
					if(executableControl.click != 'undefined' && !executableControl.disabled && executableControl.href != '') {
						executableControl.click();
					}
					else {
						this.LogOperationError('The ""' + value + '"" item of the ""' + this.caption + '"" action is disabled');
					}
				}
				else {
					this.LogOperationError('The ""' + this.caption + '"" action does not contain the ""' + value + '"" item');
				}
				";
				// Joins the innerText of each child with semicolons and leaves no trailing
				// separator. For example, children Home and Contacts give 'Home;Contacts', and no
				// children give an empty string.
				result.GetTextFunctionBody = @"
				var aspxControl;				
				eval('aspxControl = ' + this.id);
				var i, result = '';
				for(i = 0; i < aspxControl.children.length; i++) {
					result += aspxControl.children[i].innerText;
					if(i != aspxControl.children.length - 1) {
						result += ';';
					}
				}
				return result;
				";
				return result;
			}
		}
		#endregion
	}    
}
