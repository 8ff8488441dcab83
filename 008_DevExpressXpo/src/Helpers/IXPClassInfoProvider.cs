/*
 * Dictionary provider that also exposes the XPClassInfo of one class.
 */
using DevExpress.Xpo.Metadata;
using DevExpress.Xpo.Metadata.Helpers;

namespace DevExpress.Xpo.Helpers {
	public interface IXPClassInfoProvider : IXPDictionaryProvider {
		XPClassInfo ClassInfo { get; }
	}
}
