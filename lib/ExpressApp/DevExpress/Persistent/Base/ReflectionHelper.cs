using System;

namespace DevExpress.Persistent.Base {
	public static partial class ReflectionHelper {
		// The type of the full name in any loaded assembly; null when none has it.
		public static Type FindType(string typeName) {
			Type result = Type.GetType(typeName);
			if(result != null) {
				return result;
			}
			foreach(System.Reflection.Assembly assembly in AppDomain.CurrentDomain.GetAssemblies()) {
				result = assembly.GetType(typeName);
				if(result != null) {
					return result;
				}
			}
			return null;
		}
		public static object CreateObject(string typeName, params object[] args) {
			Type type = FindType(typeName);
			if(type == null) {
				throw new TypeLoadException(string.Format("The '{0}' type is not found", typeName));
			}
			return Activator.CreateInstance(type, args);
		}
	}
}
