// The files import these two namespaces of the suite's shared library without using a type of
// them; one internal type each lets those using lines compile without that library.
namespace DevExpress.Data.Utils {
	internal static class ImportedNamespace {
	}
}
namespace DevExpress.Utils.Localization {
	internal static class ImportedNamespace {
	}
}
