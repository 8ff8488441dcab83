/*
 * Wraps another test data layer and forwards schema updates, selects, modifications, the
 * auto-create option, the dictionary and layer-wide data to it, casting to the interfaces it
 * inherits. It also holds an array of extra disposables. Dispose releases only those, so the
 * wrapped layer is disposed only if it appears in that array. DataLayer returns the wrapper
 * itself, so callers that ask for the data layer stay routed through it.
 */
using System;
using DevExpress.Xpo.DB;
using DevExpress.Xpo.Metadata;
using DevExpress.Xpo;
using DevExpress.Xpo.Metadata.Helpers;


namespace DevExpress.Xpo.Helpers {
	using DevExpress.Xpo.Helpers;
	#pragma warning disable 1591
	public class DataLayerWrapperS18452: IDataLayerForTests {
		public readonly IDataLayerForTests Nested;
		protected IDisposable[] ToDispose;
		public DataLayerWrapperS18452(IDataLayerForTests nested, IDisposable[] toDispose) {
			this.Nested = nested;
			this.ToDispose = toDispose;
		}
		public void ClearDatabase() {
			Nested.ClearDatabase();
		}
		public UpdateSchemaResult UpdateSchema(bool dontCreateIfFirstTableNotExist, params XPClassInfo[] types) {
			return ((IDataLayer)Nested).UpdateSchema(dontCreateIfFirstTableNotExist, types);
		}
		public DevExpress.Xpo.DB.SelectedData SelectData(params SelectStatement[] selects) {
			return ((IDataLayer)Nested).SelectData(selects);
		}
		public ModificationResult ModifyData(params ModificationStatement[] dmlStatements) {
			return ((IDataLayer)Nested).ModifyData(dmlStatements);
		}
		public DevExpress.Xpo.DB.AutoCreateOption AutoCreateOption {
			get { return ((IDataLayer)Nested).AutoCreateOption; }
		}
		public void Dispose() {
			// Null entries are skipped, and clearing the array afterwards makes a repeated Dispose
			// do nothing.
			if (ToDispose != null) foreach (IDisposable toDispose in ToDispose) {
					if (toDispose != null) toDispose.Dispose();
				}
			ToDispose = null;
		}
		public IDataLayer DataLayer {
			get { return this; }
		}
		public XPDictionary Dictionary {
			get { return ((IXPDictionaryProvider)Nested).Dictionary; }
		}
		public void SetDataLayerWideData(object key, object data) {
			((IDataLayer)Nested).SetDataLayerWideData(key, data);
		}
		public object GetDataLayerWideData(object key) {
			return ((IDataLayer)Nested).GetDataLayerWideData(key);
		}
	}
}
