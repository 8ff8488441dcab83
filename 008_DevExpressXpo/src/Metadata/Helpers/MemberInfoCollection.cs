using System;
using System.Collections.Generic;
using DevExpress.Data.Filtering.Exceptions;
using DevExpress.Xpo.Helpers;

namespace DevExpress.Xpo.Metadata.Helpers {
	/// <summary>
	/// A list of members of one class, or the members along a property path "A.B.C" (each step in
	/// the class the previous reference or collection leads to).
	/// </summary>
	public class MemberInfoCollection : List<XPMemberInfo> {
		readonly XPClassInfo classInfo;
		public MemberInfoCollection(XPClassInfo classInfo) {
			this.classInfo = classInfo;
		}
		public MemberInfoCollection(XPClassInfo classInfo, XPMemberInfo[] members) : this(classInfo) {
			AddRange(members);
		}
		/// <summary>
		/// With throwOnError a name the class does not have raises InvalidPropertyPathException;
		/// otherwise the list ends before it.
		/// </summary>
		public MemberInfoCollection(XPClassInfo classInfo, string path, bool throwOnError) : this(classInfo) {
			XPClassInfo current = classInfo;
			foreach(string name in path.Split('.')) {
				XPMemberInfo mi = current == null ? null : current.GetMember(name);
				if(mi == null) {
					if(throwOnError)
						throw new InvalidPropertyPathException(Res.GetString("MetaData_IncorrectPath", classInfo.FullName, path));
					return;
				}
				Add(mi);
				current = mi.IsCollection ? mi.CollectionElementType : mi.ReferenceType;
			}
		}
		public XPClassInfo ClassInfo { get { return classInfo; } }
	}
	public class MemberPathCollection : List<MemberInfoCollection> {
	}
}
