/*
 * Reads the local machine registry to tell whether a Visual Studio version has a project type
 * registered and the package that type names also registered, checked here for two fixed project
 * GUIDs.
 */
using System;
using Microsoft.Win32;

namespace DevExpress.ExpressApp.TemplateWizard {
    public class VSComponentsValidator {
        public const string WWFProjectCS = "14822709-B5A1-4724-98CA-57A101D1B079";
        public const string WWFProjectVB = "D59BE175-2ED0-4C54-BE3D-CDAA9F3214C8";

        private static RegistryKey GetVSComponentRegistryEntry(string versionName, string category, string guid) {
            // Wraps the upper-cased GUID in exactly one pair of braces, so "{ab}" and "ab" both
            // become "{AB}".
            string formattedGuid = "{" + guid.ToUpper().TrimStart('{').TrimEnd('}') + "}";
            string keyName = string.Format(@"SOFTWARE\Microsoft\VisualStudio\" + versionName + @"\{0}\{1}", category, formattedGuid);
            // Opens the key read-only and yields null when it does not exist.
            return Registry.LocalMachine.OpenSubKey(keyName, false);
        }

        private static bool IsProjectTypeSupported(string versionName, string projectTypeGuid) {
            RegistryKey projectTypeKey = GetVSComponentRegistryEntry(versionName, "Projects", projectTypeGuid);
            if (projectTypeKey == null) {
                return false;
            }

            // A Package value that is missing or is not a string counts as unsupported.
            string packageGuid = projectTypeKey.GetValue("Package") as string;
            if (packageGuid == null) {
                return false;
            }

            return !(GetVSComponentRegistryEntry(versionName, "Packages", packageGuid) == null);
        }

        public static bool IsWWFExtensionsInstalled(string versionName) {
            return IsProjectTypeSupported(versionName, WWFProjectCS) || IsProjectTypeSupported(versionName, WWFProjectVB);
        }
    }
}
