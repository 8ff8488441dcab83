// Stand-in for Visual Studio's WinForms designer host side of the scheduler wizards: the designer
// host answers IDesignerLoadCompleteNotifier by passing on its own IDesignerHost events.
using System;
using System.ComponentModel.Design;
using DevExpress.XtraScheduler.Design.Wizards;

namespace VisualStudioStandIn.SchedulerDesign {
	/// <summary>
	/// Passes a designer host's LoadComplete, TransactionOpened and TransactionClosed on as the
	/// plain events the scheduler wizards listen to. Dispose stops listening to the host.
	/// </summary>
	public class DesignerLoadCompleteNotifier : IDesignerLoadCompleteNotifier, IDisposable {
		IDesignerHost host;
		public DesignerLoadCompleteNotifier(IDesignerHost host) {
			if (host == null)
				throw new ArgumentNullException("host");
			this.host = host;
			host.LoadComplete += OnLoadComplete;
			host.TransactionOpened += OnTransactionOpened;
			host.TransactionClosed += OnTransactionClosed;
		}
		public event EventHandler LoadComplete;
		public event EventHandler TransactionOpened;
		public event EventHandler TransactionClosed;
		void OnLoadComplete(object sender, EventArgs e) {
			if (LoadComplete != null)
				LoadComplete(this, e);
		}
		void OnTransactionOpened(object sender, EventArgs e) {
			if (TransactionOpened != null)
				TransactionOpened(this, e);
		}
		void OnTransactionClosed(object sender, DesignerTransactionCloseEventArgs e) {
			if (TransactionClosed != null)
				TransactionClosed(this, e);
		}
		public void Dispose() {
			if (host == null)
				return;
			host.LoadComplete -= OnLoadComplete;
			host.TransactionOpened -= OnTransactionOpened;
			host.TransactionClosed -= OnTransactionClosed;
			host = null;
		}
	}
}
