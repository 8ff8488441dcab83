/*
 * Two choices: evaluate before the transaction or within it.
 */
namespace DevExpress.Xpo {
	public enum PersistentCriteriaEvaluationBehavior {
		BeforeTransaction,
		InTransaction
	}
}
