using System;

namespace DevExpress.ExpressApp.Utils {    
    class AssemblyInfo {
        public const String
            Version = "9.1.4.0",
            FileVersion = "9.1.4.0";
    }
}
