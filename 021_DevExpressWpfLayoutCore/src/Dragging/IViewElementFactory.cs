/*
 * Factory contract that builds an ILayoutWrapper<T> tree from the root of any hierarchy, given a
 * dictionary that maps source nodes to wrappers.
 */
using System;
using System.Collections.Generic;
using DevExpress.Wpf.Layout.Core.Platform;
namespace DevExpress.Wpf.Layout.Core.Dragging {
	using System.Collections.Generic;
	using DevExpress.Wpf.Layout.Core;
	public interface IViewElementFactory<T> : IPlatformAdapterDependent<T>, IDisposable where T : class {
		ILayoutWrapper<T> CreateHierarchy<Key>(Key rootKey, IDictionary<Key, ILayoutWrapper<T>> hierarchyHash)
			where Key : class, ISupportHierarchy<Key>;
	}
}
