using System;

namespace VersionChecker.GAC {
    /// <summary>
    /// The strong name of one assembly in the cache: its file name, version and public key token.
    /// </summary>
    public class StrongNameInfo {
        public string Name;
        public Version Version;
        public string PublicKey;

        public StrongNameInfo(string name, Version version, string publicKey) {
            this.Name = name;
            this.Version = version;
            this.PublicKey = publicKey;
        }
    }
}
