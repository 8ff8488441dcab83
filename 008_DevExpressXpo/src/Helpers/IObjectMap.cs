/*
 * Contract for a map between objects and ids, with cache compaction and clearing.
 */
using DevExpress.Xpo.Helpers;

namespace DevExpress.Xpo.Helpers {
	public interface IObjectMap {
		void Add(object theObject, object id);
		object Get(object id);
		void Remove(object id);
		int CompactCache();
		void ClearCache();
	}
}
