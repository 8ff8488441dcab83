// Stand-in for the Silverlight runtime's isolated storage (System.IO.IsolatedStorage): Silverlight
// gives every application its store, where .NET Framework gives GetUserStoreForApplication only to
// a ClickOnce application. Compiled as source into the assembly whose calls it serves (005), where
// it takes the place of mscorlib's classes of these names (CS0436). The store is a folder of the
// user's local application data, named after the application.
namespace System.IO.IsolatedStorage {
	internal sealed class IsolatedStorageFile : IDisposable {
		readonly string root;
		IsolatedStorageFile(string root) {
			this.root = root;
		}
		public static IsolatedStorageFile GetUserStoreForApplication() {
			string root = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Silverlight", AppDomain.CurrentDomain.FriendlyName);
			Directory.CreateDirectory(root);
			return new IsolatedStorageFile(root);
		}
		internal string GetFullPath(string path) {
			return Path.Combine(root, path);
		}
		public bool FileExists(string path) {
			return File.Exists(GetFullPath(path));
		}
		public void DeleteFile(string path) {
			File.Delete(GetFullPath(path));
		}
		public void Dispose() {
		}
	}
	internal class IsolatedStorageFileStream : FileStream {
		public IsolatedStorageFileStream(string path, FileMode mode, IsolatedStorageFile isf)
			: base(isf.GetFullPath(path), mode) {
		}
	}
}
