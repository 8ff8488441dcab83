/*
 * Holds the settings of the ASP.NET reports module: whether format-specific preview actions are
 * shown and which format a report opens in from a List View. Two obsolete boolean properties read
 * and write the same two backing fields, so old and new property names always stay in step. The
 * module derives from an obsolete, empty Module class, which in turn derives from ReportsModule.
 * ReportOutputType lists the preview formats the settings choose from.
 */
namespace DevExpress.ExpressApp.Reports.Web {
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.ComponentModel.Design;
    using DevExpress.Utils;

    [ToolboxTabName("DX.9.1: XAF Modules")]
    [Description("Contains Controllers that allow end-user interaction with reports in ASP.NET Web XAF applications. Allows a user to filter, preview and download reports in different formats. This module is based on UI independent elements that are implemented in the ReportsModule.")]
    [ToolboxBitmap(typeof(ReportsAspNetModule), "Resources.ReportsWebModule.ico")]
    [Designer("DevExpress.ExpressApp.Reports.Web.Design.ReportsWebDesigner, DevExpress.ExpressApp.Reports.Web.Design.v9.1", typeof(IDesigner))]
    [ToolboxItem(true)]
    [DesignerCategory("Component")]
    [EditorBrowsable(EditorBrowsableState.Always)]
    [Browsable(true)]
    public sealed class ReportsAspNetModule : Module {
        /// <summary>
        /// Backing store shared by ShowFormatSpecificPreviewActions and the obsolete
        /// ShowStrictOutputTypeActions, so a write through either is seen by both.
        /// </summary>
        private bool showFormatSpecificPreviewActions;
        /// <summary>
        /// Starts as ReportViewer, the zero value of ReportOutputType, which agrees with the
        /// declared DefaultValue.
        /// </summary>
        private ReportOutputType defaultPreviewFormat;
        [Description("Specifies whether the PreviewInMht, PreviewInXls, PreviewInPdf and PreviewInRtf Actions are activated for the Report List View."),
        DefaultValue(false)]
        public bool ShowFormatSpecificPreviewActions {
            get { return showFormatSpecificPreviewActions; }
            set { showFormatSpecificPreviewActions = value; }
        }
        [Description("Specifies in which format reports are previewed when they are pressed in a List View."),
        DefaultValue(ReportOutputType.ReportViewer)]
        public ReportOutputType DefaultPreviewFormat {
            get { return defaultPreviewFormat; }
            set { defaultPreviewFormat = value; }
        }
        [Obsolete("Use the 'ShowFormatSpecificPreviewActions' property instead."), DefaultValue(false),
        Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        public bool ShowStrictOutputTypeActions {
            get { return showFormatSpecificPreviewActions; }
            set { showFormatSpecificPreviewActions = value; }
        }
        /// <summary>
        /// DefaultValue(true) agrees with the initial format, since ReportViewer makes the getter
        /// return true.
        /// </summary>
        [Obsolete("Use the 'DefaultPreviewFormat' property instead."), DefaultValue(true),
        Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        public bool ShowReportInPreviewWindowAction {
            get { return defaultPreviewFormat == ReportOutputType.ReportViewer; }
            set {
                // True selects ReportViewer and false selects Mht; for example, setting false
                // while the format is Pdf changes it to Mht.
                if(value) {
                    defaultPreviewFormat = ReportOutputType.ReportViewer;
                }
                else {
                    defaultPreviewFormat = ReportOutputType.Mht;
                }
            }
        }
    }

    [ToolboxItem(false)]
    [ToolboxItemFilter("Xaf.Platform.Web")]
    [Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
    [Obsolete("Use the 'ReportsAspNetModule' class instead.")]
    public class Module : ReportsModule {
    }

    /// <summary>
    /// ReportViewer must stay first, because the zero value is the module's default preview format.
    /// </summary>
    public enum ReportOutputType { ReportViewer, Mht, Pdf, Rtf, Xls }
}
