using System;
using System.IO;
using System.Reflection;

namespace DevExpress.AgCore {
	public static class AssemblyExtensions {
		/// <summary>
		/// Opens a file embedded in the assembly by its path in the project ("dictionaries/english.aff"),
		/// whether it was embedded under that name or under the compiler's dotted name
		/// ("Root.Namespace.dictionaries.english.aff"). Null when there is none.
		/// </summary>
		public static Stream GetEmbeddedResource(this Assembly assembly, string name) {
			string dotted = "." + name.Replace('/', '.').Replace('\\', '.');
			foreach(string resourceName in assembly.GetManifestResourceNames())
				if(resourceName == name || resourceName.EndsWith(dotted, StringComparison.OrdinalIgnoreCase))
					return assembly.GetManifestResourceStream(resourceName);
			return null;
		}
	}
}
