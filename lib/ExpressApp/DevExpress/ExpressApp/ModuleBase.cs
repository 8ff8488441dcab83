/*
 * Describes an application's parts as modules and gathers them into a manager. Each module reports
 * the assemblies that hold its business classes, the persistent classes found in them, its public
 * controllers and the module types it depends on. ApplicationModulesManager.AddModule places
 * required modules in its list ahead of the module that needs them and hands itself to each module
 * through Setup. Load then loads every module's assemblies into a types info, lets each module
 * customize it, and gathers the controller types of all modules.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;
using DevExpress.ExpressApp.DC;

namespace DevExpress.ExpressApp {
	// A part of an application: its business classes, controllers, model schema and model
	// changes.
	[ToolboxItem(false)]
	public class ModuleBase : Component {
		private XafApplication application;
		private ApplicationModulesManager moduleManager;
		/// <summary>
		/// Extra classes a module adds to BusinessClasses beyond the persistent types of its
		/// assemblies; nothing checks that they are persistent.
		/// </summary>
		private readonly List<Type> additionalBusinessClasses = new List<Type>();
		/// <summary>
		/// Read by the default GetRequiredModuleTypesCore; AddModule creates and adds each listed
		/// type not already present.
		/// </summary>
		private readonly List<Type> requiredModuleTypes = new List<Type>();
		public ModuleBase() { }
		public XafApplication Application {
			get { return application; }
		}
		public ApplicationModulesManager ModuleManager {
			get { return moduleManager; }
			internal set { moduleManager = value; }
		}
		public string Name {
			// The full type name, so two instances of one module class share a name.
			get { return GetType().FullName; }
		}
		public List<Type> AdditionalBusinessClasses {
			get { return additionalBusinessClasses; }
		}
		public List<Type> RequiredModuleTypes {
			get { return requiredModuleTypes; }
		}
		protected virtual IList<Assembly> GetAdditionalBusinessClassAssemblies() {
			return new Assembly[0];
		}
		// The module's own assembly and the assemblies it adds.
		public IEnumerable<Assembly> BusinessClassAssemblies {
			// The own assembly comes first, then the added ones in their order, skipping null
			// entries and duplicates: own assembly A with additional [null, B, A] gives [A, B].
			get {
				List<Assembly> result = new List<Assembly>();
				result.Add(GetType().Assembly);
				IList<Assembly> additional = GetAdditionalBusinessClassAssemblies();
				if(additional != null) {
					foreach(Assembly assembly in additional) {
						if(assembly != null && !result.Contains(assembly)) {
							result.Add(assembly);
						}
					}
				}
				return result;
			}
		}
		// The persistent classes of the business class assemblies and the additional classes.
		public IEnumerable<Type> BusinessClasses {
			get {
				List<Type> result = new List<Type>();
				foreach(Assembly assembly in BusinessClassAssemblies) {
					// Types are loaded into the global XafTypesInfo.Instance, not into the types
					// info passed to ApplicationModulesManager.Load. Only persistent types
					// declared in this assembly are kept, so types loaded for another assembly are
					// not taken here.
					XafTypesInfo.Instance.LoadTypes(assembly);
					foreach(ITypeInfo typeInfo in XafTypesInfo.Instance.PersistentTypes) {
						if(typeInfo.Type.Assembly == assembly && !result.Contains(typeInfo.Type)) {
							result.Add(typeInfo.Type);
						}
					}
				}
				// Added classes follow the scanned ones and are skipped when a scan already found
				// them.
				foreach(Type type in additionalBusinessClasses) {
					if(!result.Contains(type)) {
						result.Add(type);
					}
				}
				return result;
			}
		}
		protected virtual ModuleTypeList GetRequiredModuleTypesCore() {
			return new ModuleTypeList(requiredModuleTypes.ToArray());
		}
		public IEnumerable<Type> GetRequiredModuleTypes() {
			return GetRequiredModuleTypesCore();
		}
		// The public controllers of the module's own assembly.
		public virtual IEnumerable<Type> GetControllerTypes() {
			List<Type> result = new List<Type>();
			Type[] types;
			try {
				types = GetType().Assembly.GetExportedTypes();
			}
			catch(ReflectionTypeLoadException e) {
				types = Array.FindAll(e.Types, delegate(Type t) { return t != null; });
			}
			foreach(Type type in types) {
				// Keeps only controllers that can be created with no arguments; the three
				// framework base classes are left out by name even when they match.
				if(typeof(Controller).IsAssignableFrom(type) && !type.IsAbstract && type.GetConstructor(Type.EmptyTypes) != null
					&& type != typeof(Controller) && type != typeof(ViewController) && type != typeof(WindowController)) {
					result.Add(type);
				}
			}
			return result;
		}
		public virtual ICollection<Type> GetXafResourceLocalizerTypes() {
			return new Type[0];
		}
		public virtual void Setup(XafApplication application) {
			this.application = application;
		}
		public virtual void Setup(ApplicationModulesManager moduleManager) {
			this.moduleManager = moduleManager;
		}
		public virtual void CustomizeTypesInfo(ITypesInfo typesInfo) { }
		public virtual Schema GetSchema() {
			return null;
		}
		public virtual void UpdateModel(Dictionary model) { }
		public override string ToString() {
			return Name;
		}
	}
	public class ModuleList : List<ModuleBase> {
		public ModuleList() { }
		public ModuleList(IEnumerable<ModuleBase> modules) : base(modules) { }
		public ModuleBase FindModule(Type moduleType) {
			// Matches the exact runtime type; a subclass of moduleType does not count.
			return Find(delegate(ModuleBase module) { return module.GetType() == moduleType; });
		}
	}
	// Loads the application's modules with those they require, in dependency order.
	public partial class ApplicationModulesManager {
		private readonly ModuleList modules = new ModuleList();
		private readonly List<Type> controllerTypes = new List<Type>();
		public ApplicationModulesManager() { }
		public IList<ModuleBase> Modules {
			get { return modules; }
		}
		public void AddModule(ModuleBase module) {
			// A module whose type is already listed is ignored, so the first instance of a type
			// wins.
			if(modules.FindModule(module.GetType()) != null) {
				return;
			}
			// Requirements are added recursively before the module itself, so the list ends in
			// dependency order: if A requires B and B requires C, adding A gives [C, B, A].
			foreach(Type requiredType in module.GetRequiredModuleTypes()) {
				if(modules.FindModule(requiredType) == null) {
					AddModule((ModuleBase)Activator.CreateInstance(requiredType));
				}
			}
			modules.Add(module);
			// Setup runs only after the module is in the list.
			module.Setup(this);
		}
		public void AddModule(Type moduleType) {
			if(modules.FindModule(moduleType) == null) {
				AddModule((ModuleBase)Activator.CreateInstance(moduleType));
			}
		}
		// Loads the types of every module and lets each customize the types info.
		public void Load(ITypesInfo typesInfo) {
			// All assemblies are loaded before any module customizes, so CustomizeTypesInfo can
			// see types from every module.
			foreach(ModuleBase module in modules) {
				foreach(Assembly assembly in module.BusinessClassAssemblies) {
					typesInfo.LoadTypes(assembly);
				}
			}
			foreach(ModuleBase module in modules) {
				module.CustomizeTypesInfo(typesInfo);
			}
			// Cleared so a second Load rebuilds the list instead of appending to it; each type is
			// kept once, in module order.
			controllerTypes.Clear();
			foreach(ModuleBase module in modules) {
				foreach(Type type in module.GetControllerTypes()) {
					if(!controllerTypes.Contains(type)) {
						controllerTypes.Add(type);
					}
				}
			}
			RemoveReplacedControllerTypes();
		}
		public IList<Type> ControllerTypes {
			get { return controllerTypes; }
		}
		public IList<Type> BusinessClasses {
			get {
				List<Type> result = new List<Type>();
				// Recomputed on every access as a union over modules in module order; the first
				// occurrence of a type keeps its place.
				foreach(ModuleBase module in modules) {
					foreach(Type type in module.BusinessClasses) {
						if(!result.Contains(type)) {
							result.Add(type);
						}
					}
				}
				return result;
			}
		}
	}
}
