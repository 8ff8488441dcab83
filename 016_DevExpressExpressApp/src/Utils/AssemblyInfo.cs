using System.Runtime.CompilerServices;
using System.Security.Permissions;
using DevExpress.ExpressApp.Model;
using DevExpress.ExpressApp.ViewVariantsModule;
[assembly: ImportModuleNodes(typeof(ViewVariantsModule))]
[assembly: InternalsVisibleTo("XafWin_Test_DevExpress.ExpressApp.ViewVariantsModule")]
namespace DevExpress.ExpressApp.Utils {
    class AssemblyInfo {
        public const string Version = "9.1.4.0", FileVersion = "9.1.4.0";
    }
}
