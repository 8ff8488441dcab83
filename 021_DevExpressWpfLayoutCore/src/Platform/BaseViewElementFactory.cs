/*
 * Builds a tree of layout wrappers from a hierarchy of keys and holds the platform adapter until
 * it is disposed. CreateHierarchy walks the keys through Accept and creates each wrapper through
 * the abstract CreateElementCore. It files every wrapper in the caller's dictionary, which is also
 * how a child finds its parent's wrapper.
 */
using System;
using System.Collections.Generic;
using DevExpress.Wpf.Layout.Core.Dragging;
using DevExpress.Wpf.Layout.Core.Sizing;

namespace DevExpress.Wpf.Layout.Core.Platform {
	public abstract class BaseViewElementFactory<T> : IViewElementFactory<T>, IPlatformAdapterDependent<T>, IDisposable where T : class {
		IPlatformAdapter<T> adapterCore;
		bool isDisposingCore = false;
		protected abstract ILayoutWrapper<T> CreateElementCore<Key>(Key itemKey) where Key : class, ISupportHierarchy<Key>;
		public BaseViewElementFactory(IPlatformAdapter<T> adapter) {
			this.adapterCore = adapter;
		}
		#region IDisposable Members
		/// <summary>
		/// Later calls return at once. IsDisposing is already true while OnDispose runs, and
		/// Adapter returns null afterwards.
		/// </summary>
		void IDisposable.Dispose() {
			if (IsDisposing) return;
			isDisposingCore = true;
			OnDispose();
			this.adapterCore = null;
		}
		protected bool IsDisposing { get { return isDisposingCore; } }
		#endregion
		#region IPlatformAdapterDependent<T> Members
		public IPlatformAdapter<T> Adapter { get { return this.adapterCore; } }
		#endregion
		protected virtual void OnDispose() { }
		/// <summary>
		/// Clears the dictionary first, so it ends up holding only the keys visited by this call.
		/// The root's wrapper is read back from it, so if Accept never visits the root, the final
		/// lookup throws.
		/// </summary>
		public ILayoutWrapper<T> CreateHierarchy<Key>(Key rootKey, IDictionary<Key, ILayoutWrapper<T>> hash) where Key : class, ISupportHierarchy<Key> {
			if (hash.Count > 0) {
				hash.Clear();
			}
			rootKey.Accept(delegate(Key itemKey) {
				ILayoutWrapper<T> element = this.CreateElement<Key>(itemKey);
				ILayoutWrapper<T> parentElement = null;
				// A child is attached only if its parent's wrapper was added earlier in the walk.
				// The parent must cast to both BaseSizeableElement and ILayoutContainer.
				if (itemKey.Parent != null && hash.TryGetValue(itemKey.Parent, out parentElement)) {
					((BaseSizeableElement<T>)parentElement).BeginUpdate();
					((ILayoutContainer<T>)parentElement).Items.Add(element);
					((BaseSizeableElement<T>)parentElement).CancelUpdate();
				}
				// Add throws if the walk reaches the same key twice.
				hash.Add(itemKey, element);
			});
			return hash[rootKey];
		}
		protected ILayoutWrapper<T> CreateElement<Key>(Key itemKey) where Key : class, ISupportHierarchy<Key> {
			ILayoutWrapper<T> element = CreateElementCore(itemKey);
			return element;
		}
	}
}
