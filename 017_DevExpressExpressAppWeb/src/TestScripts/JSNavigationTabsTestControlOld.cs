/*
 * Drives the same navigation tab layout for test scripts, with element ids built from the control
 * id plus _C, _T or _AT and an index. This version reads group items directly from each _C
 * container's child nodes. It activates a tab through SetActiveTab on the tab object rather than
 * by index.
 */
namespace DevExpress.ExpressApp.Web.TestScripts {
    public class JSNavigationTabsTestControlOld : IJScriptTestControl {
        public const string ClassName = "JSNavigationTabsTestControlOld";
        #region IJScriptTestControl Members
        public string JScriptClassName {
            get { return ClassName; }
        }
        public TestScriptsDeclarationBase ScriptsDeclaration {
            get {
                StandardTestControlScriptsDeclaration result = new StandardTestControlScriptsDeclaration();
                result.IsEnabledFunctionBody = @"
				return true;
				";
                // Tab count falls back from a falsy GetTabCount result to the tabCount field.
                // Group items are the _C container's own child nodes at even positions only, 0, 2,
                // 4 and so on, compared by exact text. Tabs are compared only when no group item
                // matches. A matched tab lacking onclick is marked disabled and logs an error
                // instead of being clicked.
                result.ActFunctionBody = @"
				var aspxControl;
				eval('aspxControl = ' + this.id);
				var control = this.control;
				var actionContainers = document.getElementById(this.id + '_CC');
				var executableControl = null;
				var groupCount = aspxControl.GetTabCount() ? aspxControl.GetTabCount() : aspxControl.tabCount;
				var itemCount = groupCount;
				for(var i = 0; i < groupCount && executableControl == null; i++){
					var navGroupActionContainer = document.getElementById(this.id + '_C' + i);
					if(navGroupActionContainer) {
						for(var j = 0; j < navGroupActionContainer.childNodes.length; j += 2) {
							if(navGroupActionContainer.childNodes[j].innerText == value) {
								executableControl = navGroupActionContainer.childNodes[j];
								break;
							}
						}
					}
				}
				if(!executableControl) {
					for(var i = 0; i < itemCount; i++) {
						var item = document.getElementById(this.id + '_T' + i);
						if(!item) {
							item = document.getElementById(this.id + '_AT' + i);
						}
						if(item.innerText == value) {
							executableControl = item;
							if(!executableControl.onclick) {
								executableControl.disabled = true;
							}
							break;
						}						
					}
				}
				if(executableControl) {
					if(executableControl.click != 'undefined' && !executableControl.disabled) {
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
                // Active means visible and either disabled, with click equal to the string
                // 'undefined', or containing TabRightPartSelected markup. The _T id is tried
                // before _AT for each index. If nothing qualifies, a fixed text is returned
                // instead of an error.
                result.GetTextFunctionBody = @"				
				var aspxControl;				
				eval('aspxControl = ' + this.id);
				var control = this.control;
				var actionContainers = document.getElementById(this.id + '_CC');
				var activeItem = null;
				var itemCount = aspxControl.GetTabCount() ? aspxControl.GetTabCount() : aspxControl.tabCount;
				for(var i = 0; i < itemCount; i++) {
					var item = document.getElementById(this.id + '_T' + i);
					if(item && item.style.display != 'none' && (item.click == 'undefined' || item.disabled || item.innerHTML.indexOf('TabRightPartSelected') != -1)) {
						activeItem = item;
						break;
					}						
					item = document.getElementById(this.id + '_AT' + i);
					if(item && item.style.display != 'none' && (item.click == 'undefined' || item.disabled || item.innerHTML.indexOf('TabRightPartSelected') != -1)) {
						activeItem = item;
						break;
					}						
				}
				if(activeItem) {
					return activeItem.innerText;
				}
				else {
					return ""There is no any active navigation item"";
				}
				";
                // The first tab whose text contains the value is chosen; for example, 'Task'
                // matches 'Tasks' at index 1, which leads to SetActiveTab(GetTab(1)). No match
                // logs an error.
                result.SetTextFunctionBody = @"
				var aspxControl;				
				eval('aspxControl = ' + this.id);
				var control = this.control;
				var actionContainers = document.getElementById(this.id + '_CC');
				var itemIndex = -1;
				var itemCount = aspxControl.GetTabCount() ? aspxControl.GetTabCount() : aspxControl.tabCount;
				for(var i = 0; i < itemCount; i++) {
					var item = document.getElementById(this.id + '_T' + i);
					if(item && item.innerText.indexOf(value) != -1) {
						itemIndex = i;
						break;
					}						
					item = document.getElementById(this.id + '_AT' + i);
					if(item && item.innerText.indexOf(value) != -1) {
						itemIndex = i;
						break;
					}						
				}
				if(itemIndex != -1) {
					aspxControl.SetActiveTab(aspxControl.GetTab(itemIndex));
				}
				else {
					this.LogOperationError('The ""' + value + '"" navigation item does not exist');
				}
				";
                return result;
            }
        }
        #endregion
    }
}
