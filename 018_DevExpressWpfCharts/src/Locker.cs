/*
 * Nestable lock counter: IsLocked stays true until every Lock is matched by an Unlock, and extra
 * Unlock calls do nothing.
 */
namespace DevExpress.Wpf.Charts {
    using System.Windows;
	#region CodeCoverage
    internal class Locker {
        int lockCount = 0;
        public bool IsLocked { get { return lockCount > 0; } }
        public void Lock() {
            lockCount++;
        }
        public void Unlock() {
            if (IsLocked) lockCount--;
        }
    }
	#endregion CodeCoverage
}
