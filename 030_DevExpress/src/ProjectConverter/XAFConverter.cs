using System;
using System.Windows.Forms;
using DevExpress.ProjectUpdater;

namespace ProjectConverter
{
    /// <summary>
    /// Supplies the XAF processor, which also handles model files and app.config.
    /// </summary>
    public class XAFConverter : CSProjUpdate.Converter
    {
        protected override DevExpress.ProjectUpdater.FileProcessor CreateProcessor(ConversionParameters args)
        {
            return new XAFFileProcessor(args);
        }
    }
}
