using System;
using System.Reflection;
using System.Runtime.CompilerServices;
[assembly: AssemblyVersion(DevExpress.ExpressApp.Utils.AssemblyInfo.Version)]
[assembly: AssemblyFileVersion(DevExpress.ExpressApp.Utils.AssemblyInfo.FileVersion)]
namespace DevExpress.ExpressApp.Utils {
    class AssemblyInfo {
        public const string Version = "9.1.4.0";
        public const string FileVersion = "9.1.4.0";
    }
}
