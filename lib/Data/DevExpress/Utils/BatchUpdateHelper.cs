using System;

namespace DevExpress.Utils {
	public interface IBatchUpdateHandler {
		void OnFirstBeginUpdate();
		void OnBeginUpdate();
		void OnEndUpdate();
		void OnLastEndUpdate();
		void OnCancelUpdate();
		void OnLastCancelUpdate();
	}
	public interface IBatchUpdateable {
		void BeginUpdate();
		void EndUpdate();
		void CancelUpdate();
		BatchUpdateHelper BatchUpdateHelper { get; }
		bool IsUpdateLocked { get; }
	}
	/// <summary>
	/// Counts nested BeginUpdate calls and tells the handler when the outermost batch opens and
	/// when it closes by EndUpdate or by CancelUpdate.
	/// </summary>
	public class BatchUpdateHelper {
		readonly IBatchUpdateHandler handler;
		int lockCount;
		public BatchUpdateHelper(IBatchUpdateHandler handler) {
			this.handler = handler;
		}
		public bool IsUpdateLocked { get { return lockCount > 0; } }
		public void BeginUpdate() {
			if (lockCount == 0)
				handler.OnFirstBeginUpdate();
			lockCount++;
			handler.OnBeginUpdate();
		}
		public void EndUpdate() {
			if (lockCount == 0)
				return;
			lockCount--;
			handler.OnEndUpdate();
			if (lockCount == 0)
				handler.OnLastEndUpdate();
		}
		public void CancelUpdate() {
			if (lockCount == 0)
				return;
			lockCount--;
			handler.OnCancelUpdate();
			if (lockCount == 0)
				handler.OnLastCancelUpdate();
		}
	}
}
