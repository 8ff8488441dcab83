/*
 * The client exposes items by index with group, checked and radio state, can uncheck one, and
 * raises ItemChecked, which is enough for a controller to uncheck other items in a group.
 */
namespace DevExpress.AgMenu.Internal {
    #region interfaces
    public interface IAgMenuCheckingControllerClient {
        event AgMenuCheckingControllerClientItemCheckedEventHandler ItemChecked;
        int GetItemCount();
        object GetItemGroup(int itemIndex);
        bool IsItemChecked(int itemIndex);
        bool IsRadioItem(int itemIndex);
        void UncheckItem(int itemIndex);
    }
    public delegate void AgMenuCheckingControllerClientItemCheckedEventHandler(object sender, AgMenuCheckingControllerClientItemCheckedEventArgs e);
    #endregion
}
