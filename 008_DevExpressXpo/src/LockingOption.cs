/*
 * Two locking choices: none or optimistic.
 */
namespace DevExpress.Xpo {
	public enum LockingOption {
		None,
		Optimistic
	}
}
