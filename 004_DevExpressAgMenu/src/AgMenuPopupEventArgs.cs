/*
 * Event arguments for menu popups, each carrying the item that owns the popup; one subclass adds a
 * settable Cancel flag, another reports showing versus hiding.
 */
using System;

namespace DevExpress.AgMenu {
    public class AgMenuPopupEventArgs : EventArgs {
        public AgMenuPopupEventArgs(AgMenuItemBase popupOwnerItem) {
            PopupOwnerItem = popupOwnerItem;
        }
        public AgMenuItemBase PopupOwnerItem { get; private set; }
    }
    public class AgMenuBeforePopupEventArgs : AgMenuPopupEventArgs {
        public AgMenuBeforePopupEventArgs(AgMenuItemBase popupOwnerItem)
            : base(popupOwnerItem) {
            // Cancel starts false and stays so unless a handler sets it.
            Cancel = false;
        }
        public bool Cancel {
            get;
            set;
        }
    }
    public class AgMenuPopupAnimateEventArgs : AgMenuPopupEventArgs {
        public AgMenuPopupAnimateEventArgs(AgMenuItemBase popupOwnerItem, bool isShowing)
            : base(popupOwnerItem) {
            IsShowing = isShowing;
            // Handled starts true rather than false, so it remains true unless a handler clears
            // it.
            Handled = true;
        }
        public bool IsShowing { get; private set; }
        public bool Handled { get; set; }
    }
}
