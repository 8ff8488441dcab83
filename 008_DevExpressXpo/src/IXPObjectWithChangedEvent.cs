/*
 * Contract exposing a Changed event of type ObjectChangeEventHandler.
 */
using DevExpress.Xpo;

namespace DevExpress.Xpo {
	public interface IXPObjectWithChangedEvent {
		event ObjectChangeEventHandler Changed;
	}
}
