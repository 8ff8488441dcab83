/*
 * Disposable contract that also exposes an IsDisposed flag.
 */
using System;

namespace DevExpress.Xpo {
	public interface IXPDisposableObject : IDisposable {
		bool IsDisposed { get;  }
	}
}
