/*
 * Holds the value of a delayed persistent member and loads it from the session only when it is
 * first read. Until then, the container holds the raw stored value; for a reference member that is
 * the key of the referenced object, and loading replaces it with the object itself. A single read
 * goes through LoadValue. That method either resolves a reference by key or loads every unloaded
 * non-reference member of the same delay group in one call. PreFetchRefProps and
 * PreFetchGenericProps do the same for many owners at once. Init binds a container to its session,
 * owner and member, and without an owner LoadValue fetches nothing.
 */
using System;
using System.Collections;
using DevExpress.Xpo.Metadata;
using DevExpress.Data.Filtering;
namespace DevExpress.Xpo {
    using System.Collections.Generic;
    using DevExpress.Xpo.Helpers;
    using DevExpress.Xpo.Exceptions;
    using DevExpress.Xpo.Generators;
    using DevExpress.Xpo.Metadata.Helpers;
    public class XPDelayedProperty {
        object _value;
        /// <summary>
        /// True once _value holds the final value rather than a key.
        /// </summary>
        bool isLoaded;
        object owner;
        XPMemberInfo property;
        Session session;
        public XPDelayedProperty() {
        }
        internal XPDelayedProperty(Session session, object theObject, XPMemberInfo mi) {
            this.session = session;
            this.owner = theObject;
            this.property = mi;
        }
        internal static string GetGroupName(XPMemberInfo mi) {
            return ((DelayedAttribute)mi.GetAttributeInfo(typeof(DelayedAttribute))).GroupName;
        }
        internal static XPDelayedProperty GetDelayedPropertyContainer(object theObject, XPMemberInfo mi) {
            DelayedAttribute attr = (DelayedAttribute)mi.GetAttributeInfo(typeof(DelayedAttribute));
            // With no FieldName, the container comes from the object's custom property store when
            // it has one; otherwise it is read from the member named by FieldName, which must hold
            // an XPDelayedProperty or an ArgumentException is thrown.
            if(attr.FieldName == null || attr.FieldName.Length == 0) {
                if(theObject is IXPCustomPropertyStore) {
                    return (XPDelayedProperty)((IXPCustomPropertyStore)theObject).GetCustomPropertyValue(mi);
                }
            }
            XPMemberInfo container = mi.Owner.GetMember(attr.FieldName);
            XPDelayedProperty res = container.GetValue(theObject) as XPDelayedProperty;
            if(res == null) {
                throw new ArgumentException("Property '" + theObject.GetType().FullName + "." + attr.FieldName + "' does not contains object of XPDelayedProperty type");
            }
            return res;
        }
        internal static void Init(Session session, object theObject, XPMemberInfo mi, object val) {
            XPDelayedProperty p = GetDelayedPropertyContainer(theObject, mi);
            p.property = mi;
            p.owner = theObject;
            p._value = val;
            // Marked unloaded so that the next read resolves the freshly stored raw value.
            p.isLoaded = false;
            p.session = session;
        }
        internal object InternalValue {
            get { return _value; }
            set {
                // Assigning a raw value resets the loaded flag, so a reference key set here is
                // resolved on the next read.
                isLoaded = false;
                _value = value;
            }
        }
        internal static void PreFetchRefProps(Session session, IEnumerable objects, XPMemberInfo property) {
            XPClassInfo classInfo = property.ReferenceType;
            Dictionary<object, object> refPropsUniqueIds = new Dictionary<object, object>();
            List<XPDelayedProperty> refPropsContainers = new List<XPDelayedProperty>();
            foreach(object theYetNotLoadedObject in objects) {
                XPDelayedProperty container = GetDelayedPropertyContainer(theYetNotLoadedObject, property);
                // Loaded containers are skipped, and a null key resolves to null without a query.
                if(container.IsLoaded) continue;
                object refObjectId = container._value;
                if(refObjectId == null) {
                    container.isLoaded = true;
                    continue;
                }
                object loaded = session.GetLoadedObjectByKey(classInfo, refObjectId);
                // An object the session already holds is used directly and needs no query.
                if(loaded != null) {
                    container._value = loaded;
                    container.isLoaded = true;
                } else {
                    // The dictionary acts as a set, so containers that share a key query it once:
                    // keys 5, 5 and 7 from three containers give two ids and three containers to
                    // fill.
                    refPropsUniqueIds[refObjectId] = refObjectId;
                    refPropsContainers.Add(container);
                }
            }
            if(refPropsContainers.Count == 0)
                return;
            IList sortedLoadingIds = new List<object>(refPropsUniqueIds.Keys);
            List<ObjectsQuery> queries = new List<ObjectsQuery>();
            // Splits the ids into chunks sized by XpoDefault.GetTerminalInSize, with one IN query
            // on the key property per chunk, until every id is queued.
            for(int objectsLoaded = 0; objectsLoaded < sortedLoadingIds.Count;) {
                int toLoad = XpoDefault.GetTerminalInSize(sortedLoadingIds.Count - objectsLoaded);
                queries.Add(new ObjectsQuery(classInfo,
                    new InOperator(classInfo.KeyProperty.Name,
                    (ICollection)GetRangeHelper.GetRange(sortedLoadingIds, objectsLoaded, toLoad)), null, 0, null, false));
                objectsLoaded += toLoad;
            }
            // All chunks run in one GetObjects call; afterwards each container's key is swapped
            // for the object that the session holds under it.
            ICollection[] disallowedToGC = session.GetObjects(queries.ToArray());
            foreach(XPDelayedProperty container in refPropsContainers) {
                container._value = session.GetLoadedObjectByKey(classInfo, container._value);
                container.isLoaded = true;
            }
            // Keeps the fetched collections reachable until every container has been resolved by
            // the lookups above.
            GC.KeepAlive(disallowedToGC);
        }
        internal static void PreFetchGenericProps(Session session, IEnumerable objects, XPMemberInfo property) {
            List<object> loadingObjects = new List<object>();
            foreach(object theYetNotLoadedObject in objects) {
                XPDelayedProperty container = GetDelayedPropertyContainer(theYetNotLoadedObject, property);
                if(container.IsLoaded) continue;
                loadingObjects.Add(theYetNotLoadedObject);
            }
            if(loadingObjects.Count == 0)
                return;
            // One call loads the member for all pending owners and returns owner-to-value pairs;
            // only owners present in the result get their containers filled.
            ObjectDictionary<object> result = session.LoadDelayedProperties((IList)loadingObjects, property);
            foreach(KeyValuePair<object, object> val in result) {
                XPDelayedProperty container = GetDelayedPropertyContainer(val.Key, property);
                container._value = val.Value;
                container.isLoaded = true;
            }
        }
        void LoadValue() {
            if(isLoaded) {
                return;
            }
            // A container with no owner, such as one from the public constructor that was never
            // initialised, returns its stored value as it is.
            if(owner == null)
                return;
            // A new object has nothing stored yet, so its current value is accepted as loaded.
            if(session.IsNewObject(owner)) {
                isLoaded = true;
                return;
            }
            XPClassInfo refObject = property.ReferenceType;
            // For a reference member, _value is the key and is replaced by the object from
            // GetObjectByKey; a null key stays null.
            if(refObject != null) {
                if(_value != null) {
                    _value = session.GetObjectByKey(refObject, _value);
                }
                isLoaded = true;
                return;
            }
            // Other members are loaded together with the rest of their delay group.
            LoadDelayedGroup(session, owner, GetGroupName(property));
        }
        static void LoadDelayedGroup(Session session, object owner, string groupName) {
            XPClassInfo ci = session.GetClassInfo(owner);
            MemberPathCollection delayedMembers = new MemberPathCollection();
            List<XPDelayedProperty> delayedPropsContainers = new List<XPDelayedProperty>();
            foreach(XPMemberInfo mi in ci.PersistentProperties) {
                // Selects each persistent, delayed, non-reference member of the same group whose
                // container is not yet loaded, and keeps members and containers in parallel lists.
                if(!mi.IsDelayed || mi.ReferenceType != null || GetGroupName(mi) != groupName) continue;
                XPDelayedProperty container = GetDelayedPropertyContainer(owner, mi);
                if(container.IsLoaded) continue;
                delayedMembers.Add(new MemberInfoCollection(ci, new XPMemberInfo[] { mi }));
                delayedPropsContainers.Add(container);
            }
            object[] delayedProps = session.LoadDelayedProperties(owner, delayedMembers);
            // Results come back in the order of delayedMembers, so index i fills container i.
            for(int i = 0; i < delayedMembers.Count; i++) {
                XPDelayedProperty container = delayedPropsContainers[i];
                container._value = delayedProps[i];
                container.isLoaded = true;
            }
        }
        public object Value {
            get {
                LoadValue();
                return _value;
            }
            set {
                SetValue(value);
            }
        }
        public bool IsLoaded { get { return isLoaded; } }
        internal bool SetValue(object newValue) {
            // Reading Value first loads the old value, so the comparison and the change
            // notification see the real value rather than a key.
            object oldValue = this.Value;
            // When PersistentBase.CanSkipAssignement accepts the pair, nothing changes and false
            // is returned; otherwise the value is stored and true is returned.
            if(PersistentBase.CanSkipAssignement(oldValue, newValue))
                return false;
            _value = newValue;
            isLoaded = true;
            // An owner that implements IXPReceiveOnChangedFromDelayedProperty is told of the
            // change, with the member and both values.
            IXPReceiveOnChangedFromDelayedProperty receiver = owner as IXPReceiveOnChangedFromDelayedProperty;
            if(receiver != null)
                receiver.FireChangedByDelayedPropertySetter(property, oldValue, newValue);
            return true;
        }
    }
}
