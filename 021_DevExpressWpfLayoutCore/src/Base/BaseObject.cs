namespace DevExpress.Wpf.Layout.Core.Base {
	using System;
	/// <summary>
	/// Base of the layout objects: OnCreate runs from the constructor, Dispose runs OnDispose once,
	/// and a change is passed on through OnUpdateObjectCore and the Changed event unless an update
	/// is locked.
	/// </summary>
	public abstract class BaseObject : IBaseObject {
		bool isDisposingCore;
		int lockUpdateCore;
		protected BaseObject() {
			OnCreate();
		}
		public void Dispose() {
			if(!isDisposingCore) {
				isDisposingCore = true;
				if(Disposed != null) Disposed(this, EventArgs.Empty);
				OnDispose();
				Disposed = null;
				Changed = null;
			}
			GC.SuppressFinalize(this);
		}
		protected virtual void OnCreate() { }
		protected virtual void OnDispose() { }
		public bool IsDisposing { get { return isDisposingCore; } }
		public event EventHandler Disposed;
		public event EventHandler Changed;
		public void BeginUpdate() {
			lockUpdateCore++;
		}
		public void CancelUpdate() {
			if(lockUpdateCore > 0) lockUpdateCore--;
		}
		public void EndUpdate() {
			if(lockUpdateCore > 0 && --lockUpdateCore == 0) OnObjectChanged();
		}
		public bool IsUpdateLocked { get { return lockUpdateCore > 0; } }
		protected void OnObjectChanged() {
			if(IsUpdateLocked || IsDisposing) return;
			OnUpdateObjectCore();
			if(Changed != null) Changed(this, EventArgs.Empty);
		}
		protected virtual void OnUpdateObjectCore() { }
	}
	public class BaseException : Exception {
		protected BaseException(string message) : base(message) { }
	}
	public class AffinityHelperException : BaseException {
		protected AffinityHelperException(string message) : base(message) { }
		public static readonly string ElementTypeIsWrong = "Element Type Is Not Supported";
		/// <summary>
		/// Only BaseSizeableElement&lt;T&gt; instances can be placed in a layout container.
		/// </summary>
		public static bool Assert<T>(ILayoutWrapper<T> element) where T : class {
			if(element is DevExpress.Wpf.Layout.Core.Sizing.BaseSizeableElement<T>) return true;
			throw new AffinityHelperException(ElementTypeIsWrong);
		}
	}
}
