/*
 * Looks up types by name and walks type metadata through XafTypesInfo. Name lookup tries the
 * runtime's resolver first, then each loaded assembly, then the types info. Creation helpers build
 * on that lookup. The other helpers list a type's descendants and resolve dotted property paths.
 */
using System;
using System.Collections.Generic;
using DevExpress.ExpressApp.DC;

namespace DevExpress.Persistent.Base {
	public static class ReflectionHelper {
		// A type by its full or assembly-qualified name, among the loaded assemblies.
		public static Type FindType(string typeName) {
			// A null or empty name gives null rather than an exception.
			if(string.IsNullOrEmpty(typeName)) {
				return null;
			}
			Type result = Type.GetType(typeName, false);
			if(result != null) {
				return result;
			}
			foreach(System.Reflection.Assembly assembly in AppDomain.CurrentDomain.GetAssemblies()) {
				result = assembly.GetType(typeName, false);
				if(result != null) {
					return result;
				}
			}
			// Last resort: types known to XafTypesInfo that the reflection lookups did not find.
			ITypeInfo typeInfo = XafTypesInfo.Instance.FindTypeInfo(typeName);
			return typeInfo != null ? typeInfo.Type : null;
		}
		public static Type GetType(string typeName) {
			Type result = FindType(typeName);
			if(result == null) {
				throw new TypeLoadException(string.Format("The '{0}' type is not found", typeName));
			}
			return result;
		}
		/// <summary>
		/// The constructor is chosen to match args; a missing match throws from Activator.
		/// </summary>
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
		/// <summary>
		/// Loads the assembly's types into XafTypesInfo first, then keeps only descendants declared
		/// in that assembly.
		/// </summary>
		public static IEnumerable<ITypeInfo> FindTypeDescendants(IAssemblyInfo assemblyInfo, ITypeInfo typeInfo) {
			XafTypesInfo.Instance.LoadTypes(assemblyInfo.Assembly);
			List<ITypeInfo> result = new List<ITypeInfo>();
			foreach(ITypeInfo descendant in typeInfo.Descendants) {
				if(descendant.Type.Assembly == assemblyInfo.Assembly) {
					result.Add(descendant);
				}
			}
			return result;
		}
		// The member of a property path ("Department.Title") shown for a type.
		public static IMemberInfo FindDisplayableMemberDescriptor(ITypeInfo typeInfo, string memberName) {
			ITypeInfo current = typeInfo;
			IMemberInfo result = null;
			// "Department.Title" finds Department on typeInfo, then Title on Department's type
			// info; a missing part or missing type info at any step gives null.
			foreach(string part in memberName.Split('.')) {
				if(current == null) {
					return null;
				}
				result = current.FindMember(part);
				if(result == null) {
					return null;
				}
				current = result.MemberTypeInfo;
			}
			return result;
		}
	}
}
