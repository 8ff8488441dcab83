using System;

namespace ToolBoxCreator
{
    /// <summary>
    /// The Visual Studio versions a product's components are offered to.
    /// </summary>
    [Flags]
    public enum IDE
    {
        VS2005 = 1,
        VS2008 = 2
    }
}
