/*
 * Defines a remove-or-update hint path choice and a string notification delegate.
 */
namespace DevExpress.ProjectUpgrade {
    public enum HintPathBehavior {
        Remove, 
        Update
    }

    public delegate void FileProcessorNotificationHandler(string s);
}
