/*
 * Makes the converter use XAFFileProcessor, so runs include its model-file and app.config
 * handling.
 */
using System;
using System.Windows.Forms;

namespace DevExpress.ProjectUpgrade
{
    public class XAFConverter : Converter
    {
        protected override FileProcessor CreateProcessor(ConversionParameters args)
        {
            return new XAFFileProcessor(args);
        }
    }
}
