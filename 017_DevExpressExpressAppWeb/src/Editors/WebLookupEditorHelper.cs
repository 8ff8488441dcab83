/*
 * Converts lookup objects to and from string keys for web lookup editors, and HTML-encodes their
 * display text. A string key is parsed into a typed key through the object space. Lookup first
 * asks the object space for that key, then scans the collection source built for the current
 * object. Null or empty keys map to null objects, and null objects map to empty strings.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.Services;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using DevExpress.ExpressApp;
using DevExpress.ExpressApp.DC;
using DevExpress.ExpressApp.Editors;
using DevExpress.Persistent.Base;
using DevExpress.Persistent.Base.Security;
namespace DevExpress.ExpressApp.Web.Editors {
	public class WebLookupEditorHelper : LookupEditorHelper {
		public WebLookupEditorHelper(XafApplication application, ObjectSpace objectSpace, ITypeInfo lookupObjectTypeInfo, DictionaryNode info)
			:
			base(application, objectSpace, lookupObjectTypeInfo, info) {
		}
		public WebLookupEditorHelper(XafApplication application, ObjectSpace objectSpace, ITypeInfo lookupObjectTypeInfo, IMemberInfo displayMember, string dataSourceProperty)
			:
			base(application, objectSpace, lookupObjectTypeInfo, displayMember, dataSourceProperty) {
		}
		protected override string Escape(string text) {
			// Base escaping runs first and HTML encoding last, so the encoding is applied to the
			// already escaped text.
			string result = base.Escape(text);
			return HttpUtility.HtmlEncode(result);
		}
		public object GetObjectKeyFromString(string key) {
			if(string.IsNullOrEmpty(key)) {
				return null;
			}
			return ObjectSpace.GetObjectKey(LookupObjectType, key);
		}
		public object GetObjectByKey(object currentObject, string stringKey) {
			object result = null;
			object objectKey = GetObjectKeyFromString(stringKey);
			if(objectKey != null) {
				result = ObjectSpace.GetObjectByKey(LookupObjectType, objectKey);
				// When the object space finds nothing, the editor's own collection is searched;
				// the first item whose key equals the parsed key wins.
				if(result == null) {
					CollectionSourceBase collectionSource = CreateCollectionSource(currentObject);
					if(collectionSource.Collection != null) {
						foreach(object proxyObject in collectionSource.Collection) {
							if(ObjectSpace.GetKeyValue(proxyObject).Equals(objectKey)) {
								result = proxyObject;
								break;
							}
						}
					}
				}
			}
			return result;
		}
		public string GetStringFromObjectKey(object obj) {
			if(obj == null) {
				// An empty string round-trips: GetObjectKeyFromString("") returns null.
				return "";
			}
			return ObjectSpace.GetKeyValueAsString(obj);
		}
	}
}
