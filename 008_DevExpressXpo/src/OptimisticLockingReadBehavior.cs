/*
 * Five choices with explicitly pinned values, Default 0 through ThrowException 4.
 */
namespace DevExpress.Xpo{
	public enum OptimisticLockingReadBehavior {
		Default = 0,
		Ignore = 1,
		ReloadObject = 2,
		Mixed = 3,
		ThrowException = 4
	}
}
