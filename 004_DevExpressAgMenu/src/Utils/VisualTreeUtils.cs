/*
 * Searches up the visual tree for an ancestor element of a given type.
 */
namespace DevExpress.AgMenu.Utils {
    using System.Windows;

    public class VisualTreeUtils {
        public static T FindRoot<T>( FrameworkElement elem ) where T : FrameworkElement {
            FrameworkElement parent = elem.GetParent();
            T rootParentOfType = parent as T;
            // Starts at elem's parent, so elem itself is never returned, and stops at the nearest
            // ancestor that is a T, or returns null when the chain ends.
            while ( parent != null && rootParentOfType == null ) {
                parent = parent.GetParent();
                rootParentOfType = parent as T;
            }
            return rootParentOfType;
        }
    }
}
