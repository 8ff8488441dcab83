/*
 * Lists the modifiability states, including Inherit, which defers to an outer setting.
 */
namespace System.Windows {
    public enum Modifiability {
        Unmodifiable,
        Modifiable,
        Inherit
    }
}
