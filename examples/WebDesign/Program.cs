// Does Visual Studio's part for the web module designers (009, 014): opens a web project in the Visual Studio
// stand-in and drops a module component on its application designer, as a developer drags the module from the
// toolbox. The module's designer copies its templates into the project; the files it added are printed.
// Usage: WebDesignHost <project file (.csproj, .vbproj) or web site folder> <module type, assembly in the project's bin>
using System;
using System.Collections.Generic;
using System.IO;
using VisualStudioStandIn;
using VisualStudioStandIn.Designers;

static class Program {
	static int Main(string[] args) {
		if(args.Length != 2) {
			Console.Error.WriteLine("Usage: WebDesignHost <project file or web site folder> <module type, assembly>");
			return 2;
		}
		string fullName = Path.GetFullPath(args[0]);
		string folder = Directory.Exists(fullName) ? fullName : Path.GetDirectoryName(fullName);
		List<string> before = new List<string>(Directory.GetFiles(folder, "*", SearchOption.AllDirectories));
		DevelopmentEnvironment environment = new DevelopmentEnvironment("VisualStudio.DTE.9.0");
		environment.Solution.Create(Path.GetDirectoryName(folder), Path.GetFileName(folder));
		Project project = environment.Solution.AddFromFile(fullName, false);
		using(DesignerHost host = new DesignerHost(new ProjectItem(project, Path.Combine(folder, "WebApplication.cs")))) {
			Type moduleType = host.GetType(args[1]);
			if(moduleType == null) {
				Console.Error.WriteLine("No type " + args[1] + " in the project's bin folder.");
				return 1;
			}
			host.CreateComponent(moduleType);
		}
		foreach(string file in Directory.GetFiles(folder, "*", SearchOption.AllDirectories))
			if(!before.Contains(file))
				Console.WriteLine("added " + file.Substring(folder.Length + 1));
		return 0;
	}
}
