/*
 * Models what one scan finds: each AssemblyInfo is one DLL in a folder, with its version text,
 * public key token text, a GAC flag and any load error. AssemblyFolderInfo keeps a folder path
 * that always ends in a backslash unless empty, so FullPath and GetGACAssemblyFullName can append
 * a bare file name directly. AssemblyCollection is a typed list over CollectionBase. DuplicateInfo
 * groups AssemblyInfo entries that share a name.
 */
using System;
using System.Collections;
using System.IO;
using Microsoft.Win32;
using VersionChecker.GAC;

namespace VersionChecker {
	public class AssemblyInfo {

		// Define the assembly's fields
		public AssemblyFolderInfo Folder;
		public string Name;
		public string Version;
		public string PublicKey;
		public bool GAC;
		public string Error;

		// Create an assembly from its information.
        public AssemblyInfo(AssemblyFolderInfo folder, string name, 
            string version, string publicKey) {
            this.Folder = folder;
            this.Name = name;
            this.Version = version;
            this.PublicKey = publicKey;
        }

        // Create an assembly from its information.
        public AssemblyInfo(AssemblyFolderInfo folder, string name)
        {
            this.Folder = folder;
            this.Name = name;
        }
        public AssemblyInfo(AssemblyFolderInfo folder, StrongNameInfo info) {
            this.Folder = folder;
            this.Name = info.Name;
            // The version is kept as text, so later comparisons of assemblies are plain string
            // comparisons.
            this.Version = info.Version.ToString();
            this.PublicKey = info.PublicKey;
        }
        /// <summary>
        /// Shallow copy: the Folder object is shared with the original, so changes made through one
        /// copy's Folder show in the other.
        /// </summary>
        public AssemblyInfo GetCopy() {
            AssemblyInfo result = new AssemblyInfo(this.Folder, this.Name);
            result.Version = this.Version;
            result.PublicKey = this.PublicKey;
            result.GAC = this.GAC;
            result.Error = this.Error;
            return result;
        }

        public string FullName {
            get {
                // Culture is always written as neutral, whatever the real assembly holds, and
                // PublicKey is the lowercase hex token text.
                return string.Format("{0}, Version={1}, Culture=neutral, PublicKeyToken={2}", Name, Version, PublicKey);
            }
        }
        public string FullPath {
            get {
                // Plain concatenation that relies on the constructor's trailing backslash, e.g.
                // Path "C:\Lib\" and Name "A.dll" give "C:\Lib\A.dll".
                return (string.Format("{0}{1}", Folder.Path, Name));
            }
        }
        public string FullPathWithName {
            get {
                return (string.Format("{0}{1}", Folder.Path, Name));
            }
        }
        public string AssemblyFrameworkVersion {
            get {
                return (this.Folder.VersionFramework);
            }
        }

        public string GetGACAssemblyFullName() {
            // Joins the folder's GAC root with the bare file name; UpdateAssemblyInfo checks that
            // this file exists before reading it.
            return (System.IO.Path.Combine(this.Folder.GACAssemblyPath, 
                this.Name));
        }

        public override string ToString() {
            // When a load error was recorded, only the path and message are shown, because Version
            // and PublicKey may be unset.
            if (Error != null) return FullPath + ": " + Error;
            return string.Format("Assembly: {0}, Version: {1}, Path: {2}, GAC: {3}", Name, Version, FullPath , GAC);
        }
	}

	public class AssemblyFolderInfo {

		// Define the assembly's fields
        public AssemblyFolders Owner;
		public string RegistryPath;
		public string Path;
        public string GACAssemblyPath;
        public string VersionFramework;
        public bool DupFolder = false;

        /// <summary>
        /// An empty gacPath makes the other constructor fall back to the windir environment
        /// variable for the GAC root.
        /// </summary>
        public AssemblyFolderInfo(string registryPath, object path) : this(null, registryPath, path, "") {
        }

        public AssemblyFolderInfo(AssemblyFolders owner, string shortRegistryPath, object path, string gacPath)
        {
            this.Owner = owner;
            this.RegistryPath = shortRegistryPath;
            if (path != null) {
                this.Path = path.ToString();

                // gacPath names an environment variable rather than holding a path; when path is
                // null, GACAssemblyPath is left null.
                GACAssemblyPath = (gacPath.Length > 0) ? 
                    Environment.GetEnvironmentVariable(gacPath) :
                    Environment.GetEnvironmentVariable("windir");
            }
            else
                this.Path = "";
            // Adds the trailing separator, e.g. "C:\Lib" becomes "C:\Lib\"; an empty path stays
            // empty, so callers can test its length.
            if ((this.Path.Length > 0) && (this.Path[this.Path.Length - 1] != '\\'))
                this.Path += @"\";
        }

        public string RegistryShortPath {
            get {
                return (RegistryPath);
            }
        }
        /// <summary>
        /// Gives 0 when there is no owner, otherwise the value IndexOf returns for this object in
        /// the owner's list.
        /// </summary>
        public int AssemblyFolderIndex {
            get {
                if (Owner == null)
                    return (0);
                else 
                    return (Owner.AssemblyFolders.IndexOf(this));
            }
        } 
	}

    public class AssemblyCollection : CollectionBase {
        /// <summary>
        /// The getter reads InnerList directly, while the setter goes through List, so
        /// CollectionBase's OnSet and OnValidate hooks run on writes.
        /// </summary>
        public AssemblyInfo this[int i] { 
            get { return (AssemblyInfo)(InnerList[i]); }
            set { List[i] = value; }
		}
        public void Remove(AssemblyInfo info) {
            List.Remove(info);
        }

        public void Add(AssemblyInfo info) {
            List.Add(info);
        }
    }
    /// <summary>
    /// In frmInfo, Dups holds the first entry found followed by every later entry that matched it.
    /// </summary>
    public class DuplicateInfo {
        public string Name;
        public AssemblyInfo[] Dups;
        public DuplicateInfo(string name) {
            this.Name = name;
        }
    }
}
