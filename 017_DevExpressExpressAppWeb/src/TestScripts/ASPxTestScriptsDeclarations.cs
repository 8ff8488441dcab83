/*
 * Supplies JavaScript bodies for client-side test controls that drive ASPx editors, buttons and
 * tab controls. Each class sets inherited body properties in its constructor and overrides
 * GetFunctionDeclarations to append more named functions to the list its base returns. The
 * generated script therefore lists the base functions first and the subclass ones after them. The
 * button and tab declarations also implement IJScriptTestControl, returning themselves as the
 * scripts declaration together with a fixed client class name. The popup-window button keeps all
 * button scripts and adds one marker function and another class name.
 */
using System.Collections.Generic;

namespace DevExpress.ExpressApp.Web.TestScripts {
    public class ASPxStandardTestControlScriptsDeclaration : StandardTestControlScriptsDeclaration {
        /// <summary>
        /// The read-only check logs an operation error and returns before any value is set, and a
        /// postback through xafDoPostBack runs only when the control's autoPostBack flag is truthy;
        /// the full set-text body puts both steps around this.control.SetValue(value).
        /// </summary>
        public const string defaultAspxBeforeSetTextFunctionBody =
			"\r\n\t\tif(this.control.inputElement.readOnly) {\r\n\t\t\tthis.LogOperationError('Editor ' + this.caption + ' is readonly.');\r\n\t\t\treturn;\r\n\t\t}\t\t\t\r\n\t\t";
        public const string defaultAspxAfterSetTextFunctionBody =
			"\r\n\t\tif(this.autoPostBack) {\r\n\t\t    xafDoPostBack(this.control.name, '');\r\n\t\t}\r\n\t\t";
        public const string defaultAspxSetTextFunctionBody =
			"\r\n\t\tif(this.control.inputElement.readOnly) {\r\n\t\t\tthis.LogOperationError('Editor ' + this.caption + ' is readonly.');\r\n\t\t\treturn;\r\n\t\t}\t\t\t\r\n\t\t\r\n\t\tthis.control.SetValue(value);\r\n\t\t\r\n\t\tif(this.autoPostBack) {\r\n\t\t    xafDoPostBack(this.control.name, '');\r\n\t\t}\r\n\t\t";
        
        /// <summary>
        /// Looks the client object up as a global named after the id with '$' replaced by '_'; if
        /// it exists, the base initialization is skipped, otherwise TestControlBase's
        /// baseInitControl runs and any error it sets ends the call.
        /// </summary>
        private string initControlFunctionBody =
			"\r\n\t\teval('this.control = window.' + this.id.replace('$', '_'));\r\n\t\tif(this.control) {\r\n\t\t\treturn;\r\n\t\t}\r\n\t\tvar f = this.inherit.prototype.baseInitControl;\r\n\t\tf.call(this);\r\n\t\tif(this.error) {\r\n\t\t\treturn;\r\n\t\t}\r\n\t\t//eval('this.control = ' + this.id.replace('$', '_'));\t\t\r\n\t\t";

		/// <summary>
		/// Evaluates window.&lt;id&gt; and returns whatever that global holds, undefined when none
		/// exists.
		/// </summary>
		private string getClientControlByIdFunctionBody =
			"\r\n\t\tvar result;\r\n\t\teval('result = window.' + id);\r\n\t\treturn result;\t\t\r\n\t\t";

		/// <summary>
		/// IsEnabled prefers the control's GetEnabled method; when the enabled field is neither
		/// true nor false, it falls back to the negated isDisabled of the input element.
		/// </summary>
		public ASPxStandardTestControlScriptsDeclaration() {
            IsEnabledFunctionBody =
				"\r\n\t\t\tif(this.control.GetEnabled) {\r\n\t\t\t\treturn this.control.GetEnabled();\r\n\t\t\t}\r\n\t\t\tif(this.control.enabled != true && this.control.enabled != false) {\r\n\t\t\t\treturn !this.control.GetInputElement().isDisabled;\r\n\t\t\t}\r\n\t\t\treturn this.control.enabled;\r\n\t\t\t";
        }
        /// <summary>
        /// Being appended last, these functions replace any same-named earlier ones, because the
        /// generated constructor assigns them in list order.
        /// </summary>
        protected override List<JSFunctionDeclaration> GetFunctionDeclarations() {
            List<JSFunctionDeclaration> result = base.GetFunctionDeclarations();
            result.Add(new JSFunctionDeclaration("InitControl", "value", initControlFunctionBody));
            result.Add(new JSFunctionDeclaration("GetClientControlById", "id", getClientControlByIdFunctionBody));
            return result;
        }
        /// <summary>
        /// GetFunctionDeclarations reads this field at call time, so a new body must be set before
        /// the script is generated.
        /// </summary>
        public string InitControlFunctionBody {
            get { return initControlFunctionBody; }
            set { initControlFunctionBody = value; }
        }
    }
    public class ASPxButtonTestControlScriptsDeclaration : ASPxStandardTestControlScriptsDeclaration, IJScriptTestControl {

        public ASPxButtonTestControlScriptsDeclaration() {
            // Act resolves the button by evaluating the id itself rather than using this.control,
            // and logs an operation error instead of clicking when that yields nothing.
            ActFunctionBody =
				"\r\n\t\t\tvar aspxButton = eval(this.id);\r\n\t\t\tif(!aspxButton) {\r\n\t\t\t\tthis.LogOperationError('Client-side API is disabled for ' + this.caption);\r\n\t\t\t\treturn;\r\n\t\t\t}\r\n\t\t\taspxButton.DoClick();\r\n\t\t\t";
            // Calls GetEnabled directly, without the fallbacks of the inherited body.
            IsEnabledFunctionBody =
				"\t\t\r\n\t\t\treturn this.control.GetEnabled();\r\n\t\t\t";
        }
        protected override List<JSFunctionDeclaration> GetFunctionDeclarations() {
            List<JSFunctionDeclaration> result = base.GetFunctionDeclarations();
            // The hint is the title attribute of the control's main element.
            result.Add(new JSFunctionDeclaration("GetHint", null, "\r\n\t\t\t\t\treturn this.control.GetMainElement().title;\r\n\t\t\t\t"));
            return result;
        }

        /// <summary>
        /// Virtual so that subclasses report another client class name while reusing these scripts.
        /// </summary>
        public virtual string JScriptClassName {
            get { return "ASPxButton"; }
        }

        #region IJScriptTestControl Members
        /// <summary>
        /// Returns the same object, so the class name and the scripts come from one declaration.
        /// </summary>
        public TestScriptsDeclarationBase ScriptsDeclaration {
            get { return this; }
        }
        #endregion
    }
    public class ASPxTabTestControlScriptsDeclaration : ASPxStandardTestControlScriptsDeclaration, IJScriptTestControl {
        public ASPxTabTestControlScriptsDeclaration() {
            // The tab title is the caption text after its last '.', so "View.Details" gives
            // "Details". Only cells that are visible and have text are counted, and that count
            // becomes the index passed to GetTab at the first exact text match. If nothing
            // matches, an operation error names the caption and the value.
            ActFunctionBody =
				"\r\n\t\t\t\tvar aspxControl;\r\n\t\t\t\teval('aspxControl = ' + this.id);\r\n\t\t\t\tvar control = this.control;\r\n\t\t\t\tvar executableControl = null;\r\n\t\t\t\tvar groupCount = aspxControl.GetTabCount() ? aspxControl.GetTabCount() : aspxControl.tabCount;\r\n\t\t\t\tvar itemCount = groupCount;\r\n\t\t\t\tvar title = '';\r\n\t\t\t\tif(this.caption.lastIndexOf('.') != -1) {\r\n\t\t\t\t\ttitle = this.caption.substr(this.caption.lastIndexOf('.') + 1);\r\n\t\t\t\t}\r\n\t\t\t\telse {\r\n\t\t\t\t\ttitle = this.caption;\r\n\t\t\t\t}\r\n\t\t\t\tvar cellsToSearch = aspxControl.GetTabsCell().children[0].cells;\r\n\t\t\t\tvar tabCount = 0;\r\n\t\t\t\tfor(var i = 0; i < cellsToSearch.length; i++){\r\n\t\t\t\t\tif(cellsToSearch[i].style.display != 'none' && cellsToSearch[i].innerText != '') {\r\n\t\t\t\t\t\tif(cellsToSearch[i].innerText == title) {\r\n\t\t\t\t\t\t\texecutableControl = aspxControl.GetTab(tabCount);\r\n\t\t\t\t\t\t\tbreak;\r\n\t\t\t\t\t\t}\r\n\t\t\t\t\t\ttabCount++;\r\n\t\t\t\t\t}\r\n\t\t\t\t}\r\n\t\t\t\tif(executableControl) {\r\n\t\t\t\t\taspxControl.SetActiveTab(executableControl);\r\n\t\t\t\t}\r\n\t\t\t\telse {\r\n\t\t\t\t\tthis.LogOperationError('The \"' + this.caption + '\" action does not contain the \"' + value + '\" item');\r\n\t\t\t\t}\r\n\t\t\t\t";
            // Tab actions always report themselves as enabled.
            IsEnabledFunctionBody =
				"\t\t\r\n\t\t\treturn true;\r\n\t\t\t";
        }

        public virtual string JScriptClassName {
            get { return "ASPxTab"; }
        }

        #region IJScriptTestControl Members
        public TestScriptsDeclarationBase ScriptsDeclaration {
            get { return this; }
        }
        #endregion
    }
    public class ASPxPopupWindowButtonTestControlScriptsDeclaration : ASPxButtonTestControlScriptsDeclaration {
        /// <summary>
        /// Adds GetIsPopupWindow, returning true, after all button functions.
        /// </summary>
        protected override List<JSFunctionDeclaration> GetFunctionDeclarations() {
            List<JSFunctionDeclaration> result = base.GetFunctionDeclarations();
            result.Add(new JSFunctionDeclaration("GetIsPopupWindow", null, "return true;"));
            return result;
        }
        public override string JScriptClassName {
            get { return "ASPxPopupWindowButton"; }
        }
    }
}
