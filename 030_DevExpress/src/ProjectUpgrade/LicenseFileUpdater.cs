/*
 * Cleans licx text by dropping every line that contains devexpress. in any case. A null input
 * gives an empty string, and every kept line ends with the writer's newline, even if the input's
 * last line had none.
 */
using System;
using System.IO;

namespace DevExpress.ProjectUpgrade {
    public class LicenseFileUpdater : FileUpdaterBase {
        public LicenseFileUpdater() {
        }

        protected override string DoProcess(string text) {
            if(text == null) return String.Empty;
            StringReader sr = new StringReader(text);
            StringWriter sw = new StringWriter();
            string s = sr.ReadLine();
            while(s != null) {
                if(s.ToLower().IndexOf("devexpress.") == -1) {
                    sw.WriteLine(s);
                }
                s = sr.ReadLine();
            }
            sw.Close();
            return sw.ToString();
        }
        public override string[] ProcessedExtensions {
            get {return new string[] {"licx"}; }
        }
    }
}
