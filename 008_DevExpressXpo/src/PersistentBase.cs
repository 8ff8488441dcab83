using System;
using System.Collections.Generic;
using DevExpress.Xpo.Helpers;
using DevExpress.Xpo.Metadata;

namespace DevExpress.Xpo {
	/// <summary>
	/// Base of persistent classes: belongs to a session, reports its changes to it (a unit of work
	/// saves the changed objects on commit), keeps the service fields (deletion mark, lock
	/// value) and the holders of its delayed members and association collections.
	/// </summary>
	[NonPersistent]
	public abstract class PersistentBase : IXPObject, IXPCustomPropertyStore, IXPReceiveOnChangedFromDelayedProperty {
		internal Session session;
		internal int? gcRecord;
		internal int? optimisticLockField;
		internal int? optimisticLockFieldInDataLayer;
		readonly Dictionary<string, object> customValues = new Dictionary<string, object>();
		protected PersistentBase(Session session) {
			this.session = session;
			if(session != null)
				session.OnObjectConstructed(this);
		}
		public Session Session { get { return session; } }
		public XPClassInfo ClassInfo { get { return Dictionary.GetClassInfo(GetType()); } }
		public XPDictionary Dictionary { get { return session.Dictionary; } }
		public IDataLayer DataLayer { get { return session.DataLayer; } }
		public bool IsDeleted { get { return gcRecord != null || session.IsObjectMarkedDeleted(this); } }
		public virtual void Save() {
			session.Save(this);
		}
		public virtual void Delete() {
			session.Delete(this);
		}
		/// <summary>
		/// True when assigning newValue over oldValue changes nothing: the same object, or equal
		/// values (strings, numbers, dates...).
		/// </summary>
		public static bool CanSkipAssignement(object oldValue, object newValue) {
			if(ReferenceEquals(oldValue, newValue))
				return true;
			if(oldValue is ValueType || oldValue is string)
				return oldValue.Equals(newValue);
			return false;
		}
		protected bool SetPropertyValue<T>(string propertyName, ref T propertyValueHolder, T newValue) {
			T oldValue = propertyValueHolder;
			if(CanSkipAssignement(oldValue, newValue))
				return false;
			propertyValueHolder = newValue;
			OnChanged(propertyName, oldValue, newValue);
			return true;
		}
		protected T GetDelayedPropertyValue<T>(string propertyName) {
			object value = XPDelayedProperty.GetDelayedPropertyContainer(this, ClassInfo.GetMember(propertyName)).Value;
			return value == null ? default(T) : (T)value;
		}
		protected bool SetDelayedPropertyValue<T>(string propertyName, T value) {
			return XPDelayedProperty.GetDelayedPropertyContainer(this, ClassInfo.GetMember(propertyName)).SetValue(value);
		}
		/// <summary>
		/// The collection of an association member, made on first read: it holds the objects whose
		/// reference of the same association points to this object.
		/// </summary>
		protected XPCollection<T> GetCollection<T>(string propertyName) {
			object collection;
			if(!customValues.TryGetValue(propertyName, out collection)) {
				collection = new XPCollection<T>(session, this, ClassInfo.GetMember(propertyName));
				customValues.Add(propertyName, collection);
			}
			return (XPCollection<T>)collection;
		}
		protected virtual void OnChanged(string propertyName, object oldValue, object newValue) {
			if(session != null)
				session.OnObjectChanged(this);
		}
		object IXPCustomPropertyStore.GetCustomPropertyValue(XPMemberInfo property) {
			object value;
			if(!customValues.TryGetValue(property.Name, out value)) {
				value = new XPDelayedProperty(session, this, property);
				customValues.Add(property.Name, value);
			}
			return value;
		}
		bool IXPCustomPropertyStore.SetCustomPropertyValue(XPMemberInfo property, object theValue) {
			customValues[property.Name] = theValue;
			return true;
		}
		void IXPReceiveOnChangedFromDelayedProperty.FireChangedByDelayedPropertySetter(XPMemberInfo member, object oldValue, object newValue) {
			OnChanged(member.Name, oldValue, newValue);
		}
		protected virtual void OnLoading() { }
		protected virtual void OnLoaded() { }
		protected virtual void OnSaving() { }
		protected virtual void OnSaved() { }
		protected virtual void OnDeleting() { }
		protected virtual void OnDeleted() { }
		void IXPObject.OnLoading() { OnLoading(); }
		void IXPObject.OnLoaded() { OnLoaded(); }
		void IXPObject.OnSaving() { OnSaving(); }
		void IXPObject.OnSaved() { OnSaved(); }
		void IXPObject.OnDeleting() { OnDeleting(); }
		void IXPObject.OnDeleted() { OnDeleted(); }
	}
	/// <summary>
	/// A persistent class with an integer key the store generates, which records its type so
	/// that a query on a base class creates objects of the stored classes.
	/// </summary>
	[NonPersistent]
	public abstract class XPObject : PersistentBase {
		int oid = -1;
		internal XPObjectType objectType;
		protected XPObject(Session session) : base(session) { }
		[Persistent("OID"), Key(true)]
		public int Oid {
			get { return oid; }
			set { oid = value; }
		}
	}
	/// <summary>
	/// The link object of a many-to-many relation: its two ends.
	/// </summary>
	public class IntermediateObject : XPObject {
		public IntermediateObject(Session session) : base(session) { }
		[NonPersistent]
		public object LeftIntermediateObjectField;
		[NonPersistent]
		public object RightIntermediateObjectField;
	}
}
