/*
 * Works with the Visual Studio automation model on behalf of a component designer: the designer's
 * site yields the designer host, and the host yields the project being edited. GetAddedFiles
 * copies matching manifest resources into project folders through temporary files and records the
 * project-relative names of the files it actually added. PatchDxControlVersionAndToken then takes
 * that list, resolves each name against the project folder on disk and rewrites assembly
 * references in place. ConvertUserControlsToWebApplication makes sure a folder chain exists,
 * selects it in Solution Explorer and invokes a menu command on that selection.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.IO;
using System.Reflection;
using System.Text.RegularExpressions;
using EnvDTE;

namespace DevExpress.ExpressApp.Design {
    /// <summary>
    /// What the web module designers do in the web project they are dropped into: copy templates
    /// from an assembly's resources into project folders, patch the suite's assembly references in
    /// them and convert added user controls for a web application project.
    /// </summary>
    public class WebDesignerHelper {
        /// <summary>
        /// Together with the ID below, identifies the menu command that
        /// ConvertUserControlsToWebApplication invokes through IMenuCommandService.
        /// </summary>
        private const string ConvertToWebApplicationCmdGuid = "CB26E292-901A-419C-B79D-49BD45C43929";
        private const int ConvertToWebApplicationID = 104;
        /// <summary>
        /// IsWebSite compares Project.Kind with this string ignoring case; any other kind counts as
        /// not a web site.
        /// </summary>
        private const string WebSiteProjectKind = "{E24C65DC-7377-472b-9ABA-BC803B73C61A}";
        /// <summary>
        /// GetCurrentLanguage compares CodeModel.Language with this and the next string ignoring
        /// case, mapping them to "CS" and "VB"; any other language gives an empty string.
        /// </summary>
        private const string CSharpLanguageKind = "{B5E9BD34-6D3E-4B5D-925E-8A43B79820B4}";
        private const string VBLanguageKind = "{B5E9BD33-6D3E-4B5D-925E-8A43B79820B4}";
        /// <summary>
        /// PatchDxControlVersionAndToken takes the version and public key token from the first
        /// referenced assembly whose simple name starts with this prefix.
        /// </summary>
        private const string WebControlsAssemblyPrefix = "DevExpress.Web.";
        /// <summary>
        /// Compound extensions are listed beside their last parts; GetFileName keeps the longest
        /// one that ends the path, so "App.Default.ascx.cs" keeps ".ascx.cs" rather than ".cs".
        /// </summary>
        private static readonly string[] extensions = new string[] { ".ascx.cs", ".ascx.vb", ".aspx.cs", ".aspx.vb", ".ascx", ".aspx", ".cs", ".vb" };
        /// <summary>
        /// Matches names of the form DevExpress.&lt;parts&gt;.vN.M&lt;suffix&gt;: "name" takes
        /// everything up to and including ".v", the digits that follow are the part that gets
        /// replaced, and "suffix" is the rest of the name. "full" optionally takes a following ",
        /// Version=..., Culture=..., PublicKeyToken=..." part, with Culture optional. The lookahead
        /// needs a quote, whitespace or comma next but does not consume it, so the delimiters
        /// survive the replacement.
        /// </summary>
        private static readonly Regex assemblyReference = new Regex(@"(?<name>DevExpress\.[\w.]*?\.v)\d+\.\d+(?<suffix>[\w.]*?)(?<full>,\s*Version=[\d.]+(?<culture>,\s*Culture=\w+)?,\s*PublicKeyToken=\w+)?(?=[""'\s,])");
        /// <summary>
        /// Supplies the site services and, through its component's type, the assembly whose
        /// references are scanned for the web prefix.
        /// </summary>
        private ComponentDesigner designer;
        public WebDesignerHelper(ComponentDesigner designer) {
            this.designer = designer;
        }
        /// <summary>
        /// Resolved again on every access through the component's site, so the component must be
        /// sited when this is used.
        /// </summary>
        private IDesignerHost DesignerHost { get { return (IDesignerHost)designer.Component.Site.GetService(typeof(IDesignerHost)); } }
        public Project GetCurrentProject() {
            // The project item service gives the item being designed; the result is the project
            // that contains it.
            ProjectItem projectItem = (ProjectItem)DesignerHost.GetService(typeof(ProjectItem));
            return projectItem.ContainingProject;
        }
        public bool IsWebSite(Project project) {
            return string.Equals(project.Kind, WebSiteProjectKind, StringComparison.OrdinalIgnoreCase);
        }
        public string GetCurrentLanguage(Project project) {
            string language = project.CodeModel.Language;
            if (string.Equals(language, CSharpLanguageKind, StringComparison.OrdinalIgnoreCase)) {
                return "CS";
            }
            if (string.Equals(language, VBLanguageKind, StringComparison.OrdinalIgnoreCase)) {
                return "VB";
            }
            return string.Empty;
        }
        // The first assembly that the component's assembly references under the prefix (any
        // version), or null.
        public string GetModuleAssemblyName(string assemblyNamePrefix, IComponent component) {
            foreach (AssemblyName name in component.GetType().Assembly.GetReferencedAssemblies()) {
                if (name.Name.StartsWith(assemblyNamePrefix)) {
                    return name.FullName;
                }
            }
            return null;
        }
        /// <summary>
        /// Copies each resource whose name holds one of the templates paths into the project: the
        /// longest matching path is replaced by the target path, the dots of the rest become
        /// folders, the extension is kept. A file of that name already in the target folder is
        /// left as it is. The project-relative names of the added files go to addedFiles.
        /// </summary>
        public void GetAddedFiles(Assembly assembly, Project project, string targetPath, List<string> addedFiles, params string[] templatesPaths) {
            foreach (string resourceName in assembly.GetManifestResourceNames()) {
                string templatesPath = null;
                foreach (string path in templatesPaths) {
                    // When several paths occur in the name, the longest one wins: with paths
                    // "Templates" and "Templates.Web", a resource "X.Templates.Web.Default.aspx"
                    // uses "Templates.Web".
                    if (resourceName.Contains(path) && (templatesPath == null || path.Length > templatesPath.Length)) {
                        templatesPath = path;
                    }
                }
                if (templatesPath != null) {
                    // The text after the first occurrence of the chosen path is appended to
                    // targetPath, and every dot before the extension becomes a folder separator,
                    // including dots in targetPath: target "App" with resource
                    // "X.Templates.Default.aspx" gives "App.Default.aspx" and then
                    // "App\Default.aspx".
                    string fileName = GetFileName(targetPath + resourceName.Substring(resourceName.IndexOf(templatesPath) + templatesPath.Length));
                    // Only files that were actually copied are recorded, so files that already
                    // existed are not patched later.
                    if (CopyFileFromResource(assembly, resourceName, fileName, project)) {
                        addedFiles.Add(fileName);
                    }
                }
            }
        }
        /// <summary>
        /// Points the suite's assembly references in the added files (Register directives and the
        /// like) at the version and public key token of the suite's web assemblies that the
        /// module references.
        /// </summary>
        public void PatchDxControlVersionAndToken(List<string> addedFiles, Project project) {
            AssemblyName reference = null;
            foreach (AssemblyName name in designer.Component.GetType().Assembly.GetReferencedAssemblies()) {
                if (name.Name.StartsWith(WebControlsAssemblyPrefix)) {
                    reference = name;
                    break;
                }
            }
            // When no web assembly is referenced, the added files are left untouched.
            if (reference == null) {
                return;
            }
            // Only major and minor go into the short form that follows ".v" in names; the Version
            // attribute gets the whole version.
            string shortVersion = reference.Version.Major + "." + reference.Version.Minor;
            byte[] token = reference.GetPublicKeyToken();
            // The token bytes become lowercase hex with no separators; a missing or empty token is
            // written as the word null.
            string tokenText = token == null || token.Length == 0 ? "null" : BitConverter.ToString(token).Replace("-", "").ToLowerInvariant();
            string projectFolder = GetProjectFolder(project);
            foreach (string addedFile in addedFiles) {
                // Names in addedFiles use backslashes, so they are converted to the platform
                // separator before they are joined with the project folder.
                string path = Path.Combine(projectFolder, addedFile.Replace('\\', Path.DirectorySeparatorChar));
                string text = File.ReadAllText(path);
                // Each match keeps its name and suffix and takes the new short version. When the
                // Version/PublicKeyToken part was present, it is rebuilt with the full version,
                // the original culture text if there was any, and the new token; otherwise nothing
                // is added.
                string patched = assemblyReference.Replace(text, delegate(Match match) {
                    string result = match.Groups["name"].Value + shortVersion + match.Groups["suffix"].Value;
                    if (match.Groups["full"].Success) {
                        result += ", Version=" + reference.Version + match.Groups["culture"].Value + ", PublicKeyToken=" + tokenText;
                    }
                    return result;
                });
                // A file is written back only when a replacement changed its text.
                if (patched != text) {
                    File.WriteAllText(path, patched);
                }
            }
        }
        // Selects the folder in Solution Explorer and runs Visual Studio's "Convert to Web
        // Application" command on it.
        public void ConvertUserControlsToWebApplication(Project project, string appFolderPath) {
            // Empty entries are dropped, so "\App\Sub\" gives the folders App and Sub, and the
            // folder chain is created if it is missing.
            string[] directories = appFolderPath.Split(new char[] { '\\' }, StringSplitOptions.RemoveEmptyEntries);
            ProjectItem projectItem = CreateDirectoryProjectItem(directories, directories.Length, project);
            // A null item means the path held no folder names, and then nothing is selected or
            // invoked.
            if (projectItem != null) {
                // The path is rebuilt from the cleaned parts so that it matches the Solution
                // Explorer hierarchy.
                SelectItemInSolutionExplorer(project, string.Join("\\", directories));
                IMenuCommandService menuService = (IMenuCommandService)DesignerHost.GetService(typeof(IMenuCommandService));
                // The command acts on the Solution Explorer selection, which is why the folder is
                // selected first.
                menuService.GlobalInvoke(new CommandID(new Guid(ConvertToWebApplicationCmdGuid), ConvertToWebApplicationID));
            }
        }
        private void SelectItemInSolutionExplorer(Project project, string appRelativePath) {
            // Hierarchy paths start with the solution's file name without its extension, then the
            // project name, then the folder path.
            string solutionName = Path.GetFileNameWithoutExtension(project.DTE.Solution.FullName);
            Window window = project.DTE.Windows.Item(EnvDTE.Constants.vsWindowKindSolutionExplorer);
            // The window is activated before the item is looked up and selected.
            window.Activate();
            UIHierarchy hierarchy = (UIHierarchy)window.Object;
            hierarchy.GetItem(solutionName + "\\" + project.Name + "\\" + appRelativePath).Select(vsUISelectionType.vsUISelectionTypeSelect);
        }
        /// <summary>
        /// Keeps the longest listed extension that ends the path and turns the remaining dots into
        /// backslashes; a path without dots keeps no extension and comes back unchanged.
        /// </summary>
        private static string GetFileName(string resourcePath) {
            string extension = string.Empty;
            foreach (string s in extensions) {
                if (resourcePath.EndsWith(s) && extension.Length < s.Length) {
                    extension = s;
                }
            }
            // Fallback example: "App.Styles.css" matches no listed extension, so ".css" is kept
            // and the result is "App\Styles.css".
            if (extension.Length == 0 && resourcePath.LastIndexOf('.') >= 0) {
                extension = resourcePath.Substring(resourcePath.LastIndexOf('.'));
            }
            return resourcePath.Substring(0, resourcePath.Length - extension.Length).Replace('.', '\\') + extension;
        }
        private static string GetProjectFolder(Project project) {
            // A web site's FullName is its folder, a project's is its project file.
            string fullName = project.FullName;
            return Directory.Exists(fullName) ? fullName : Path.GetDirectoryName(fullName);
        }
        private bool CopyFileFromResource(Assembly assembly, string resourceName, string fileName, Project project) {
            string[] parts = fileName.Split('\\');
            // All parts but the last are folders, found or created; a bare name with no folders
            // goes to the project's top-level items.
            ProjectItem folder = CreateDirectoryProjectItem(parts, parts.Length - 1, project);
            ProjectItems projectItems = folder != null ? folder.ProjectItems : project.ProjectItems;
            string name = parts[parts.Length - 1];
            // The name is searched through the whole subtree under the target folder, so a file of
            // the same name in a subfolder also stops the copy, and the method returns false.
            if (FindProjectItem(name, projectItems) != null) {
                return false;
            }
            // AddFromFileCopy needs a file on disk, so the resource goes to a uniquely named
            // temporary file first. The added item is then renamed away from that temporary name,
            // and the finally block deletes the temporary file whether or not the add succeeded.
            string pathForCopy = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString() + ".tmp");
            try {
                using (Stream resourceStream = assembly.GetManifestResourceStream(resourceName)) {
                    using (Stream targetStream = File.Create(pathForCopy)) {
                        resourceStream.CopyTo(targetStream);
                    }
                }
                ProjectItem projectItemForCopy = projectItems.AddFromFileCopy(pathForCopy);
                projectItemForCopy.Name = name;
            }
            finally {
                File.Delete(pathForCopy);
            }
            return true;
        }
        // Finds or creates the first count folders of the path; null when count is 0.
        private static ProjectItem CreateDirectoryProjectItem(string[] directories, int count, Project project) {
            ProjectItem item = null;
            // Each level looks for an exact, case-sensitive name match among the current items and
            // adds a physical folder when there is none; the deepest item reached is returned.
            for (int i = 0; i < count; i++) {
                ProjectItems projectItems = item != null ? item.ProjectItems : project.ProjectItems;
                ProjectItem child = null;
                foreach (ProjectItem projectItem in projectItems) {
                    if (projectItem.Name == directories[i]) {
                        child = projectItem;
                        break;
                    }
                }
                item = child ?? projectItems.AddFolder(directories[i], EnvDTE.Constants.vsProjectItemKindPhysicalFolder);
            }
            return item;
        }
        // Searches the items and their subtrees by name.
        private static ProjectItem FindProjectItem(string name, ProjectItems projectItems) {
            foreach (ProjectItem item in projectItems) {
                if (item.Name == name) {
                    return item;
                }
                // Recursion enters only items that have children, and the first match in
                // depth-first order is returned.
                if (item.ProjectItems != null && item.ProjectItems.Count > 0) {
                    ProjectItem result = FindProjectItem(name, item.ProjectItems);
                    if (result != null) {
                        return result;
                    }
                }
            }
            return null;
        }
    }
}
