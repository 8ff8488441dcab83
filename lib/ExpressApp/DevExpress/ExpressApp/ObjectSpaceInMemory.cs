using System;
using DevExpress.ExpressApp.DC;
using DevExpress.Xpo;
using DevExpress.Xpo.DB;

namespace DevExpress.ExpressApp {
	// An object space on a store of its own in memory, for objects that are never saved.
	public class ObjectSpaceInMemory : ObjectSpace {
		public ObjectSpaceInMemory(UnitOfWork session, ITypesInfo typesInfo) : base(session, typesInfo) { }
		public static ObjectSpaceInMemory CreateNew() {
			return new ObjectSpaceInMemory(new UnitOfWork(new SimpleDataLayer(new InMemoryDataStore())), DevExpress.ExpressApp.DC.XafTypesInfo.Instance);
		}
	}
}
