using System;
using System.Collections;

namespace VersionChecker {
    /// <summary>
    /// An owner of assembly folders: AssemblyFolderInfo reads its index from the owner's list.
    /// </summary>
    public interface AssemblyFolders {
        IList AssemblyFolders { get; }
    }
}
