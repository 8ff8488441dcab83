/*
 * Four choices: do nothing, write to console, throw, or log.
 */
namespace DevExpress.Xpo.Helpers {
	public enum PersistentCriterionExpanderRequiresPostProcessingAction {
		None,
		WriteToConsole,
		ThrowException,
		WriteToLog
	}
}
