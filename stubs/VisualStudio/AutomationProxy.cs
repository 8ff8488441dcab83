// Part of the Visual Studio stand-in. Visual Studio hands out its automation objects (EnvDTE) as COM
// interfaces. The stand-in keeps plain classes that hold only the members its callers use; this proxy shows
// such an object as the interface: each call goes to the plain object's public member of the same name and
// argument count, and a plain object it returns is shown as the interface the call returns.
using System;
using System.Reflection;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Activation;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using System.Runtime.Remoting.Services;

namespace VisualStudioStandIn {
	public class AutomationProxy : RealProxy, IRemotingTypeInfo {
		readonly object target;
		string typeName;
		public AutomationProxy(Type type, object target) : base(type) {
			this.target = target;
		}
		public static object Wrap(Type interfaceType, object target) {
			return new AutomationProxy(interfaceType, target).GetTransparentProxy();
		}
		string IRemotingTypeInfo.TypeName { get { return typeName; } set { typeName = value; } }
		bool IRemotingTypeInfo.CanCastTo(Type type, object o) {
			return type.IsInterface;
		}
		public override IMessage Invoke(IMessage msg) {
			IConstructionCallMessage construction = msg as IConstructionCallMessage;
			if(construction != null)
				return EnterpriseServicesHelper.CreateConstructionReturnMessage(construction, (MarshalByRefObject)GetTransparentProxy());
			IMethodCallMessage call = (IMethodCallMessage)msg;
			object[] args = call.Args;
			MethodInfo method = null;
			foreach(MethodInfo m in target.GetType().GetMethods())
				if(m.Name == call.MethodName && m.GetParameters().Length == args.Length)
					method = m;
			if(method == null)
				return new ReturnMessage(new NotImplementedException(call.MethodBase.DeclaringType.Name + "." + call.MethodName), call);
			try {
				object result = method.Invoke(target, args);
				Type returnType = ((MethodInfo)call.MethodBase).ReturnType;
				if(result != null && returnType.IsInterface && !returnType.IsInstanceOfType(result))
					result = Wrap(returnType, result);
				return new ReturnMessage(result, args, args.Length, call.LogicalCallContext, call);
			} catch(TargetInvocationException e) {
				return new ReturnMessage(e.InnerException, call);
			}
		}
	}
	// Makes Activator.CreateInstance of a stand-in COM class (a ContextBoundObject carrying a ProgId) give the
	// proxy of a new plain object of the named implementation, built from the ProgID.
	[AttributeUsage(AttributeTargets.Class)]
	public class AutomationServerAttribute : ProxyAttribute {
		readonly Type implementation;
		public AutomationServerAttribute(Type implementation) {
			this.implementation = implementation;
		}
		public override MarshalByRefObject CreateInstance(Type serverType) {
			System.Runtime.InteropServices.ProgIdAttribute progId = (System.Runtime.InteropServices.ProgIdAttribute)GetCustomAttribute(serverType, typeof(System.Runtime.InteropServices.ProgIdAttribute));
			object target = Activator.CreateInstance(implementation, progId.Value);
			return (MarshalByRefObject)new AutomationProxy(serverType, target).GetTransparentProxy();
		}
	}
}
