// Part of the Visual Studio stand-in (stands in for COM activation of Visual Studio by its ProgID).
// Mono has no COM: Type.GetTypeFromProgID throws there. Where it does, a ProgID counts as registered when
// its key stands under HKEY_CLASSES_ROOT, as COM reads it on Windows, and it names the stand-in class that
// carries the same ProgId.
using System;
using System.Runtime.InteropServices;
using Microsoft.Win32;

namespace VisualStudioStandIn {
	public static class ComActivation {
		public static Type GetTypeFromProgID(string progID, bool throwOnError) {
			try {
				return Type.GetTypeFromProgID(progID, throwOnError);
			} catch(NotImplementedException) {
			}
			using(RegistryKey key = Registry.ClassesRoot.OpenSubKey(progID)) {
				if(key != null)
					foreach(Type type in typeof(ComActivation).Assembly.GetTypes()) {
						ProgIdAttribute attribute = (ProgIdAttribute)Attribute.GetCustomAttribute(type, typeof(ProgIdAttribute));
						if(attribute != null && string.Equals(attribute.Value, progID, StringComparison.OrdinalIgnoreCase))
							return type;
					}
			}
			if(throwOnError)
				throw new COMException("Class not registered: " + progID);
			return null;
		}
	}
}
