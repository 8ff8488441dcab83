/*
 * Rewrites the Modules value in .config files: each ';'-separated name is mapped through
 * FileUpdaterHelper.GetValidAssemblyName, and for a Win application without the Win validation
 * module a Validation.Win counterpart is added after each Validation entry.
 */
using System;
using System.Text.RegularExpressions;

namespace DevExpress.ProjectUpgrade
{
    /// <summary>
    /// Replaces 'Modules' assembly references in config files with valid assembly names.
    /// </summary>
    public class XAFFileUpdater : RegExFileUpdater
    {
        protected override string[] GetRegExStrings()
        {
            return new string[] {
                "<add\\s*key=\"Modules\"\\s*value=\"(?<AssemblyName>[^\"]+)\"\\s*/>"
            };
        }
        public override string[] ProcessedExtensions
        {
            get { return new string[] { "config" }; }
        }
        const char separator = ';';
        protected override string MatchPatcher(Match match)
        {            
            string assemblyNameString = match.Groups["AssemblyName"].Value;

            // True when the value names DevExpress.ExpressApp.Win but not
            // DevExpress.ExpressApp.Validation.Win.
            bool addWinValidationModule =
                (assemblyNameString.IndexOf("DevExpress.ExpressApp.Win") != -1) && (assemblyNameString.IndexOf("DevExpress.ExpressApp.Validation.Win") == -1);

            string[] names = assemblyNameString.Split(separator);

            if (names.Length == 0)
                return match.ToString();

            System.Collections.Generic.List<string> assemblies = new System.Collections.Generic.List<string>();

            for (int i = 0; i < names.Length; i++)
            {
                string testFileName = names[i].Trim();
                // Skips empty parts, e.g. the one after a trailing ';'.
                if (testFileName.Length <= 0) 
                    continue;

                string result = FileUpdaterHelper.GetValidAssemblyName(testFileName);

                // ValidationModule Win:
                assemblies.Add(result);
                if (addWinValidationModule)
                {
                    if (result.IndexOf("DevExpress.ExpressApp.Validation") != -1)
                    {
                        // Every "Validation" in the mapped name is replaced, and the new entry is
                        // placed right after the mapped name.
                        assemblies.Add(result.Replace("Validation", "Validation.Win"));
                    }

                }
            }

            // The value is rebuilt one name per line, starting with a line break: names A and B
            // give NewLine + "A;" + NewLine + "B".
            string newString = match.ToString().Replace(assemblyNameString, Environment.NewLine + string.Join(separator + Environment.NewLine, assemblies.ToArray()));
            return newString;
        }
    }
}
