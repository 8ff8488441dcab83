/*
 * Contract whose implementers raise events when designer loading completes and when a transaction
 * opens or closes.
 */
using System;
namespace DevExpress.XtraScheduler.Design.Wizards {
    public interface IDesignerLoadCompleteNotifier {
        event EventHandler LoadComplete;
        event EventHandler TransactionOpened;
        event EventHandler TransactionClosed;
    }
}
