/*
 * Scans each cache folder for DevExpress.* name folders and their version folders. Every dll found
 * becomes an AssemblyInfo marked as coming from the cache. Mono's own cache folder is derived from
 * the core library's location, and each MONO_GAC_PREFIX entry adds prefix/lib/mono/gac.
 */
using System;
using System.Collections;
using System.IO;

namespace VersionChecker.GAC {
    /// <summary>
    /// Lists the suite's assemblies in the global assembly cache. It reads the cache's folder layout as
    /// Mono keeps it: gac\name\version_culture_token\name.dll, in Mono's own cache beside its class
    /// libraries and under each folder of MONO_GAC_PREFIX.
    /// </summary>
    public class AssemblyCache {
        public static AssemblyInfo[] GetAssemblyInfo() {
            ArrayList list = new ArrayList();
            foreach (string gac in GetCacheFolders()) {
                if (!Directory.Exists(gac)) continue;
                foreach (string nameFolder in Directory.GetDirectories(gac, "DevExpress.*"))
                    foreach (string versionFolder in Directory.GetDirectories(nameFolder)) {
                        string[] parts = Path.GetFileName(versionFolder).Split('_');
                        if (parts.Length != 3) continue;
                        foreach (string file in Directory.GetFiles(versionFolder, "*.dll")) {
                            // new Version throws on a malformed first part, which ends the whole
                            // scan.
                            StrongNameInfo name = new StrongNameInfo(Path.GetFileName(file), new Version(parts[0]), parts[2]);
                            AssemblyInfo info = new AssemblyInfo(new AssemblyFolderInfo(gac, versionFolder), name);
                            info.GAC = true;
                            list.Add(info);
                        }
                    }
            }
            return list.ToArray(typeof(AssemblyInfo)) as AssemblyInfo[];
        }
        static ArrayList GetCacheFolders() {
            ArrayList folders = new ArrayList();
            // Goes two levels up from the core library, so /usr/lib/mono/4.5/mscorlib.dll gives
            // /usr/lib/mono/gac.
            folders.Add(Path.Combine(Path.GetDirectoryName(Path.GetDirectoryName(typeof(object).Assembly.Location)), "gac"));
            string prefixes = Environment.GetEnvironmentVariable("MONO_GAC_PREFIX");
            // Empty entries, such as those from a trailing separator, are skipped.
            if (prefixes != null)
                foreach (string prefix in prefixes.Split(Path.PathSeparator))
                    if (prefix.Length > 0) folders.Add(Path.Combine(Path.Combine(Path.Combine(prefix, "lib"), "mono"), "gac"));
            return folders;
        }
    }
}
