using System;
using System.Runtime.InteropServices;

namespace ToolBoxCreator
{
    /// <summary>
    /// The Visual Studio package that the program registers for its session. Inside Visual Studio its
    /// command 256 of the menuGuid group takes "tabName;hexbytes" of a serialized ToolboxItem and adds
    /// the item to that tab; its reply is empty, or the hex bytes of the serialized exception.
    /// </summary>
    [Guid("5d375ab2-d4fd-450d-8a60-5b02825dbbe1")]
    public class ToolBoxPackage
    {
        public static Guid menuGuid = new Guid("b901ec6b-ae5a-48ea-beff-81538ca3e2db");

        /// <summary>
        /// The value of one hex digit.
        /// </summary>
        public static int GetHex(char c)
        {
            return Convert.ToInt32(c.ToString(), 16);
        }
    }
}
