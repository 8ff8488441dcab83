/*
 * Lists the editor modes; the two Inplace names are aliases that share the Grid values.
 */
namespace DevExpress.AgEditors {
    public enum EditMode {
        Standalone,
        GridInactive,
        GridActive,
        InplaceInactive = GridInactive,
        InplaceActive = GridActive,
    }
}
