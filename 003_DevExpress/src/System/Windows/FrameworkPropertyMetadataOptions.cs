namespace System.Windows {
    /// <summary>
    /// The flags 1 and 32 can be combined with a bitwise OR, and None (0) means no flags are set.
    /// </summary>
    [Flags]
    public enum FrameworkPropertyMetadataOptions {
        AffectsMeasure = 1,
        Inherits = 32,
        None = 0
    }
}
