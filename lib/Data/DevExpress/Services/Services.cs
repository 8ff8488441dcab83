/*
 * Declares keyboard and mouse service contracts, default services that pass each event to a
 * handler given at construction, and a service container keyed by type. The keyboard service sets
 * the handler's Context from CreateContext before every key down and key up, so a subclass
 * supplies per-key context by overriding that one method. The container stores either an instance
 * or a ServiceCreatorCallback for each type, and GetService runs a callback on first request and
 * keeps its result in its place.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Design;
using DevExpress.Data;
using DevExpress.Utils;
using DevExpress.Utils.KeyboardHandler;

namespace DevExpress.Services {
	public interface IKeyboardHandlerService {
		void OnKeyDown(KeyEventArgs e);
		void OnKeyUp(KeyEventArgs e);
	}
	public interface IMouseHandlerService {
		void OnMouseDown(MouseEventArgs e);
		void OnMouseMove(MouseEventArgs e);
		void OnMouseUp(MouseEventArgs e);
		void OnMouseWheel(MouseEventArgs e);
	}
}
namespace DevExpress.Services.Implementation {
	/// <summary>
	/// Passes keys to a keyboard handler, with the context the service makes for each key.
	/// </summary>
	public class KeyboardHandlerService : IKeyboardHandlerService {
		readonly KeyboardHandler handler;
		public KeyboardHandlerService(KeyboardHandler handler) {
			Guard.ArgumentNotNull(handler, "handler");
			this.handler = handler;
		}
		public KeyboardHandler Handler { get { return handler; } }
		public virtual object CreateContext() {
			return null;
		}
		public virtual void OnKeyDown(KeyEventArgs e) {
			// The context is replaced before each key, so a value made for an earlier key is never
			// passed along with this one; the base supplies null.
			handler.Context = CreateContext();
			handler.OnKeyDown(e);
		}
		public virtual void OnKeyUp(KeyEventArgs e) {
			handler.Context = CreateContext();
			handler.OnKeyUp(e);
		}
	}
	public class MouseHandlerService : IMouseHandlerService {
		readonly MouseHandler handler;
		public MouseHandlerService(MouseHandler handler) {
			Guard.ArgumentNotNull(handler, "handler");
			this.handler = handler;
		}
		public virtual void OnMouseDown(MouseEventArgs e) { handler.OnMouseDown(e); }
		public virtual void OnMouseMove(MouseEventArgs e) { handler.OnMouseMove(e); }
		public virtual void OnMouseUp(MouseEventArgs e) { handler.OnMouseUp(e); }
		public virtual void OnMouseWheel(MouseEventArgs e) { handler.OnMouseWheel(e); }
	}
}
namespace DevExpress.Services.Internal {
	/// <summary>
	/// The services of a control by type; a callback service is made on first request.
	/// </summary>
	public class ServiceManager : IServiceContainer {
		readonly Dictionary<Type, object> services = new Dictionary<Type, object>();
		public void AddService(Type serviceType, object serviceInstance) {
			AddService(serviceType, serviceInstance, false);
		}
		public void AddService(Type serviceType, object serviceInstance, bool promote) {
			Guard.ArgumentNotNull(serviceType, "serviceType");
			// Adding a type twice throws, whether a callback or its stored result is there; call
			// RemoveService first to replace one. A null instance is stored as given.
			if(services.ContainsKey(serviceType))
				throw new ArgumentException("The service " + serviceType.Name + " is already added.");
			services[serviceType] = serviceInstance;
		}
		public void AddService(Type serviceType, ServiceCreatorCallback callback) {
			AddService(serviceType, callback, false);
		}
		public void AddService(Type serviceType, ServiceCreatorCallback callback, bool promote) {
			// The object cast picks the instance overload; the callback is stored as the value and
			// run later by GetService.
			AddService(serviceType, (object)callback, promote);
		}
		public void RemoveService(Type serviceType) {
			services.Remove(serviceType);
		}
		public void RemoveService(Type serviceType, bool promote) {
			// An absent type is ignored, as Dictionary.Remove returns false without throwing.
			services.Remove(serviceType);
		}
		public object GetService(Type serviceType) {
			object service;
			if(!services.TryGetValue(serviceType, out service)) return null;
			ServiceCreatorCallback callback = service as ServiceCreatorCallback;
			if(callback != null) {
				// The result replaces the callback, so it runs once per type and later requests
				// get the same object; a null result is stored too and returned from then on.
				service = callback(this, serviceType);
				services[serviceType] = service;
			}
			return service;
		}
	}
}
