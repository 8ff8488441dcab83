/*
 * List contract reporting whether prefetch is needed and accepting a hint collection.
 */
using System.Collections;

namespace DevExpress.Xpo.Helpers {
	public interface IXPPrefetchableAssociationList: IList {
		bool NeedPrefetch();
		void FinishPrefetch(ICollection hint);
	}
}
