/*
 * Supplies the object a web list editor binds to. The base class keeps the editor. The simple
 * provider forwards the editor's own data source. The complex providers also keep a collection
 * source and return either its collection or an adapter's XPO data source. Both complex providers
 * subscribe to a change event and answer it by refreshing the editor. Dispose runs from the most
 * derived class down: it first detaches handlers, then clears the collection source and editor
 * references.
 */
using System;
using DevExpress.ExpressApp.Editors;
using DevExpress.ExpressApp.Utils;

namespace DevExpress.ExpressApp.Web.Editors {
	public abstract class WebListEditorDataSourceProviderBase : IWebListEditorDataSourceProvider, IDisposable {
		private ListEditor editor;

		public abstract object DataSource { get; }
		public ListEditor Editor { get { return editor; } }
		public WebListEditorDataSourceProviderBase(ListEditor editor) {
			this.editor = editor;
		}
        /// <summary>
        /// Clears the editor reference, so after this Editor is null and
        /// SimpleListEditorDataSourceProvider.DataSource, which reads it, throws.
        /// </summary>
        public virtual void Dispose() {
            editor = null;
        }
		
	}
	public class SimpleListEditorDataSourceProvider : WebListEditorDataSourceProviderBase {
		public SimpleListEditorDataSourceProvider(ListEditor editor) : base(editor) { }
		public override object DataSource {
			get { return Editor.DataSource; }
		}
	}
    public abstract class ComplexWebListEditorDataSourceProviderBase : WebListEditorDataSourceProviderBase {
        private CollectionSourceBase collectionSource;
        public CollectionSourceBase CollectionSource { get { return collectionSource; } }
        public ComplexWebListEditorDataSourceProviderBase(ListEditor editor, CollectionSourceBase collectionSource)
            : base(editor) {
            this.collectionSource = collectionSource;
        }
        public override void Dispose() {
            collectionSource = null;
            base.Dispose();
        }
    }
    public class DefaultListEditorDataSourceProvider : ComplexWebListEditorDataSourceProviderBase {
        private CollectionSourceObserver collectionSourceObserver;
        private void collectionSourceObserver_DataSourceChanged(object sender, EventArgs e) {
            // Runs each time the observer raises DataSourceChanged, so the editor is refreshed
            // against the current CollectionSource.Collection.
            Editor.Refresh(); 
        }
		public DefaultListEditorDataSourceProvider(ListEditor editor, CollectionSourceBase collectionSource)
			: base(editor, collectionSource) {
            collectionSourceObserver = new CollectionSourceObserver(collectionSource);
            collectionSourceObserver.DataSourceChanged += new EventHandler<EventArgs>(collectionSourceObserver_DataSourceChanged);
		}
		public override object DataSource {
			get { return CollectionSource.Collection; }
		}
        public override void Dispose() {
            if (collectionSourceObserver != null) {
                // A new delegate built from the same instance method compares equal to the
                // subscribed one, so this removes the handler added in the constructor.
                collectionSourceObserver.DataSourceChanged -= new EventHandler<EventArgs>(collectionSourceObserver_DataSourceChanged);
                collectionSourceObserver.Dispose();
                // Nulling the observer makes a second Dispose skip this block.
                collectionSourceObserver = null;
            }
            base.Dispose();
        }
	}

    public class ListEditorXpoDataSourceProvider : ComplexWebListEditorDataSourceProviderBase {
        private XpoDataSourceAdapter dataSourceAdapter;

        private void dataSourceAdapter_XpoDataSourceChanged(object sender, EventArgs e) {
            Editor.Refresh();
        }
        public ListEditorXpoDataSourceProvider(ListEditor editor, CollectionSourceBase collectionSource)
            : base(editor, collectionSource)
        {
            dataSourceAdapter = new XpoDataSourceAdapter(collectionSource);
            dataSourceAdapter.XpoDataSourceChanged += new EventHandler<EventArgs>(dataSourceAdapter_XpoDataSourceChanged);
        }
        public override object DataSource {
            // Returns the adapter's data source rather than the collection itself. After Dispose
            // the adapter is null, so this getter then throws.
            get { return dataSourceAdapter.XpoDataSource; }
        }

        public override void Dispose() {
            if (dataSourceAdapter != null) {
                dataSourceAdapter.Dispose();
                dataSourceAdapter.XpoDataSourceChanged -= new EventHandler<EventArgs>(dataSourceAdapter_XpoDataSourceChanged);
            }
            dataSourceAdapter = null;
            base.Dispose();
        }
    }
}
