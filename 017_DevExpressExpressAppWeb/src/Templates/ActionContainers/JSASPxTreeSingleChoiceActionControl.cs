/*
 * Describes the client test object for a tree single-choice action: its script class name and two
 * script bodies. The act body passes the value to the client control's Act method, or logs that
 * the item was not found when no control is bound. The enabled check asks the control directly.
 */
using DevExpress.ExpressApp.Web.TestScripts;

namespace DevExpress.ExpressApp.Web.Templates.ActionContainers{
    public class JSASPxTreeSingleChoiceActionControl : IJScriptTestControl {
        public const string ClassName = "ASPxTreeSingleChoiceActionControl";
        public JSASPxTreeSingleChoiceActionControl(){}
        public string JScriptClassName { get { return ClassName; } }
        /// <summary>
        /// Each read builds a new declaration object.
        /// </summary>
        public TestScriptsDeclarationBase ScriptsDeclaration { get {
            ASPxStandardTestControlScriptsDeclaration declaration = new ASPxStandardTestControlScriptsDeclaration();
            declaration.ActFunctionBody = @"
                    if(this.control) {
                        this.control.Act(value);
					}
					else {
						this.LogOperationError('The item ' + value + ' is not found.');						
					}
				";
            declaration.IsEnabledFunctionBody = @"
					return this.control.GetEnabled();
                    ";
            return declaration;
        } }
    }
}
