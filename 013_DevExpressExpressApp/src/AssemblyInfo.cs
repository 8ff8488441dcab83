namespace DevExpress.ExpressApp {
    using System;
	using System.Security;
    using System.Security.Permissions;
    using System.Runtime.CompilerServices;
    using System.Resources;
    
    internal class AssemblyInfo {
		
		public const string VersionSuffix = ".v8.2";
		public const string Version = "8.2.4.4816";
		public const string AssemblyNamePostfix = "";

		public const string PublicKeyToken = "5377c8e3b72b4073";

        public const string DXExperienceVersion = "8.2.4.0";
        public const string DXExperiencePublicKeyToken = "49d90c14d24271b5";
    }
}
