/*
 * Declares a converter contract that turns an edit value into its display string.
 */
namespace DevExpress.AgEditors {
    public interface IDisplayTextConverter {
        string GetDisplayText(object editValue);
    }
}
