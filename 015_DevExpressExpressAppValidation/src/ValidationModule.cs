/*
 * Declares the validation module as a sealed application module with no members beyond an empty
 * constructor. Its attributes make it visible and browsable in the designer toolbox, with an icon,
 * a tab and a description.
 */
#pragma warning disable 1591

namespace DevExpress.ExpressApp.Validation {
    using System.ComponentModel;

    [System.ComponentModel.ToolboxItem(true)]
    [System.ComponentModel.Description("Includes a powerful and flexible validation engine and a large number of ready-to-use validation rule types. Allows you to create rules both at runtime or design time and check them when required.")]
    [DevExpress.Utils.ToolboxTabNameAttribute("DX.9.1: XAF Modules")]
    [System.ComponentModel.Browsable(true)]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Always)]
    [System.Drawing.ToolboxBitmap(typeof(ValidationModule), "Resources.ValidationModule.ico")]
    public sealed class ValidationModule : Module {
        public ValidationModule() {
        }
    }
}
#pragma warning restore 1591
