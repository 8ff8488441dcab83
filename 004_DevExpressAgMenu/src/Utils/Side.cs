/*
 * The four sides of a rectangle, in left, top, right, bottom order.
 */
namespace DevExpress.AgMenu.Utils {
    public enum Side {
        Left, Top, Right, Bottom
    }
}
