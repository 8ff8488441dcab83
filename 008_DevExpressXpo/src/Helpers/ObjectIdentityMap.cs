/*
 * Caches persistent objects by key so that each identity resolves to one in-memory instance, and
 * defines records that track references between objects during a purge. ObjectIdentityMap keeps
 * one IObjectMap per identity class, creates it lazily in GetObjects, and routes Get, Add and
 * Remove to it. Subclasses supply the map type through CreateMap and decide what Clear does.
 * StrongObjectIdentityMap uses plain dictionary maps that hold entries until they are removed or
 * cleared. IdList gives value equality and ordering to lists of key values, while
 * PurgerObjectRecord keeps a two-way reference graph.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using DevExpress.Xpo.Metadata;
using DevExpress.Xpo.Metadata.Helpers;
using DevExpress.Xpo.Exceptions;
#pragma warning disable 1591
namespace DevExpress.Xpo.Helpers {
#pragma warning restore 1591
	[SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling")]
	public abstract class ObjectIdentityMap {
		readonly IDataLayer dataLayer;
		protected DevExpress.Xpo.Metadata.XPDictionary Dictionary { get { return ((IXPDictionaryProvider)DataLayer).Dictionary; } }
		protected IDataLayer DataLayer { get { return dataLayer; } }
		/// <summary>
		/// Keyed by identity class rather than by the class passed in, so classes with the same
		/// IdClass share one map and one id space.
		/// </summary>
		protected Dictionary<XPClassInfo, IObjectMap> classes = new Dictionary<XPClassInfo, IObjectMap>();
		public ObjectIdentityMap(IDataLayerProvider dataLayerProvider) {
            this.dataLayer = dataLayerProvider.DataLayer;
		}
		public IObjectMap GetObjects(XPClassInfo classInfo) {
			IObjectMap objects;
			if(!classes.TryGetValue(classInfo.IdClass, out objects)) {
				// Static types take their map from the data layer's static cache instead of a new
				// one; either way the map is stored here, so later calls return the same instance.
				objects = BaseDataLayer.IsStaticType(DataLayer, classInfo) ? BaseDataLayer.GetStaticCache(DataLayer, classInfo) : CreateMap();
				classes[classInfo.IdClass] = objects;
			}
			return objects;
		}
		protected abstract IObjectMap CreateMap();
		public object Get(IObjectMap objects, object id) {
			return objects.Get(id);
		}
		public object Get(XPClassInfo objectClass, object id) {
			// A null id never reaches the map and yields null.
			if(id == null)
				return null;
			return Get(GetObjects(objectClass), id);
		}
		public void Add(IObjectMap objects, object theObject, object id) {
			objects.Add(theObject, id);
		}
		public void Add(object theObject, object id) {
			// The class comes from the object's metadata, but the id is supplied by the caller
			// rather than read from the object.
			Add(GetObjects(Dictionary.GetClassInfo(theObject)), theObject, id);
		}
		public void Remove(object theObject) {
			if(theObject == null)
				return;
			// Null is ignored; otherwise the key is read back from the object through its class
			// info, so removal uses the key the object carries at that moment.
			XPClassInfo ci = this.Dictionary.GetClassInfo(theObject);
			IObjectMap objects = GetObjects(ci);
			objects.Remove(ci.GetId(theObject));
		}
		public abstract void Clear();
		/// <summary>
		/// No-op unless a subclass overrides it.
		/// </summary>
		public virtual void Compact() { }
	}
#pragma warning disable 1591
	public class StrongObjectIdentityMap : ObjectIdentityMap {
#pragma warning restore 1591
		public StrongObjectIdentityMap(IDataLayerProvider dataLayerProvider) : base(dataLayerProvider) { }
		/// <summary>
		/// Maps id to object using the dictionary's default key equality, so composite ids rely on
		/// the key type's Equals and GetHashCode, as IdList provides.
		/// </summary>
		sealed class StrongObjectMap : Dictionary<object, object>, IObjectMap {
			void IObjectMap.Add(object theObject, object id) {
				try {
					// Dictionary.Add throws ArgumentException on a duplicate id; it is rethrown as
					// ObjectCacheException with the id, the new object and the object already
					// cached under that id.
					Add(id, theObject);
				} catch(ArgumentException) {
					throw new ObjectCacheException(id, theObject, this[id]);
				}
			}
			void IObjectMap.Remove(object id) {
				Remove(id);
			}
			public object Get(object id) {
				object value;
				// A missing id returns null instead of throwing.
				return TryGetValue(id, out value) ? value : null;
			}
			public int CompactCache() { return 0; }
			public void ClearCache() {
				// Disposes every cached value that implements IDisposable before emptying the map.
				foreach(object res in Values) {
					IDisposable dis = res as IDisposable;
					if(dis != null)
						dis.Dispose();
				}
				Clear();
			}
		}
		protected override IObjectMap CreateMap() {
			return new StrongObjectMap();
		}
		public override void Clear() {
			// Clears each stored per-class map, including any static cache that GetObjects stored,
			// then drops them all so the next GetObjects call builds or fetches them again.
			foreach(IObjectMap objects in classes.Values) {
				objects.ClearCache();
			}
			classes.Clear();
		}
	}
	public sealed class IdList : List<object>, IComparable {
		public IdList() { }
		public IdList(ICollection list) : base(ListHelper.FromCollection(list)) { }
		public override bool Equals(object anotherObject) {
			IdList list = anotherObject as IdList;
			if(list == null)
				return false;
			if(Count != list.Count)
				return false;
			for(int i = 0; i < Count; i++) {
				// A null element makes the lists unequal, even against a list with null in the
				// same position.
				if(this[i] == null || !this[i].Equals(list[i]))
					return false;
			}
			return true;
		}
		public override int GetHashCode() {
			int r = 0;
			// XOR of the element hashes with nulls skipped, so order does not matter: ints [1, 2]
			// and [2, 1] both hash to 3.
			foreach(object val in this) {
				unchecked {
					if(val != null)
						r ^= val.GetHashCode();
				}
			}
			return r;
		}
		int IComparable.CompareTo(object anotherObject) {
			IdList list = anotherObject as IdList;
			if(anotherObject == null)
				throw new ArgumentException("Argument is null", "anotherObject");
			int r = 0;
			// Walks this list's length and returns the first non-zero DefaultComparer result, or 0
			// when all compared positions match.
			for(int i = 0; i < Count; i++) {
				r = DefaultComparer.Compare(this[i], list[i]);
				if(r != 0)
					break;
			}
			return r;
		}
	}
    /// <summary>
    /// Equality needs both the identity class and the key to match, while the hash uses only the
    /// key, so equal keys of different classes share a bucket but stay distinct.
    /// </summary>
    public class PurgerObjectUid {
        public readonly XPClassInfo IdClass;
        public readonly object Key;
        public PurgerObjectUid(XPClassInfo classInfo, object key) {
            IdClass = classInfo.IdClass;
            Key = key;
        }
        public override int GetHashCode() {
            return Key.GetHashCode();
        }
        public override bool Equals(object obj) {
            PurgerObjectUid objUid = obj as PurgerObjectUid;
            if (objUid == null)
                return false;
            return object.Equals(IdClass, objUid.IdClass) && object.Equals(Key, objUid.Key);
        }
    }

    public class PurgerObjectRecord {
        public readonly Purger Owner;
        public readonly XPClassInfo ClassInfo;
        public readonly object Key;
        /// <summary>
        /// Created lazily; entries are the records this one points to, and each such record lists
        /// this one in its ReferredByObjects.
        /// </summary>
        List<object> _ReferencedObjects;
        public IList<object> ReferencedObjects {
            get {
                if(_ReferencedObjects == null)
                    _ReferencedObjects = new List<object>();
                return _ReferencedObjects;
            }
        }
        public bool IsReferredBy {
            // Checks the backing field so that the query does not allocate an empty list.
            get {
                if(_ReferredByObjects == null)
                    return false;
                return ReferredByObjects.Count > 0;
            }
        }
        List<object> _ReferredByObjects;
        public IList<object> ReferredByObjects {
            get {
                if(_ReferredByObjects == null)
                    _ReferredByObjects = new List<object>();
                return _ReferredByObjects;
            }
        }
        public PurgerObjectRecord(Purger owner, XPClassInfo classInfo, object key) {
            ClassInfo = classInfo;
            Key = key;
            Owner = owner;
        }
        public PurgerObjectUid GetUid() {
            return new PurgerObjectUid(ClassInfo, Key);
        }
        public void ClearReferencedObjects() {
            if (_ReferencedObjects == null)
                return;
            // The field is detached before the loop, so the list being walked is no longer
            // reachable from this record while the back links on the other side are removed.
            IEnumerable _referencedCopy = _ReferencedObjects;
            _ReferencedObjects = null;
            foreach(PurgerObjectRecord rec in _referencedCopy) {
                rec.ReferredByObjects.Remove(this);
            }
        }
        public void ClearReferredByObjects() {
            if (_ReferredByObjects == null)
                return;
            IEnumerable _referredByCopy = _ReferredByObjects;
            _ReferredByObjects = null;
            // Mirror of ClearReferencedObjects; each element is cast to PurgerObjectRecord, so the
            // lists must hold only records.
            foreach(PurgerObjectRecord rec in _referredByCopy) {
                rec.ReferencedObjects.Remove(this);
            }
        }
    }
    public class PurgeResult {
        public int Processed;
        public int Purged;
        public int NonPurged;
        public int ReferencedByNonDeletedObjects;
    }
    /// <summary>
    /// Foreign key identified by the reference member and the mapping class; two instances with the
    /// same pair are equal and hash alike.
    /// </summary>
    public class PurgeFK {
        public readonly XPMemberInfo Reference;
        public readonly XPClassInfo MappingClass;
        public override bool Equals(object obj) {
            PurgeFK fk = obj as PurgeFK;
            if (fk == null)
                return false;
            return Equals(Reference, fk.Reference) && Equals(MappingClass, fk.MappingClass);
        }
        public override int GetHashCode() {
            return Reference.GetHashCode() ^ MappingClass.GetHashCode();
        }
        public PurgeFK(XPMemberInfo reference, XPClassInfo mappingClass) {
            Reference = reference;
            MappingClass = mappingClass;
        }
    }
}
