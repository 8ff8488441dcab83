/*
 * Contract that reads and writes property values by XPMemberInfo; the setter returns a bool.
 */
using DevExpress.Xpo.Metadata;

namespace DevExpress.Xpo {
	public interface IXPCustomPropertyStore {
		object GetCustomPropertyValue(XPMemberInfo property);
		bool SetCustomPropertyValue(XPMemberInfo property, object theValue);
	}
}
