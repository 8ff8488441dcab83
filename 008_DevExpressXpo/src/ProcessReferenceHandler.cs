/*
 * Delegate taking an object and a member info and returning an object.
 */
using DevExpress.Xpo.Metadata;

namespace DevExpress.Xpo {
	public delegate object ProcessReferenceHandler(object theObject, XPMemberInfo member);
}
