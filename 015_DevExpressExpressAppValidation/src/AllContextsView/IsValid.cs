/*
 * Two-state enum that marks a validation outcome as valid or invalid.
 */
namespace DevExpress.ExpressApp.Validation.AllContextsView {
    public enum IsValid {
        Valid,
        Invalid
    }
}
