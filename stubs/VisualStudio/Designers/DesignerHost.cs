// Part of the Visual Studio stand-in (stands in for Visual Studio's component designer host, IDesignerHost, of
// one document of a project, and for the sites it gives the components). A component created or added on it
// gets a site and its designer, initialized as Visual Studio does. The host hands out the document's
// EnvDTE.ProjectItem and a menu command service that holds, in a web application project, the
// "Convert to Web Application" command. It resolves assemblies from the project's bin folder, as Visual Studio
// resolves a project's references.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.IO;
using System.Reflection;

namespace VisualStudioStandIn.Designers {
	public class DesignerHost : Container, IDesignerHost {
		readonly ProjectItem document;
		readonly ServiceContainer services = new ServiceContainer();
		readonly Dictionary<IComponent, IDesigner> designers = new Dictionary<IComponent, IDesigner>();
		IComponent rootComponent;
		public DesignerHost(ProjectItem document) {
			this.document = document;
			services.AddService(typeof(IDesignerHost), this);
			services.AddService(typeof(IContainer), this);
			services.AddService(typeof(EnvDTE.ProjectItem), AutomationProxy.Wrap(typeof(EnvDTE.ProjectItem), document));
			MenuCommandService menuCommands = new MenuCommandService();
			if(!document.Project.IsWebSite)
				menuCommands.AddCommand(new MenuCommand(ConvertToWebApplication, WebApplicationConversion.CommandID));
			services.AddService(typeof(IMenuCommandService), menuCommands);
			AppDomain.CurrentDomain.AssemblyResolve += ResolveProjectAssembly;
		}
		Assembly ResolveProjectAssembly(object sender, ResolveEventArgs args) {
			string fileName = Path.Combine(Path.Combine(document.Project.Folder, "bin"), new AssemblyName(args.Name).Name + ".dll");
			return File.Exists(fileName) ? Assembly.LoadFrom(fileName) : null;
		}
		void ConvertToWebApplication(object sender, EventArgs e) {
			UIHierarchyItem selected = document.Project.Environment.Solution.SelectedItem;
			if(selected != null)
				WebApplicationConversion.Convert(selected.Path);
		}
		public override void Add(IComponent component, string name) {
			if(name == null) {
				int number = 1;
				while(Components[component.GetType().Name + number] != null)
					number++;
				// Names come from the type name as it stands, so a Button becomes Button1, then
				// Button2; Visual Studio's name creation service gives button1.
				name = component.GetType().Name + number;
			}
			base.Add(component, name);
			if(rootComponent == null)
				rootComponent = component;
			IDesigner designer = TypeDescriptor.CreateDesigner(component, typeof(IDesigner));
			if(designer != null) {
				designers[component] = designer;
				designer.Initialize(component);
			}
		}
		public override void Remove(IComponent component) {
			IDesigner designer;
			if(designers.TryGetValue(component, out designer)) {
				designers.Remove(component);
				designer.Dispose();
			}
			if(component == rootComponent)
				rootComponent = null;
			base.Remove(component);
		}
		protected override ISite CreateSite(IComponent component, string name) {
			return new ComponentSite(this, component, name);
		}
		protected override object GetService(Type service) {
			return services.GetService(service) ?? base.GetService(service);
		}
		object IServiceProvider.GetService(Type serviceType) {
			return GetService(serviceType);
		}
		protected override void Dispose(bool disposing) {
			if(disposing)
				AppDomain.CurrentDomain.AssemblyResolve -= ResolveProjectAssembly;
			base.Dispose(disposing);
		}
		/// <summary>
		/// Always false in this stub, even while components are added or a transaction is open;
		/// Visual Studio's host reports true while it loads a document and while a designer
		/// transaction is open.
		/// </summary>
		public bool Loading { get { return false; } }
		public bool InTransaction { get { return false; } }
		public IContainer Container { get { return this; } }
		public IComponent RootComponent { get { return rootComponent; } }
		public string RootComponentClassName { get { return rootComponent == null ? null : rootComponent.GetType().FullName; } }
		public string TransactionDescription { get { return null; } }
		public event EventHandler Activated;
		public event EventHandler Deactivated;
		public event EventHandler LoadComplete;
		public event DesignerTransactionCloseEventHandler TransactionClosed;
		public event DesignerTransactionCloseEventHandler TransactionClosing;
		public event EventHandler TransactionOpened;
		public event EventHandler TransactionOpening;
		public void Activate() {
			if(Activated != null)
				Activated(this, EventArgs.Empty);
		}
		public IComponent CreateComponent(Type componentClass) {
			return CreateComponent(componentClass, null);
		}
		public IComponent CreateComponent(Type componentClass, string name) {
			IComponent component = (IComponent)Activator.CreateInstance(componentClass);
			Add(component, name);
			return component;
		}
		public DesignerTransaction CreateTransaction() {
			return CreateTransaction(null);
		}
		public DesignerTransaction CreateTransaction(string description) {
			return new HostTransaction(description);
		}
		public void DestroyComponent(IComponent component) {
			Remove(component);
			component.Dispose();
		}
		public IDesigner GetDesigner(IComponent component) {
			IDesigner designer;
			return designers.TryGetValue(component, out designer) ? designer : null;
		}
		public Type GetType(string typeName) {
			Type type = Type.GetType(typeName);
			if(type == null)
				foreach(Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
					if((type = assembly.GetType(typeName)) != null)
						break;
			return type;
		}
		public void AddService(Type serviceType, object serviceInstance) {
			services.AddService(serviceType, serviceInstance);
		}
		public void AddService(Type serviceType, object serviceInstance, bool promote) {
			services.AddService(serviceType, serviceInstance, promote);
		}
		public void AddService(Type serviceType, ServiceCreatorCallback callback) {
			services.AddService(serviceType, callback);
		}
		public void AddService(Type serviceType, ServiceCreatorCallback callback, bool promote) {
			services.AddService(serviceType, callback, promote);
		}
		public void RemoveService(Type serviceType) {
			services.RemoveService(serviceType);
		}
		public void RemoveService(Type serviceType, bool promote) {
			services.RemoveService(serviceType, promote);
		}
		/// <summary>
		/// Commit and cancel do nothing here, and none of the host's transaction events is ever
		/// raised; Visual Studio's host raises TransactionOpening and TransactionOpened when a
		/// transaction begins, and TransactionClosing and TransactionClosed when it ends.
		/// </summary>
		class HostTransaction : DesignerTransaction {
			public HostTransaction(string description) : base(description ?? string.Empty) {
			}
			protected override void OnCommit() {
			}
			protected override void OnCancel() {
			}
		}
		class ComponentSite : ISite {
			readonly DesignerHost host;
			readonly IComponent component;
			string name;
			public ComponentSite(DesignerHost host, IComponent component, string name) {
				this.host = host;
				this.component = component;
				this.name = name;
			}
			public IComponent Component { get { return component; } }
			public IContainer Container { get { return host; } }
			public bool DesignMode { get { return true; } }
			public string Name { get { return name; } set { name = value; } }
			public object GetService(Type serviceType) {
				return serviceType == typeof(ISite) ? this : host.GetService(serviceType);
			}
		}
	}
}
