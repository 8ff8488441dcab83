/*
 * Enumerations for menu display settings: how the check area shows, an item's position in a run,
 * item state, view style, what triggers scroll buttons, and the kind of popup animation.
 */
namespace DevExpress.AgMenu {
    public enum AgMenuCheckAreaDisplayMode {
        ReplaceIcon,
        AlwaysShowCheckArea,
        ShowCheckAreaIfChecked
    }
    public enum AgMenuItemCheckAreaVisibility {
        None,
        ReplaceIcon,
        ShowCheckInSeparateArea,
        ShowEmptyCheckArea
    }
    public enum AgMenuItemPosition {
        First,
        Middle,
        Last,
        Single
    }
    public enum AgMenuItemState {
        Normal = 0,
        Hot = 1,
        Pressed = 2,
        Disabled = 3,
        DroppedDown = 4,
        /// <summary>
        /// Selected is 8 rather than 5, so the values 5 to 7 have no name.
        /// </summary>
        Selected = 8,
    }
    public enum AgMenuItemViewStyle {
        MenuItem,
        MenuSubItem,
        PopupMenuItem,
        PopupMenuSubItem,
    }
    public enum AgMenuScrollButtonClickMode {
        Click,
        Hover
    }
    public enum AgPopupAnimationType {
        None,
        Fade,
        Slide,
        Scroll
    }
}
