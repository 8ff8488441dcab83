/*
 * Contract that turns a criterion value into a persistent value.
 */
namespace DevExpress.Xpo.Helpers {
	public interface IPersistentValueExtractor {
		object ExtractPersistentValue(object criterionValue);
	}
}
