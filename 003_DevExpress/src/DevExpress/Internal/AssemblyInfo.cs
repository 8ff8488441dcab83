namespace DevExpress.Internal {
    internal class AssemblyInfo {
        // AssemblyInfo constants
        public const string AssemblyCopyright = "Copyright (c) 2000-2009 Sample Vendor Inc.";
        public const string AssemblyCompany = "Sample Vendor Inc.";

        internal const int VersionId = 91;
        public const string VersionShort = "9.1";
        public const string Version = "9.1.4.0";
        public const string FileVersion = "9.1.4.0";
        public const string MarketingVersion = "v2009 vol 1";

        // AssemblyInfo constants

        public const string VirtDirSuffix = "_v9_1";
        public const string SatelliteContractVersion = "9.1.0.0";
        public const string VSuffixWithoutSeparator = "v" + VersionShort;
        public const string VSuffix = ".v" + VersionShort;
        public const string VSuffixDesign = VSuffix + ".Design";
        public const string SRDocumentationLink = "ms-help://DevExpress.NETv" + VersionShort + "/";
        public const string InstallationRegistryKey = @"SOFTWARE\DevExpress\Components\v" + VersionShort;
        public const string InstallationRegistryRootPathValueName = @"RootDirectory";
    }
}
