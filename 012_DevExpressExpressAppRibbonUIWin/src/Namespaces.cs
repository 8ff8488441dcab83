// Namespaces of the suite's libraries that the module's files import although they use no
// type of them here.
namespace DevExpress.ExpressApp.Templates.InfoWrappers { }
namespace DevExpress.Utils.Menu { }
namespace DevExpress.XtraEditors.ViewInfo { }
