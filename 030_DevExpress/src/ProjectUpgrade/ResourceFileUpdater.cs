/*
 * Upgrades assembly names inside resx type strings, both in value elements and in data type
 * attributes. Only upgradable names are touched. Each is mapped to its current name, and then
 * Version and PublicKeyToken are rewritten.
 */
using System;

namespace DevExpress.ProjectUpgrade {
    public class ResourceFileUpdater : RegExFileUpdater {
        protected readonly ConversionParameters Parameters;
        public ResourceFileUpdater(ConversionParameters parameters) {
            Parameters = parameters;
        }

        protected override string[] GetRegExStrings() {
            return new string[] { RegExConst.RegExResourceAssembly, RegExConst.RegExResourceAssemblyEx };
        }

        /// <summary>
        /// Prefers to replace the name followed by a comma. In "DevExpress.Utils.DefaultBoolean,
        /// DevExpress.Utils" only the assembly part changes, not the class prefix. Bare occurrences
        /// are replaced only when no comma form exists.
        /// </summary>
        private string AssemblyNameReplace(string data, string oldName, string newName) {
            string result = data.Replace(oldName + ',', newName + ',');
            if(result != data) {
                return result;
            } else {
                return data.Replace(oldName,newName);
            }
        }

        protected override string MatchPatcher(System.Text.RegularExpressions.Match match) {
            string originalName = match.Groups["AssemblyName"].Value;
            if(FileUpdaterHelper.IsUpgradable(originalName)) { // the name is to be changed
                string pathchedName = FileUpdaterHelper.GetValidAssemblyName(originalName); 
                // DefaultBoolean gets the Data assembly's current name instead of the Utils one,
                // so a resource that names it under Utils is redirected.
                if(pathchedName.ToLower().StartsWith("devexpress.utils")) {
                    string className = match.Groups["Class"].Value;
                    if(className == "DevExpress.Utils.DefaultBoolean") {
                        pathchedName = FileUpdaterHelper.GetValidAssemblyName("DevExpress.Data");
                    }
                }
                string res = AssemblyNameReplace(match.ToString(), originalName, pathchedName);
                res = FileUpdaterHelper.UpgradeVersionUndToken(Parameters, pathchedName, res);
                return res;
            } else {
                return match.ToString();
            }
        }

        public override string[] ProcessedExtensions {
            get { return new string[] { "resx"}; }
        }
    }
}
