/*
 * Event arguments that carry the single menu item an event concerns, set once when constructed.
 */
using System;
using System.Windows;

namespace DevExpress.AgMenu {
    public class AgMenuEventEventArgs : EventArgs {
        public AgMenuEventEventArgs(AgMenuItemBase item) {
            Item = item;
        }
        public AgMenuItemBase Item { get; private set; }
    }
}
