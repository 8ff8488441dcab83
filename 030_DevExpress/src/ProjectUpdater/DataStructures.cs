/*
 * Declares the hint-path behavior choice and a string notification callback type.
 */
namespace DevExpress.ProjectUpdater
{
    public enum HintPathBehavior
    {
        Remove = 0,
        Update = 1
    }

    public delegate void FileProcessorNotificationHandler(string s);
}
