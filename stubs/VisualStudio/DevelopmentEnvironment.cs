// Part of the Visual Studio stand-in (stands in for Visual Studio 2005 and 2008, ProgIDs VisualStudio.DTE.8.0
// and 9.0, as their automation object EnvDTE.DTE). At start it loads, as Visual Studio does, the packages
// listed under AutoLoadPackages that stand under Packages; a package with a Menus entry brings its commands.
// It keeps the toolbox (see Toolbox.cs) and saves it when it quits, and the open solution with its Solution
// Explorer window (see Designers/Solution.cs).
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Microsoft.Win32;

namespace VisualStudioStandIn {
	[ProgId("VisualStudio.DTE.8.0"), AutomationServer(typeof(DevelopmentEnvironment))]
	public class VisualStudio2005 : ContextBoundObject {
	}
	[ProgId("VisualStudio.DTE.9.0"), AutomationServer(typeof(DevelopmentEnvironment))]
	public class VisualStudio2008 : ContextBoundObject {
	}
	public class DevelopmentEnvironment {
		readonly Toolbox toolbox;
		readonly List<string> commandPackages = new List<string>();
		readonly Designers.Solution solution;
		public DevelopmentEnvironment(string progID) {
			solution = new Designers.Solution(this);
			string version = progID.Substring("VisualStudio.DTE.".Length);
			toolbox = new Toolbox(this, version);
			string root = @"Software\Microsoft\VisualStudio\" + version;
			using(RegistryKey autoLoad = Registry.LocalMachine.OpenSubKey(root + @"\AutoLoadPackages"))
			using(RegistryKey menus = Registry.LocalMachine.OpenSubKey(root + @"\Menus"))
			using(RegistryKey packages = Registry.LocalMachine.OpenSubKey(root + @"\Packages")) {
				if(autoLoad == null || menus == null || packages == null)
					return;
				foreach(string context in autoLoad.GetSubKeyNames())
					using(RegistryKey contextKey = autoLoad.OpenSubKey(context))
						foreach(string package in contextKey.GetValueNames())
							using(RegistryKey packageKey = packages.OpenSubKey(package))
								if(packageKey != null && menus.GetValue(package) != null)
									commandPackages.Add(package);
			}
		}
		public Windows Windows { get { return new Windows(toolbox); } }
		public Designers.Solution Solution { get { return solution; } }
		public Commands Commands { get { return new Commands(this, toolbox); } }
		internal bool HasPackageCommands { get { return commandPackages.Count > 0; } }
		public void Quit() {
			toolbox.Save();
		}
	}
	public class Windows {
		readonly Toolbox toolbox;
		public Windows(Toolbox toolbox) {
			this.toolbox = toolbox;
		}
		public Window Item(object index) {
			if(string.Equals(index as string, EnvDTE.Constants.vsWindowKindToolbox, StringComparison.OrdinalIgnoreCase))
				return new Window(toolbox);
			if(string.Equals(index as string, EnvDTE.Constants.vsWindowKindSolutionExplorer, StringComparison.OrdinalIgnoreCase))
				return new Designers.SolutionExplorerWindow(toolbox, toolbox.Owner.Solution);
			throw new ArgumentException("No window " + index);
		}
	}
	public class Window {
		readonly Toolbox toolbox;
		public Window(Toolbox toolbox) {
			this.toolbox = toolbox;
		}
		public virtual object Object { get { return AutomationProxy.Wrap(typeof(EnvDTE.ToolBox), toolbox); } }
	}
	public class Commands {
		// The toolbox installer package's command: "tab;hex of a BinaryFormatter ToolboxItem" in, "" or the hex
		// of the serialized exception out.
		public const int AddToolboxItem = 256;
		readonly DevelopmentEnvironment environment;
		readonly Toolbox toolbox;
		public Commands(DevelopmentEnvironment environment, Toolbox toolbox) {
			this.environment = environment;
			this.toolbox = toolbox;
		}
		public void Raise(string guid, int id, ref object customIn, ref object customOut) {
			if(id != AddToolboxItem || !environment.HasPackageCommands)
				throw new COMException(string.Format("Command \"{0}:{1}\" is not available.", guid, id));
			try {
				toolbox.AddEncodedItem((string)customIn);
				customOut = string.Empty;
			} catch(Exception e) {
				customOut = Toolbox.ToHex(e);
			}
		}
	}
}
