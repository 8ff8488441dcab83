/*
 * Lists the error kinds with explicit values 0 to 13. Because None is 0, an uninitialized
 * ErrorType reads as None.
 */
namespace DevExpress.XtraEditors.DXErrorProvider {
    public enum ErrorType {
        None = 0,
        Default = 1,
        Information = 2,
        Warning = 3,
        Critical = 4,
        User1 = 5,
        User2 = 6,
        User3 = 7,
        User4 = 8,
        User5 = 9,
        User6 = 10,
        User7 = 11,
        User8 = 12,
        User9 = 13
    }
}
