/*
 * Declares the IXPObject contract, which joins the simple-object and several provider interfaces
 * and adds paired loading, saving and deleting callbacks. It also declares an enum for default
 * member persistence and two receiver interfaces through which delayed properties and property
 * descriptors report changes, with before and after hooks around descriptor edits.
 */
using DevExpress.Xpo.Helpers;
using System.ComponentModel;
using DevExpress.Xpo.Metadata;
using DevExpress.Xpo.Metadata.Helpers;
using DevExpress.Xpo.DB;
using DevExpress.Data.Filtering;
using System.Xml.Serialization;
using System.Xml.Schema;

namespace DevExpress.Xpo {
	public interface IXPObject : IXPSimpleObject, IXPClassInfoAndSessionProvider, IXPClassInfoProvider, ISessionProvider, IDataLayerProvider, IXPDictionaryProvider {
		void OnLoading();
		void OnLoaded();
		void OnSaving();
		void OnSaved();
		void OnDeleting();
		void OnDeleted();
	}
}
namespace DevExpress.Xpo {
	using DevExpress.Xpo.Helpers;
	#pragma warning disable 1591
	public enum DefaultMembersPersistence {
		Default,
		OnlyDeclaredAsPersistent
	}
	public interface IXPReceiveOnChangedFromDelayedProperty {
		void FireChangedByDelayedPropertySetter(XPMemberInfo member, object oldValue, object newValue);
	}
	public interface IXPReceiveOnChangedFromXPPropertyDescriptor {
		void FireChangedByXPPropertyDescriptor(string memberName);
		void BeforeChangeByXPPropertyDescriptor();
		void AfterChangeByXPPropertyDescriptor();
	}
}
