/*
 * Keeps, per data layer, the mapping from persistent class metadata to the XPObjectType records
 * stored in the database. GetAllTypes loads it lazily. It reuses a data-layer-wide dictionary if
 * one exists. Otherwise, under a lock on the layer's dictionary, it seeds a new one with
 * XPObjectType's own entry, publishes it and reads the stored records. The GetObjectType overloads
 * look types up by id or by class and fall back to the database. For a class with no record, a new
 * record is saved.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using DevExpress.Xpo.Metadata;
using DevExpress.Xpo.DB.Helpers;
using DevExpress.Xpo.DB;
using DevExpress.Xpo.DB.Exceptions;
using DevExpress.Xpo.Exceptions;
using DevExpress.Data.Filtering;
using DevExpress.Xpo.Metadata.Helpers;

namespace DevExpress.Xpo.Helpers {
	public sealed class XPObjectTypesManager
	{
		IDataLayer managedLayer;
		Dictionary<XPClassInfo, XPObjectType> loadedTypes;
		IObjectMap objects;
		public XPObjectTypesManager(Session session)
		{
			this.managedLayer = session.DataLayer;
		}

		Dictionary<XPClassInfo, XPObjectType> GetAllTypes() {
			if(loadedTypes == null) {
				XPClassInfo xpObjectTypeInfo = managedLayer.Dictionary.GetClassInfo(typeof(XPObjectType));
				loadedTypes = BaseDataLayer.GetDataLayerWideObjectTypes(managedLayer);
				if(loadedTypes == null) {
					// The layer-wide dictionary is read again inside the lock, so only one caller
					// creates and publishes it.
					lock(managedLayer.Dictionary) {
						loadedTypes = BaseDataLayer.GetDataLayerWideObjectTypes(managedLayer);
						if(loadedTypes == null) {
							BaseDataLayer.RegisterStaticTypes(managedLayer, new XPClassInfo[] { xpObjectTypeInfo });
							loadedTypes = new Dictionary<XPClassInfo, XPObjectType>();
							XPObjectType xpObjectType = new XPObjectType(managedLayer.Dictionary, xpObjectTypeInfo.AssemblyName, xpObjectTypeInfo.FullName);
							loadedTypes[xpObjectType.TypeClassInfo] = xpObjectType;
							BaseDataLayer.SetDataLayerWideObjectTypes(managedLayer, loadedTypes);
							try {
								using(Session session = new Session(managedLayer)) {
									ICollection objectTypesList = session.GetObjects(xpObjectTypeInfo, null, null, 0, true, false);
									FillLoadedTypes(objectTypesList);
								}
							} catch(SchemaCorrectionNeededException) {
							}
						}
					}
				}
				// This cache backs the id lookup in GetObjectType and is fetched on each manager's
				// first load, even when the types came from the data layer.
				objects = BaseDataLayer.GetStaticCache(managedLayer, xpObjectTypeInfo);

			}
			return loadedTypes;
		}

		/// <summary>
		/// Each pass moves every valid record into loadedTypes and then touches its class info.
		/// Invalid records are retried on the next pass. The loop stops when a pass adds nothing,
		/// leaving any remaining records unloaded.
		/// </summary>
		void FillLoadedTypes(ICollection objectTypesList)
		{
			List<object> sourceList = ListHelper.FromCollection(objectTypesList);
			List<XPClassInfo> classList = new List<XPClassInfo>(objectTypesList.Count);
			while(true)
			{
				bool modified = false;
				// Iterating backwards keeps RemoveAt from shifting items not yet visited.
				for(int i = sourceList.Count - 1; i >= 0; i--)
				{
					XPObjectType objInd = (XPObjectType)sourceList[i];
					if(objInd.IsValidType)
					{
						loadedTypes.Add(objInd.TypeClassInfo, objInd);
						classList.Add(objInd.TypeClassInfo);
						sourceList.RemoveAt(i);
						modified = true;
					}
				}
				if(!modified) break;
				// A fresh refAncestors dictionary is shared by the classes added in this pass.
				Dictionary<XPClassInfo, XPClassInfo> refAncestors = new Dictionary<XPClassInfo, XPClassInfo>();
				foreach(XPClassInfo ci in classList) {
					ci.TouchRecursive(refAncestors);
				}
				classList.Clear();
			}
		}
		public void EnsureIsTypedObjectValid()
		{
			GetAllTypes();
		}
		public Dictionary<XPClassInfo, XPObjectType> AllTypes
		{
			get {
				return GetAllTypes();
			}
		}
		public XPObjectType GetObjectType(int id)
		{
			GetAllTypes();
			// Cache hit returns at once; otherwise the record is read from the database, and a
			// missing or invalid type throws TypeNotFoundException.
			XPObjectType objType = (XPObjectType)objects.Get(id);
			if(objType != null) return objType;
			lock(managedLayer.Dictionary) {
				using(Session session = new Session(managedLayer))
					objType = session.GetObjectByKey<XPObjectType>(id);
				if(objType != null && objType.IsValidType) {
					loadedTypes.Add(objType.TypeClassInfo, objType);
					return objType;
				}
			}
			throw new TypeNotFoundException(id);
		}
		public XPObjectType GetObjectType(XPClassInfo objectType)
		{
			XPObjectType objInd;
			if(!GetAllTypes().TryGetValue(objectType, out objInd))
				lock(managedLayer.Dictionary) {
					using(Session session = new Session(managedLayer))
						objInd = session.FindObject<XPObjectType>(XPObjectType.Fields.TypeName == objectType.FullName);
					if(objInd == null) {
						objectType.GetRefTypes();
						objInd = new XPObjectType(managedLayer.Dictionary, objectType.AssemblyName, objectType.FullName);
						using(Session session = new Session(managedLayer))
							session.Save(objInd);
					}
					// Checked again before adding, since Dictionary.Add throws on an existing key.
					if(!GetAllTypes().ContainsKey(objectType))
						loadedTypes.Add(objectType, objInd);
				}
			return objInd;
		}
	}
}
