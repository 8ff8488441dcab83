/*
 * Holds the dictionary and the store a data layer works on, plus a lock-guarded table of
 * layer-wide data under object keys. The static helpers keep three things in that table under
 * private keys: the object types, the set of static classes and one object cache per static class.
 * The set and the caches are created on first use, so every session reaching the same layer gets
 * the same instances. Disposing the layer detaches it from the dictionary's class changes and
 * disposes the store when the store is disposable.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using DevExpress.Xpo.DB;
using DevExpress.Xpo.Helpers;
using DevExpress.Xpo.Metadata;
using DevExpress.Xpo.Metadata.Helpers;

namespace DevExpress.Xpo {
	/// <summary>
	/// What every data layer shares: the dictionary, the store, the classes whose tables are
	/// known to exist, and data kept for the whole layer (the type records and the caches of
	/// static classes, whose objects all sessions of the layer share).
	/// </summary>
	public abstract class BaseDataLayer : IDataLayer {
		readonly XPDictionary dictionary;
		readonly IDataStore connectionProvider;
		/// <summary>
		/// Classes marked by RegisterEnsuredTypes; only true is ever stored, so what counts is
		/// whether a class is present as a key.
		/// </summary>
		readonly Dictionary<XPClassInfo, bool> ensuredTypes = new Dictionary<XPClassInfo, bool>();
		readonly Dictionary<object, object> dataLayerWideData = new Dictionary<object, object>();
		/// <summary>
		/// Fresh object instances compare by reference, so these keys cannot clash with any key
		/// another caller passes to SetDataLayerWideData.
		/// </summary>
		static readonly object ObjectTypesKey = new object();
		static readonly object StaticTypesKey = new object();
		static readonly object StaticCachesKey = new object();
		protected BaseDataLayer(XPDictionary dictionary, IDataStore provider, params Assembly[] persistentObjectsAssemblies) {
			// A null dictionary is replaced by an empty one, so Dictionary is never null and the
			// subscription below always has a target.
			this.dictionary = dictionary ?? new XPDictionary();
			this.connectionProvider = provider;
			this.dictionary.ClassInfoChanged += OnClassInfoChanged;
		}
		protected virtual void OnClassInfoChanged(object sender, ClassInfoEventArgs e) { }
		protected Dictionary<XPClassInfo, bool> EnsuredTypes { get { return ensuredTypes; } }
		protected void RegisterEnsuredTypes(ICollection<XPClassInfo> types) {
			foreach(XPClassInfo ci in types)
				ensuredTypes[ci] = true;
		}
		public IDataStore ConnectionProvider { get { return connectionProvider; } }
		public XPDictionary Dictionary { get { return dictionary; } }
		public IDataLayer DataLayer { get { return this; } }
		public AutoCreateOption AutoCreateOption { get { return connectionProvider.AutoCreateOption; } }
		public abstract UpdateSchemaResult UpdateSchema(bool dontCreateIfFirstTableNotExist, params XPClassInfo[] types);
		public abstract SelectedData SelectData(params SelectStatement[] selects);
		public abstract ModificationResult ModifyData(params ModificationStatement[] dmlStatements);
		public void SetDataLayerWideData(object key, object data) {
			// Every read and write locks the table, because one layer is shared by many sessions
			// and threads.
			lock(dataLayerWideData)
				dataLayerWideData[key] = data;
		}
		public object GetDataLayerWideData(object key) {
			lock(dataLayerWideData) {
				object data;
				return dataLayerWideData.TryGetValue(key, out data) ? data : null;
			}
		}
		public virtual void Dispose() {
			// Unsubscribing first stops the dictionary from keeping this disposed layer reachable
			// and raising events into it.
			dictionary.ClassInfoChanged -= OnClassInfoChanged;
			IDisposable store = connectionProvider as IDisposable;
			if(store != null)
				store.Dispose();
		}
		public static Dictionary<XPClassInfo, XPObjectType> GetDataLayerWideObjectTypes(IDataLayer layer) {
			// Null when no types were ever set for this layer.
			return (Dictionary<XPClassInfo, XPObjectType>)layer.GetDataLayerWideData(ObjectTypesKey);
		}
		public static void SetDataLayerWideObjectTypes(IDataLayer layer, Dictionary<XPClassInfo, XPObjectType> types) {
			layer.SetDataLayerWideData(ObjectTypesKey, types);
		}
		static T GetOrCreate<T>(IDataLayer layer, object key) where T : class, new() {
			// Locking the layer makes the read and the create one step, so two threads asking at
			// once get the same instance rather than each storing its own.
			lock(layer) {
				T data = (T)layer.GetDataLayerWideData(key);
				if(data == null) {
					data = new T();
					layer.SetDataLayerWideData(key, data);
				}
				return data;
			}
		}
		/// <summary>
		/// Objects of a static class are loaded once per data layer and shared by its sessions.
		/// </summary>
		public static void RegisterStaticTypes(IDataLayer layer, params XPClassInfo[] types) {
			Dictionary<XPClassInfo, bool> statics = GetOrCreate<Dictionary<XPClassInfo, bool>>(layer, StaticTypesKey);
			// Entries are keyed by IdClass, and IsStaticType and GetStaticCache look classes up by
			// the same IdClass key.
			lock(statics)
				foreach(XPClassInfo ci in types)
					statics[ci.IdClass] = true;
		}
		public static bool IsStaticType(IDataLayer layer, XPClassInfo classInfo) {
			Dictionary<XPClassInfo, bool> statics = GetOrCreate<Dictionary<XPClassInfo, bool>>(layer, StaticTypesKey);
			lock(statics)
				return statics.ContainsKey(classInfo.IdClass);
		}
		public static IObjectMap GetStaticCache(IDataLayer layer, XPClassInfo classInfo) {
			Dictionary<XPClassInfo, IObjectMap> caches = GetOrCreate<Dictionary<XPClassInfo, IObjectMap>>(layer, StaticCachesKey);
			lock(caches) {
				IObjectMap cache;
				if(!caches.TryGetValue(classInfo.IdClass, out cache)) {
					// A cache is made on the first request for a class and then kept for the
					// layer's life.
					cache = new StaticObjectMap();
					caches.Add(classInfo.IdClass, cache);
				}
				return cache;
			}
		}
		sealed class StaticObjectMap : IObjectMap {
			readonly Dictionary<object, object> objects = new Dictionary<object, object>();
			public void Add(object theObject, object id) {
				lock(objects) {
					object old;
					// Adding the same object again under its id is allowed; a different object
					// under a used id throws, so one id maps to one shared instance.
					if(objects.TryGetValue(id, out old) && !ReferenceEquals(old, theObject))
						throw new DevExpress.Xpo.Exceptions.ObjectCacheException(id, theObject, old);
					objects[id] = theObject;
				}
			}
			public object Get(object id) {
				lock(objects) {
					object result;
					return objects.TryGetValue(id, out result) ? result : null;
				}
			}
			public void Remove(object id) {
				lock(objects)
					objects.Remove(id);
			}
			/// <summary>
			/// This map never compacts or clears anything, so its objects stay until Remove.
			/// </summary>
			public int CompactCache() { return 0; }
			public void ClearCache() { }
		}
	}
}
