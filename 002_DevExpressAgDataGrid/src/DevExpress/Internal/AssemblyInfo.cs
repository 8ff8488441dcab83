using System.Reflection;
namespace DevExpress.Internal {
    using System.Runtime.CompilerServices;
/// <summary>
/// Provides copyright, version and other information about a DevExpress assembly.
/// </summary>
    class AssemblyInfo {
        /// <summary>
        /// Fixed assembly metadata shared by all projects through these constants.
        /// </summary>
        public const string AssemblyCopyright = "Copyright (c) 2000-2009 Example Components Inc.";
        public const string AssemblyCompany = "Example Components Inc.";
        internal const int VersionId = 91;
        public const string VersionShort = "9.1";
        public const string Version = "9.1.4.0";
        public const string FileVersion = "9.1.4.0";
        public const string MarketingVersion = "v2009 vol 1";
        /// <summary>
        /// Concatenated constants are still compile-time constants; this one evaluates to "_v9_1".
        /// </summary>
        public const string VirtDirSuffix = "_v9" + "_1";
        public const string SatelliteContractVersion = "9.1" + ".0.0";
        public const string VSuffixWithoutSeparator = "v9.1";
        /// <summary>
        /// Builds ".v9.1" from the suffix without separator, so both forms stay in step.
        /// </summary>
        public const string VSuffix = "." + VSuffixWithoutSeparator;
        public const string VSuffixDesign = VSuffix + ".Design";
        public const string SRDocumentationLink = "ms-help://DevExpress.NET" + VSuffixWithoutSeparator + "/";
        public const string InstallationRegistryKey = @"SOFTWARE\DevExpress\Components\v9.1";
        public const string InstallationRegistryRootPathValueName = "RootDirectory";
    }
}
