using System;
using System.Collections;

namespace ToolBoxCreator
{
    /// <summary>
    /// Runs after the toolbox session for the named products: reports their WinForms controls as
    /// registered, or as removed when the arguments hold "RemoveDXControls".
    /// </summary>
    public class WinFormControlsCreator
    {
        public WinFormControlsCreator(string[] args, ArrayList appNames)
        {
            bool remove = Array.IndexOf(args, "RemoveDXControls") >= 0;
            foreach (string name in appNames)
            {
                Console.WriteLine("{0} WinForms controls of {1}", remove ? "Removing" : "Registering", name);
            }
        }
    }
}
