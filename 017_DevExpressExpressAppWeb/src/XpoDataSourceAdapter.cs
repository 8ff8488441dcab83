/*
 * Keeps an XpoDataSource in step with a collection source. The constructor builds the first data
 * source, and an observer rebuilds it each time the collection source reports a data source
 * change. Each rebuild raises XpoDataSourceChanging before the instance is replaced and
 * XpoDataSourceChanged after, so subscribers can let go of the old instance and bind the new one.
 * The filter combines the collection source's criteria with many-to-many or collection criteria,
 * then clones it, swaps object operands for keys, and stores it as a string.
 */
using System;
using System.Collections.Generic;
using System.Web.UI;
using DevExpress.Xpo;
using DevExpress.Data.Filtering;
using DevExpress.ExpressApp.Utils;

namespace DevExpress.ExpressApp.Web {
	public class XpoDataSourceAdapter : IDisposable {
		private CollectionSourceObserver collectionSourceObserver;
		private CollectionSourceBase collectionSource;
		private XpoDataSource xpoDataSource;
		private XafObjectToIdCriteriaProcessor objectToIdCriteriaProcessor;
		private void collectionSourceObserver_DataSourceChanged(object sender, EventArgs e) {
			RecreateXpoDataSource();
		}
		private void SetCriteria() {
			CriteriaOperator resultCriteria = null;
			CriteriaOperator totalCriteria = GetTotalCriteria();
			if(!object.ReferenceEquals(totalCriteria, null)) {
				// The clone is needed because the processor rewrites operands in place. Processing
				// the original would alter the collection source's own criteria.
				resultCriteria = CriteriaOperator.Clone(totalCriteria);
				objectToIdCriteriaProcessor.ProcessCriteria(resultCriteria);
			}
			// When there are no criteria, Criteria is set to an empty string.
			xpoDataSource.Criteria = object.ReferenceEquals(resultCriteria, null) ? string.Empty : resultCriteria.ToString();
		}
		private void RecreateXpoDataSource() {
			// Subscribers to Changing still see the old instance through the XpoDataSource
			// property.
			OnXpoDataSourceChanging();
			xpoDataSource = new XpoDataSource();
			// Server mode is used only when the collection source is a ServerCollectionSource.
			xpoDataSource.ServerMode = collectionSource is ServerCollectionSource;
			xpoDataSource.Session = collectionSource.ObjectSpace.Session;
			xpoDataSource.TypeName = collectionSource.ObjectTypeInfo.FullName;
			SetCriteria();
			OnXpoDataSourceChanged();
		}
		private CriteriaOperator GetTotalCriteria() {
			// Capacity is the criteria count plus one, since at most one extra criterion is added
			// below.
			List<CriteriaOperator> list = new List<CriteriaOperator>(collectionSource.Criteria.Count + 1);
			list.AddRange(collectionSource.Criteria.GetValues());
			// For a many-to-many property, only its link criteria is added. Otherwise, an
			// XPBaseCollection's own criteria is added, but never while the source is
			// initializing.
			if(collectionSource is PropertyCollectionSource && ((PropertyCollectionSource)collectionSource).MemberInfo.IsManyToMany) {
				CriteriaOperator manyToManyCriteria = ((PropertyCollectionSource)collectionSource).GetManyToManyCriteria();
				if(!object.ReferenceEquals(manyToManyCriteria, null)) {
					list.Add(manyToManyCriteria);
				}
			} else if(!collectionSource.IsInitialization && collectionSource.Collection is XPBaseCollection) {
				XPBaseCollection collection = (XPBaseCollection)collectionSource.Collection;
				if(!object.ReferenceEquals(collection.Criteria, null)) {
					list.Add(collection.Criteria);
				}
			}
			// All collected criteria are merged into one operator, which may be null.
			return ObjectSpace.CombineCriteria(list.ToArray());
		}
		private event EventHandler<EventArgs> XpoDataSourceChangingCore;
		private event EventHandler<EventArgs> XpoDataSourceChangedCore;
		private void OnXpoDataSourceChanging() {
			if(XpoDataSourceChangingCore != null) {
				XpoDataSourceChangingCore(this, EventArgs.Empty);
			}
		}
		private void OnXpoDataSourceChanged() {
			if(XpoDataSourceChangedCore != null) {
				XpoDataSourceChangedCore(this, EventArgs.Empty);
			}
		}
		public XpoDataSourceAdapter(CollectionSourceBase collectionSource) {
			this.collectionSource = collectionSource;
			collectionSourceObserver = new CollectionSourceObserver(collectionSource);
			collectionSourceObserver.DataSourceChanged += new EventHandler<EventArgs>(collectionSourceObserver_DataSourceChanged);
			objectToIdCriteriaProcessor = new XafObjectToIdCriteriaProcessor(collectionSource.ObjectSpace);
			RecreateXpoDataSource();
		}
		public CollectionSourceBase CollectionSource {
			get { return collectionSource; }
		}
		public XpoDataSource XpoDataSource {
			get { return xpoDataSource; }
		}
		public event EventHandler<EventArgs> XpoDataSourceChanging {
			add { XpoDataSourceChangingCore += value; }
			remove { XpoDataSourceChangingCore -= value; }
		}
		public event EventHandler<EventArgs> XpoDataSourceChanged {
			add { XpoDataSourceChangedCore += value; }
			remove { XpoDataSourceChangedCore -= value; }
		}
		public void Dispose() {
			if(xpoDataSource != null) {
				xpoDataSource.Dispose();
				xpoDataSource = null;
			}
			if(collectionSource != null) {
				collectionSource = null;
			}
			if(collectionSourceObserver != null) {
				// Detaching before disposal stops the observer from triggering
				// RecreateXpoDataSource after collectionSource has been set to null.
				collectionSourceObserver.DataSourceChanged -= new EventHandler<EventArgs>(collectionSourceObserver_DataSourceChanged);
				collectionSourceObserver.Dispose();
				collectionSourceObserver = null;
			}
		}
	}
}
