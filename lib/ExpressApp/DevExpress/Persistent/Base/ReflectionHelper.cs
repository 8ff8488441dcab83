using System;
using System.Collections.Generic;
using DevExpress.ExpressApp.DC;

namespace DevExpress.Persistent.Base {
	// Types by name (full, assembly-qualified or the short name of a loaded business type) and
	// objects of them.
	public static class ReflectionHelper {
		public static Type FindType(string typeName) {
			if(string.IsNullOrEmpty(typeName)) {
				return null;
			}
			Type result = Type.GetType(typeName, false);
			if(result != null) {
				return result;
			}
			ITypeInfo typeInfo = XafTypesInfo.Instance.FindTypeInfo(typeName);
			if(typeInfo != null) {
				return typeInfo.Type;
			}
			foreach(System.Reflection.Assembly assembly in AppDomain.CurrentDomain.GetAssemblies()) {
				result = assembly.GetType(typeName, false);
				if(result != null) {
					return result;
				}
			}
			return null;
		}
		public static Type GetType(string typeName) {
			Type result = FindType(typeName);
			if(result == null) {
				throw new TypeLoadException(string.Format("The '{0}' type is not found", typeName));
			}
			return result;
		}
		public static object CreateObject(Type type, params object[] args) {
			return Activator.CreateInstance(type, args);
		}
		public static object CreateObject(string typeName, params object[] args) {
			return CreateObject(GetType(typeName), args);
		}
		public static T CreateObject<T>(params object[] args) {
			return (T)CreateObject(typeof(T), args);
		}
		public static IEnumerable<ITypeInfo> FindTypeDescendants(ITypeInfo typeInfo) {
			return typeInfo.Descendants;
		}
		public static IEnumerable<ITypeInfo> FindTypeDescendants(IAssemblyInfo assemblyInfo, ITypeInfo typeInfo) {
			List<ITypeInfo> result = new List<ITypeInfo>();
			foreach(ITypeInfo descendant in typeInfo.Descendants) {
				if(descendant.Type.Assembly == assemblyInfo.Assembly) {
					result.Add(descendant);
				}
			}
			return result;
		}
	}
}
