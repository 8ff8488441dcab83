// Part of the Visual Studio stand-in (stands in for a project open in Visual Studio: EnvDTE.Project, its
// ProjectItems, ProjectItem and CodeModel). The project is kept as a real folder: its items are the folders and
// files on disk beside the project file. A web site has no project file: its folder is the project, and its
// language is the defaultLanguage of the compilation section in its web.config.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;

namespace VisualStudioStandIn.Designers {
	public class Project {
		public const string WebSiteKind = "{E24C65DC-7377-472b-9ABA-BC803B73C61A}";
		const string CSharpProjectKind = "{FAE04EC0-301F-11D3-BF4B-00C04F79EFBC}";
		const string VBProjectKind = "{F184B08F-C81C-45F6-A57F-5ABD9991F28F}";
		readonly DevelopmentEnvironment environment;
		readonly string fullName;
		readonly string folder;
		readonly string kind;
		readonly bool visualBasic;
		public Project(DevelopmentEnvironment environment, string fullName) {
			this.environment = environment;
			this.fullName = fullName;
			if(Directory.Exists(fullName)) {
				folder = fullName;
				kind = WebSiteKind;
				string webConfig = Path.Combine(folder, "web.config");
				visualBasic = File.Exists(webConfig) && Regex.IsMatch(File.ReadAllText(webConfig), @"defaultLanguage\s*=\s*""(vb|visualbasic)""", RegexOptions.IgnoreCase);
			} else {
				folder = Path.GetDirectoryName(fullName);
				visualBasic = string.Equals(Path.GetExtension(fullName), ".vbproj", StringComparison.OrdinalIgnoreCase);
				kind = visualBasic ? VBProjectKind : CSharpProjectKind;
			}
		}
		internal DevelopmentEnvironment Environment { get { return environment; } }
		internal string Folder { get { return folder; } }
		internal bool IsWebSite { get { return kind == WebSiteKind; } }
		public string Name { get { return IsWebSite ? Path.GetFileName(folder.TrimEnd(Path.DirectorySeparatorChar)) : Path.GetFileNameWithoutExtension(fullName); } }
		public string FullName { get { return fullName; } }
		public string FileName { get { return fullName; } }
		public string Kind { get { return kind; } }
		public DevelopmentEnvironment DTE { get { return environment; } }
		public CodeModel CodeModel { get { return new CodeModel(visualBasic ? EnvDTE.CodeModelLanguageConstants.vsCMLanguageVB : EnvDTE.CodeModelLanguageConstants.vsCMLanguageCSharp); } }
		public ProjectItems ProjectItems { get { return new ProjectItems(this, folder); } }
	}
	public class CodeModel {
		readonly string language;
		public CodeModel(string language) {
			this.language = language;
		}
		public string Language { get { return language; } }
	}
	public class ProjectItems {
		readonly Project project;
		readonly string folder;
		public ProjectItems(Project project, string folder) {
			this.project = project;
			this.folder = folder;
		}
		List<ProjectItem> GetItems() {
			List<ProjectItem> items = new List<ProjectItem>();
			if(folder != null && Directory.Exists(folder)) {
				string[] entries = Directory.GetFileSystemEntries(folder);
				Array.Sort(entries, StringComparer.OrdinalIgnoreCase);
				foreach(string entry in entries)
					if(entry != project.FullName)
						items.Add(new ProjectItem(project, entry));
			}
			return items;
		}
		public int Count { get { return GetItems().Count; } }
		public IEnumerator GetEnumerator() {
			List<object> items = new List<object>();
			foreach(ProjectItem item in GetItems())
				items.Add(AutomationProxy.Wrap(typeof(EnvDTE.ProjectItem), item));
			return items.GetEnumerator();
		}
		/// <summary>
		/// The kind argument is ignored, and a plain folder is always created on disk; in EnvDTE
		/// the kind names the type of folder to add, such as a physical or a virtual one.
		/// </summary>
		public ProjectItem AddFolder(string name, string kind) {
			string path = Path.Combine(folder, name);
			if(Directory.Exists(path))
				throw new ArgumentException("The folder " + name + " already exists.");
			Directory.CreateDirectory(path);
			return new ProjectItem(project, path);
		}
		public ProjectItem AddFromFileCopy(string fileName) {
			string path = Path.Combine(folder, Path.GetFileName(fileName));
			File.Copy(fileName, path);
			return new ProjectItem(project, path);
		}
	}
	public class ProjectItem {
		readonly Project project;
		string path;
		public ProjectItem(Project project, string path) {
			this.project = project;
			this.path = path;
		}
		internal string Path { get { return path; } }
		internal Project Project { get { return project; } }
		public Project ContainingProject { get { return project; } }
		public string Name {
			get { return System.IO.Path.GetFileName(path); }
			set {
				string newPath = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(path), value);
				if(Directory.Exists(path))
					Directory.Move(path, newPath);
				else
					File.Move(path, newPath);
				path = newPath;
			}
		}
		// A file's item holds no items.
		public ProjectItems ProjectItems { get { return new ProjectItems(project, Directory.Exists(path) ? path : null); } }
	}
}
