/*
 * Delegate signatures for menu events, each taking the sender and its own event-args type, which
 * decides what data handlers of that event receive.
 */
namespace DevExpress.AgMenu {
    public delegate void AgMenuBeforePopupEventHandler(object sender, AgMenuBeforePopupEventArgs e);
    public delegate void AgMenuItemBeforePopupEventHandler(object sender, AgMenuItemBeforePopupEventArgs e);
    public delegate void AgMenuItemEventHandler(object sender, AgMenuEventEventArgs e);
    public delegate void AgMenuItemPopupAnimateEventHandler(object sender, AgMenuItemPopupAnimateEventArgs e);
    public delegate void AgMenuPopupAnimateEventHandler(object sender, AgMenuPopupAnimateEventArgs e);
    public delegate void AgMenuPopupEventHandler(object sender, AgMenuPopupEventArgs e);
}
