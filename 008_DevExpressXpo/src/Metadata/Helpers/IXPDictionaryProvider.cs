/*
 * Base contract exposing an XPDictionary, which the other provider interfaces here extend.
 */
namespace DevExpress.Xpo.Metadata.Helpers {
	public interface IXPDictionaryProvider {
		XPDictionary Dictionary { get; }
	}
}
