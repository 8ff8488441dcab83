namespace DevExpress.Internal {
	class AssemblyInfo {
		public const string AssemblyCopyright = "Copyright (c) 2000-2009 Contoso Components Ltd.";
		public const string AssemblyCompany = "Contoso Components Ltd.";

		internal const int VersionId = 91;
		public const string VersionShort = "9.1";
		public const string Version = "9.1.4.0";
		public const string FileVersion = "9.1.4.0";
		public const string MarketingVersion = "v2009 vol 1";
		public const string VirtDirSuffix = "_v9_1";
		public const string SatelliteContractVersion = "9.1.0.0";
		public const string VSuffixWithoutSeparator = "v9.1";
		public const string VSuffix = ".v9.1";
		public const string VSuffixDesign = VSuffix + ".Design";
		public const string SRDocumentationLink = "ms-help://DevExpress.NETv9.1/";
		public const string InstallationRegistryKey = @"SOFTWARE\DevExpress\Components\v9.1";
		public const string InstallationRegistryRootPathValueName = "RootDirectory";
	}
}
