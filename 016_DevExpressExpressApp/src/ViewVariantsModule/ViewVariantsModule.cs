/*
 * Toolbox-visible module that adds only designer and toolbox attributes; schema loading, default
 * variant generation and diff conversion all come from the inherited Module class.
 */
using System;
using System.ComponentModel;
using DevExpress.ExpressApp;
using DevExpress.Utils;
using DevExpress.ExpressApp.NodeWrappers;
using DevExpress.ExpressApp.Model;

namespace DevExpress.ExpressApp.ViewVariantsModule {
    [ToolboxTabName("DX.9.1: XAF Modules"), 
    Browsable(true), 
    Description("Allows you to create several variants of a List View. Includes an Action that allows end-users to switch between different List View variants."),
    EditorBrowsable(EditorBrowsableState.Always),
    System.Drawing.ToolboxBitmap(typeof(ViewVariantsModule), "Resources.ViewVariantsModule.ico"),
    ToolboxItem(true)]
    public sealed class ViewVariantsModule : Module {
        public ViewVariantsModule() {
        }
    }
}
