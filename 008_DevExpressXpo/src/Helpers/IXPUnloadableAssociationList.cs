/*
 * List contract adding a single parameterless Unload operation.
 */
using System.Collections;

namespace DevExpress.Xpo.Helpers {
	public interface IXPUnloadableAssociationList: IList {
		void Unload();
	}
}
