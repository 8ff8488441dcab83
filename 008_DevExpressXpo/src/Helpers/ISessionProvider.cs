/*
 * Two provider contracts built on the dictionary provider: one exposes a data layer, the other
 * also exposes a Session.
 */
using DevExpress.Xpo.Metadata;
using DevExpress.Xpo.Metadata.Helpers;

namespace DevExpress.Xpo.Helpers {
	using DevExpress.Xpo;
	using DevExpress.Xpo.Helpers;
	#pragma warning disable 1591
	public interface IDataLayerProvider : IXPDictionaryProvider {
		IDataLayer DataLayer { get; }
	}
	public interface ISessionProvider : IDataLayerProvider, IXPDictionaryProvider {
		Session Session { get; }
	}
}
