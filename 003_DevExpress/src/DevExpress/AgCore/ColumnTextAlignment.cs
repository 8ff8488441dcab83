/*
 * Lists the column text alignment choices, with Default first and Justify last.
 */
namespace DevExpress.AgCore {
    public enum ColumnTextAlignment {
        Default,
        Left,
        Right,
        Center,
        Justify
    }
}
