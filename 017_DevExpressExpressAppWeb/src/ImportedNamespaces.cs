// Namespaces of the suite's other assemblies that files of this folder import without using a
// type from them; declared here so that their using directives resolve.
namespace DevExpress.ExpressApp.Model.NodeGenerators { }
namespace DevExpress.ExpressApp.Core.DictionaryHelpers { }
namespace DevExpress.Persistent.Validation { }
namespace DevExpress.Persistent.Base.Security { }
namespace DevExpress.ExpressApp.Xpo { }
namespace DevExpress.ExpressApp.BaseImpl { }
namespace DevExpress.ExpressApp.ListEditors { }
namespace DevExpress.ExpressApp.Layout { }
namespace DevExpress.Web.Data { }
namespace DevExpress.Web.ASPxPopupControl { }
namespace DevExpress.ExpressApp.Web.ScriptUtils { }
namespace DevExpress.ExpressApp.Web.Hierarchy { }
namespace DevExpress.ExpressApp.Web.Security { }
namespace DevExpress.ExpressApp.Web.Utils { }
