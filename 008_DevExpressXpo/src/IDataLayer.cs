/*
 * Core data-layer contract: schema updates for given class infos, batched select and modification
 * statements, the auto-create option, and a key/value store of layer-wide data. It is disposable
 * and also provides a dictionary and a data layer.
 */
using System;
using DevExpress.Xpo.Metadata;
using DevExpress.Xpo.Helpers;
using DevExpress.Data.Filtering;
using DevExpress.Xpo.Exceptions;
using DevExpress.Xpo.DB;
using DevExpress.Xpo.Metadata.Helpers;

namespace DevExpress.Xpo {
	using DevExpress.Xpo.Exceptions;
	using DevExpress.Xpo.Helpers;
	#pragma warning disable 1591
	public interface IDataLayer: IDisposable, IDataLayerProvider, IXPDictionaryProvider {
		UpdateSchemaResult UpdateSchema(bool dontCreateIfFirstTableNotExist, params XPClassInfo[] types);
		SelectedData SelectData(params SelectStatement[] selects);		
		ModificationResult ModifyData(params ModificationStatement[] dmlStatements);
		AutoCreateOption AutoCreateOption { get; }
		void SetDataLayerWideData(object key, object data);
		object GetDataLayerWideData(object key);
	}
}
