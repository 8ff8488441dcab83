/*
 * Generates the JavaScript source of a client test-control class from a list of named function
 * declarations. GetJScript takes the functions from the overridable GetFunctionDeclarations and
 * wraps each one in a method that logs entry and exit, first runs InitControl and catches script
 * errors. It then puts these methods in a constructor that inherits from TestControlBase and
 * stores any extra constructor parameters. CorrectIndent re-indents every body and the final text.
 */
using System;
using System.Collections.Generic;
using DevExpress.ExpressApp.Utils;
using DevExpress.ExpressApp.Web.Utils;

namespace DevExpress.ExpressApp.Web.TestScripts {
    public class TestScriptsDeclarationBase {

        /// <summary>
        /// Example: "\r\n\t\tfoo\r\n\t\t\tbar\r\n\t\t" splits into four lines; the blank first and
        /// last lines are dropped, minIndent is 2, and the result is
        /// newIndent+"foo\r\n"+newIndent+"\tbar\r", with no trailing newline.
        /// </summary>
        private string CorrectIndent(string newIndent, string paragraph) {
            string[] lines = paragraph.Split('\n');
            int firstIndex = 0;
            int count = lines.Length;
            // A leading blank line is skipped only when more lines follow.
            if (lines.Length > 1 && string.IsNullOrEmpty(lines[0].Trim())) {
                firstIndex = 1;
                count--;
            }
            // The indent is taken from the first kept line alone, not the smallest one; lines
            // indented less are fully trimmed and then given newIndent.
            int minIndent = lines[firstIndex].Length - lines[firstIndex].TrimStart().Length;
            for (int i = firstIndex; i < lines.Length - 1; i++) {
                if (!string.IsNullOrEmpty(lines[i].Trim())) {
                    if (lines[i].Length - lines[i].TrimStart().Length < minIndent) {
                        lines[i] = newIndent + lines[i].Trim();
                    }
                    else {
                        lines[i] = newIndent + lines[i].Substring(minIndent);
                    }
                }
                else {
                    // Blank inner lines lose all whitespace, including their trailing '\r'.
                    lines[i] = lines[i].Trim();
                }
            }
            int lastIndex = lines.Length - 1;
            // A whitespace-only last line is left out of the join by shrinking count.
            if (string.IsNullOrEmpty(lines[lastIndex].Trim())) {
                count--;
            }
            else {
                lines[lastIndex] = newIndent + lines[lastIndex].Substring(minIndent);
            }
            return string.Join("\n", lines, firstIndex, count);
        }
        private string GetFunctionDeclaration(JSFunctionDeclaration functionDeclaration) {
            string result = "\r\n\t\t\tthis." + functionDeclaration.Name + " = function(" + functionDeclaration.Params + ") {"
				+ "\r\n\t\t\t\tthis.error = null;" + "\r\n\t\t\t\tthis.LogEntry('" + functionDeclaration.Name + "'); ";
            // InitControl itself is not prefixed with a call to InitControl, which would recurse;
            // any other function stops early, without LogExit, when initialization sets
            // this.error.
            if (functionDeclaration.Name != "InitControl") {
                result += "\t\r\n\t\t\t\tthis.InitControl();\r\n\t\t\t\tif(this.error) {\r\n\t\t\t\t\treturn;\r\n\t\t\t\t}";
            }
            // Errors flagged with operationError are logged as operation errors and all others as
            // plain errors; LogExit runs in both cases.
            result += "\t\r\n\t\t\t\ttry {\r\n" + CorrectIndent("\t\t\t\t\t", functionDeclaration.Body) +
				"\t\t\t\t}\r\n\t\t\t\tcatch(e) {\t\t\t\t\t\r\n\t\t\t\t\tif(e.operationError) {\r\n\t\t\t\t\t\tthis.LogOperationError(e.message);\r\n\t\t\t\t\t} \r\n\t\t\t\t\telse {\r\n\t\t\t\t\t\tthis.LogError(e.message);\r\n\t\t\t\t\t}\r\n\t\t\t\t}\r\n\t\t\t\tthis.LogExit('" + functionDeclaration.Name + "');\r\n\t\t\t}\r\n\t\t\t";
            return result;
        }

        /// <summary>
        /// The property below returns this same list unless overridden, so callers add constructor
        /// parameter names through it.
        /// </summary>
        private List<string> additionalParametersDeclaration = new List<string>();
        private JSFunctionDeclaration[] additionalFunctions;
        
        #region Public properties
        public JSFunctionDeclaration[] AdditionalFunctions {
            get { return additionalFunctions; }
            set { additionalFunctions = value; }
        }
        #endregion

        protected virtual ICollection<string> GetAdditionalParametersDeclaration() {
            return additionalParametersDeclaration;
        }

        public ICollection<string> AdditionalParametersDeclaration {
            get { return GetAdditionalParametersDeclaration(); }
        }

        /// <summary>
        /// A null AdditionalFunctions yields an empty list; subclasses append their own functions
        /// after these.
        /// </summary>
        protected virtual List<JSFunctionDeclaration> GetFunctionDeclarations() {
            List<JSFunctionDeclaration> result = new List<JSFunctionDeclaration>();
            if (additionalFunctions != null) {
                result.AddRange(additionalFunctions);
            }
            return result;
        }

        /// <summary>
        /// Example: class "X" with one extra parameter "p" yields "function X(id, caption, p) {"
        /// followed by "this.p = p;" before the methods.
        /// </summary>
        public string GetJScript(string jsClassName) {
            string functions = "";
            List<JSFunctionDeclaration> functionDeclarations = GetFunctionDeclarations();
            foreach (JSFunctionDeclaration func in functionDeclarations) {
                functions += GetFunctionDeclaration(func);
            }
            List<string> paramsDefVariables = new List<string>();
            paramsDefVariables.AddRange(AdditionalParametersDeclaration);
            string additionalParams = "";
            string additionalParamsInitializer = "";
            if (paramsDefVariables.Count > 0) {
                additionalParams = ", " + string.Join(", ", paramsDefVariables.ToArray());
                foreach (string paramsDefVariable in paramsDefVariables) {
                    additionalParamsInitializer +=
						"\t\t\t\tthis." + paramsDefVariable + " = " + paramsDefVariable + ";\r\n";
                }
            }
            string result =
				CorrectIndent("", "\r\n\t\t\t/*\t\t" + jsClassName + "\t\t*/\r\n\t\t\tfunction " + jsClassName + "(id, caption" + additionalParams +
				") {\r\n\t\t\t\tthis.inherit = TestControlBase;\r\n\t\t\t\tthis.inherit(id, caption);\r\n" +
				additionalParamsInitializer +
				CorrectIndent("\t\t\t\t", functions) + "\r\n\t\t\t}\r\n\t\t\t");
            return result;
        }
    }
}
