/*
 * Defines the callback signature taking a sender and AgColumnCountPickerAcceptEventArgs.
 */
namespace DevExpress.AgRichEdit.Extensions {
    public delegate void AgColumnCountPickerAcceptEventHandler(object sender, AgColumnCountPickerAcceptEventArgs e);
}
