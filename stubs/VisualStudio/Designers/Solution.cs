// Part of the Visual Studio stand-in (stands in for the solution open in Visual Studio, EnvDTE.Solution, and for
// its Solution Explorer window with that window's UI hierarchy, EnvDTE.UIHierarchy and UIHierarchyItem). Items
// are addressed as "solution\project\folder\...". The item selected there is what the project commands act on.
using System;
using System.Collections.Generic;
using System.IO;

namespace VisualStudioStandIn.Designers {
	public class Solution {
		readonly DevelopmentEnvironment environment;
		readonly List<Project> projects = new List<Project>();
		string fullName = string.Empty;
		public Solution(DevelopmentEnvironment environment) {
			this.environment = environment;
		}
		public string FullName { get { return fullName; } }
		internal UIHierarchyItem SelectedItem { get; set; }
		internal List<Project> Projects { get { return projects; } }
		public void Create(string destination, string name) {
			fullName = Path.Combine(destination, name + ".sln");
			projects.Clear();
		}
		public Project AddFromFile(string fileName, bool exclusive) {
			if(exclusive)
				projects.Clear();
			Project project = new Project(environment, fileName);
			projects.Add(project);
			return project;
		}
	}
	public class SolutionExplorerWindow : Window {
		readonly Solution solution;
		public SolutionExplorerWindow(Toolbox toolbox, Solution solution) : base(toolbox) {
			this.solution = solution;
		}
		public override object Object { get { return AutomationProxy.Wrap(typeof(EnvDTE.UIHierarchy), new UIHierarchy(solution)); } }
		/// <summary>
		/// Empty in this stub; in Visual Studio, Window.Activate shows the window and gives it
		/// focus.
		/// </summary>
		public void Activate() {
		}
	}
	public class UIHierarchy {
		readonly Solution solution;
		public UIHierarchy(Solution solution) {
			this.solution = solution;
		}
		public UIHierarchyItem GetItem(string names) {
			string[] parts = names.Split('\\');
			Project project = parts.Length > 1 && parts[0] == Path.GetFileNameWithoutExtension(solution.FullName) ? solution.Projects.Find(delegate(Project p) { return p.Name == parts[1]; }) : null;
			if(project == null)
				throw new ArgumentException("No item " + names);
			string path = project.Folder;
			for(int i = 2; i < parts.Length; i++) {
				path = Path.Combine(path, parts[i]);
				if(!Directory.Exists(path) && !File.Exists(path))
					throw new ArgumentException("No item " + names);
			}
			return new UIHierarchyItem(solution, project, path);
		}
	}
	public class UIHierarchyItem {
		readonly Solution solution;
		readonly Project project;
		readonly string path;
		public UIHierarchyItem(Solution solution, Project project, string path) {
			this.solution = solution;
			this.project = project;
			this.path = path;
		}
		internal Project Project { get { return project; } }
		internal string Path { get { return path; } }
		/// <summary>
		/// The selection type is ignored, and the item always replaces the single selected item; in
		/// EnvDTE the selection type can also toggle or extend the selection.
		/// </summary>
		public void Select(EnvDTE.vsUISelectionType how) {
			solution.SelectedItem = this;
		}
	}
}
