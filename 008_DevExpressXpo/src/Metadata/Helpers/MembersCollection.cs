/*
 * A read-only collection of members that can still be filled through Add, which appends to the
 * wrapped list.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace DevExpress.Xpo.Metadata.Helpers {
	class MembersCollection : ReadOnlyCollection<XPMemberInfo> {
		public MembersCollection() : base(new List<XPMemberInfo>()) {
		}
		public void Add(XPMemberInfo member) {
			Items.Add(member);
		}
	}
}
