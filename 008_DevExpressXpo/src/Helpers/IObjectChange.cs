/*
 * Contract for receiving object change notifications; its signature matches
 * ObjectChangeEventHandler.
 */
namespace DevExpress.Xpo.Helpers {
	using DevExpress.Xpo;
	public interface IObjectChange {
		void OnObjectChanged(object sender, ObjectChangeEventArgs args);
	}
}
