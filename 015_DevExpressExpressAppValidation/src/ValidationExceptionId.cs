/*
 * Identifiers for validation message texts: headers and per-object formats for save, delete,
 * action and all-contexts results, plus a success header.
 */
namespace DevExpress.ExpressApp.Validation {
    public enum ValidationExceptionId {
        ActionErrorMessageHeaderFormat,
        DeleteErrorMessageHeader,
        DeleteErrorMessageObjectFormat,
        SaveErrorMessageHeader,
        SaveErrorMessageObjectFormat,
        AllContextsErrorMessageHeader,
        ValidationSucceededMessageHeader,
        ActionErrorMessageObjectFormat,
    }
}
