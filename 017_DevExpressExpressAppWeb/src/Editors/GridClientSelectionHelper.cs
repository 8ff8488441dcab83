/*
 * Builds JavaScript snippets that call the client-side functions named by the three constants, for
 * use in grid element markup.
 */
using System;

namespace DevExpress.ExpressApp.Web.Editors {
    public static class GridClientSelectionHelper {
        private const string mouseDownFunctionName = "xafMD";
        private const string mouseMoveFunctionName = "xafMM";
        private const string clickFunctionName = "xafClk";

        public static string GetMouseDownFunctionCall() {
            return String.Format("{0}()", mouseDownFunctionName);
        }
        public static string GetMouseMoveFunctionCall() {
            return String.Format("{0}()", mouseMoveFunctionName);
        }
        public static string GetElementClickScript(string innerScriptBody) {
            // Doubled braces are literal braces in String.Format, so for "a();" this yields
            // "if(xafClk()) {a();}", and the body runs only when that function returns a truthy
            // value.
            return String.Format("if({0}()) {{{1}}}", clickFunctionName, innerScriptBody);
        }
    }
}
