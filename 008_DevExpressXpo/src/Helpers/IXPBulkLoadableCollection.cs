/*
 * List contract whose loading is split into BeginLoad and EndLoad calls.
 */
using System.Collections;

namespace DevExpress.Xpo.Helpers {
	public interface IXPBulkLoadableCollection: IList {
		ObjectsQuery BeginLoad();
		void EndLoad(ICollection queriedObjects);
	}
}
