/*
 * Joins the data-layer, disposal, data-layer-provider and dictionary-provider contracts into one
 * interface, adding only a ClearDatabase operation.
 */
using System;
using DevExpress.Xpo.Metadata;
using DevExpress.Data.Filtering;
using DevExpress.Xpo.DB.Exceptions;
using DevExpress.Xpo.DB;
using DevExpress.Xpo.Metadata.Helpers;
using DevExpress.Xpo.Helpers;
using DevExpress.Xpo;

namespace DevExpress.Xpo.Helpers {
	#pragma warning disable 1591
	public interface IDataLayerForTests: IDataLayer, IDisposable, IDataLayerProvider, IXPDictionaryProvider {
		void ClearDatabase();
	}
}
