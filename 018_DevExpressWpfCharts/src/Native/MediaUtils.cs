/*
 * Loads custom cursors from assembly manifest resources and exposes them as static fields.
 * CursorsHelper reads a named resource stream and falls back to the arrow cursor when creating the
 * cursor throws. DragCursors fills its fields once, in its static constructor.
 */
namespace DevExpress.Wpf.Charts.Native {
    using System.Reflection;
    using System.IO;

    using System.Windows;
    using System.Windows.Input;
    public sealed class CursorsHelper {
        internal static Cursor LoadFromResource(string resourceName) {
            // Resources are looked up in the assembly that holds this code.
            return LoadFromResource(resourceName, Assembly.GetExecutingAssembly());
        }
        public static Cursor LoadFromResource(string resourceName, Assembly assembly) {
            using (Stream stream = assembly.GetManifestResourceStream(resourceName)) {
                try {
                    return new Cursor(stream);
                }
                catch {
                    return Cursors.Arrow;
                }
            }
        }
    }
    public sealed class DragCursors {
        public static readonly Cursor HandCursor;
        public static readonly Cursor HandDragCursor;
        public static readonly Cursor ZoomInCursor;
        public static readonly Cursor ZoomOutCursor;
        public static readonly Cursor ZoomLimitCursor;
        static DragCursors() {
            // Resource names are built from the root namespace plus the cursor file name.
            HandCursor = CursorsHelper.LoadFromResource(string.Format("DevExpress.Wpf.Charts.{0}.cur", "hand"));
            HandDragCursor = CursorsHelper.LoadFromResource(string.Format("DevExpress.Wpf.Charts.{0}.cur", "hand_drag"));
        }
    }
}
