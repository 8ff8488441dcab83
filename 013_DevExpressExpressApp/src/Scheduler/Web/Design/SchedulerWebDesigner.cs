/*
 * Copies the scheduler form templates embedded in the referenced ASPxScheduler assembly into the
 * current Visual Studio project when the designer is set up on a component. Initialize drives the
 * whole sequence. It picks the resources for the project's language and maps each resource name to
 * a folder path. It creates the project folders it needs and adds each file that is not already
 * present, by way of a temporary file. For project kinds other than the Venus kind, it selects the
 * forms folder in Solution Explorer and invokes the convert command on it. If any file was added,
 * it runs the form-templates wizard on the list of added paths.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel.Design;
using System.Reflection;
using System.ComponentModel;
using System.IO;
using EnvDTE;
using DevExpress.Web.ASPxScheduler.Design.Wizards;
using DevExpress.Web.ASPxClasses.Internal;

namespace DevExpress.ExpressApp.Scheduler.Web.Design {
    /// <summary>
    /// Design-time designer that reads Visual Studio automation objects through the designer host's
    /// services.
    /// </summary>
    class SchedulerWebDesigner : ComponentDesigner {
        /// <summary>
        /// Candidate file extensions; the longest one that matches a name is treated as its real
        /// extension.
        /// </summary>
        string[] extensions = new string[]{".cs", ".ascx.cs", ".ascx.vb", ".ascx"};
        private const string templatesCSPath = "Forms.CS.";
        private const string templatesVBPath = "Forms.VB.";
        private const string targetPath = "DevExpress.ASPxSchedulerForms.";
        private const string ASPxSchedulerAssemblyName = "DevExpress.Web.ASPxScheduler.v";
        private const string XAFAssemblyName = "DevExpress.ExpressApp";
        private const string ConvertToWebApplicationCmdGuid = "CB26E292-901A-419C-B79D-49BD45C43929";
        private const int ConvertToWebApplicationID = 104;
        private const string VenusProjectKind = "{E24C65DC-7377-472b-9ABA-BC803B73C61A}";
        private const string CSharpLanguageKind = "{B5E9BD34-6D3E-4B5D-925E-8A43B79820B4}";
        private const string VBLanguageKind = "{B5E9BD33-6D3E-4B5D-925E-8A43B79820B4}";
        /// <summary>
        /// Cached across calls and reloaded only when the required assembly full name differs from
        /// the loaded one.
        /// </summary>
        private Assembly assembly;

        public override void Initialize(IComponent component) {
            base.Initialize(component);
            CopyResourceToWebSite();
        }
        private void CopyResourceToWebSite() {
            ProjectItem projectItem = (ProjectItem)DesignerHost.GetService(typeof(ProjectItem));
            Project project = projectItem.ContainingProject;
            string templatesPath = GetTemplatesPath(project);
            string assemblyName = GetASPxSchedulerAssemblyName();
            List<string> newFiles = new List<string>();
            // GetASPxSchedulerAssemblyName returns null when no reference matches, and that null
            // is passed straight to Assembly.Load here.
            if (assembly == null || assembly.FullName != assemblyName) {
                assembly = Assembly.Load(assemblyName);
            }
            foreach (string resourceName in assembly.GetManifestResourceNames()) {
                // Only resources whose names contain the language-specific prefix are copied;
                // templatesPath is empty for languages other than C# and VB.
                if (resourceName.Contains(templatesPath)) {
                    string fileName = "\\" + resourceName.Replace(templatesPath, targetPath);
                    string extension = string.Empty;
                    //select the most correct extension
                    foreach (string s in extensions) {
                        if (fileName.LastIndexOf(s) > 0 && extension.Length < s.Length)
                            extension = s;
                    }
                    // Example: resource "Forms.CS.Appointment.ascx.cs" becomes
                    // "\DevExpress.ASPxSchedulerForms.Appointment.ascx.cs". Both ".cs" and
                    // ".ascx.cs" match, and the longer ".ascx.cs" wins. The stem's dots then
                    // become separators, giving
                    // "\DevExpress\ASPxSchedulerForms\Appointment.ascx.cs".
                    fileName = fileName.Substring(0, fileName.LastIndexOf(extension)).Replace(".", "\\") + extension;
                    // Returns the relative path if the file was added, or null if a project item
                    // with that file name already exists.
                    string copiedFileName = CopyFileFromResourceToWebSite(resourceName, fileName, project, assembly);
                    if (copiedFileName != null) {
                        newFiles.Add(copiedFileName);
                    }
                }
            }
            // The conversion step runs for every project kind except the Venus kind.
            if (project.Kind != VenusProjectKind) {
                string webCompatibleFormsPath = targetPath.Replace('.', '\\');
                ConvertUserControlsToWebApplication(webCompatibleFormsPath, DesignerHost);
            }
            // The wizard is started only when at least one file was actually added, so it is
            // skipped when all templates already exist.
            if (newFiles.Count > 0) {
                NotifyNewFilesAdded(newFiles);
            }
        }

        private void NotifyNewFilesAdded(List<string> newFiles) {
            string defaultFormsFolder = CommonUtils.GetDefaultFormsFolder(Component.GetType());
            AddFormTemplatesWizardRunner wizardWorker = new AddFormTemplatesWizardRunner(DesignerHost, defaultFormsFolder, newFiles.ToArray());
            wizardWorker.Run();
        }

        private void ConvertUserControlsToWebApplication(string appFolderPath, IServiceProvider provider) {
            Project project = ((ProjectItem)provider.GetService(typeof(ProjectItem))).ContainingProject;
            // Creates any missing folders on the path; the command runs only when a folder item
            // results.
            ProjectItem projectItem = CreateDirectoryProjectItemByPath(appFolderPath, project);
            if (projectItem != null) {
                SelectItemInSolutionExplorer(appFolderPath, provider);
                ExecuteMenuCommand(new Guid(ConvertToWebApplicationCmdGuid), ConvertToWebApplicationID, provider);
            }
        }
        private void ExecuteMenuCommand(Guid menuGroup, int commandID, IServiceProvider provider) {
            // GlobalInvoke acts on the current Solution Explorer selection, so
            // SelectItemInSolutionExplorer must run first.
            IMenuCommandService menuService = provider.GetService(typeof(IMenuCommandService)) as IMenuCommandService;
            menuService.GlobalInvoke(new CommandID(menuGroup, commandID));
        }
        private void SelectItemInSolutionExplorer(string appRelativePath, IServiceProvider provider) {
            Project project = ((ProjectItem)provider.GetService(typeof(ProjectItem))).ContainingProject;
            string solutionFolderName = Path.GetFileNameWithoutExtension(project.DTE.Solution.FullName);
            // UI hierarchy paths are rooted at the solution node, whose name is taken from the
            // solution file name without its extension.
            string item = solutionFolderName + "\\" + project.Name + "\\" + appRelativePath;
            Window win = project.DTE.Windows.Item(EnvDTE.Constants.vsWindowKindSolutionExplorer);
            win.Activate();
            UIHierarchy uih = win.Object as UIHierarchy;
            UIHierarchyItem uihItem = uih.GetItem(item);
            uihItem.Select(vsUISelectionType.vsUISelectionTypeSelect);
        }
        private string GetTemplatesPath(Project project) {
            string templatesPath = string.Empty;
            if (project.CodeModel.Language == CSharpLanguageKind) {
                templatesPath = templatesCSPath;
            }
            else if (project.CodeModel.Language == VBLanguageKind) {
                templatesPath = templatesVBPath;
            }
            return templatesPath;
        }
        /// <summary>
        /// Returns the full name of the first assembly referenced by the component's assembly whose
        /// name contains the scheduler prefix, or null if there is none.
        /// </summary>
        private string GetASPxSchedulerAssemblyName() {
            AssemblyName[] names = Component.GetType().Assembly.GetReferencedAssemblies();
            foreach (AssemblyName n in names) {
                if (n.Name.Contains(ASPxSchedulerAssemblyName)) {
                    return n.FullName;
                }
            }
            return null;
        }
        private IDesignerHost DesignerHost { get { return GetService(typeof(IDesignerHost)) as IDesignerHost; } }
        private string CopyFileFromResourceToWebSite(string resourceName, string targetFileNameInWebSite, Project project, Assembly assembly) {
            string res = null;
            // The temporary file gets a GUID name in the project directory, so it does not collide
            // with existing files.
            string pathForCopy = Path.Combine(Path.GetDirectoryName(project.FileName), GenerateTempFileName());
            ProjectItem projectItem = CreateDirectoryProjectItemByPath(targetFileNameInWebSite, project);
            ProjectItems projectItems = projectItem != null ? projectItem.ProjectItems : project.ProjectItems;
            // The name check searches the whole subtree of the target folder, so a file with the
            // same name in any subfolder also prevents the copy.
            if (!IsExistProjectItem(Path.GetFileName(targetFileNameInWebSite), projectItems)) {
                CopyFileFromResourceToFile(assembly, resourceName, pathForCopy);
                ProjectItem projectItemForCopy = projectItems.AddFromFileCopy(pathForCopy);
                // AddFromFileCopy keeps the temporary name, so the item is renamed to the intended
                // file name.
                projectItemForCopy.Name = Path.GetFileName(targetFileNameInWebSite);
                res = targetFileNameInWebSite;
            }
            // Runs whether or not the file was added, so no temporary file is left behind.
            File.Delete(pathForCopy);
            return res;
        }
        private string GenerateTempFileName() {
            return Guid.NewGuid().ToString() + ".tmp";
        }
        private void CopyFileFromResourceToFile(Assembly assembly, string resourceName, string targetFileName) {
    	    using (System.IO.Stream projectAssemblyStream = assembly.GetManifestResourceStream(resourceName)) {
                BinaryReader projectFileReader = new BinaryReader(projectAssemblyStream);
                using (Stream targetStream = File.Create(targetFileName)) {
                    BinaryWriter projectFileWriter = new BinaryWriter(targetStream);
                    // The whole resource is read in one call, sized by the stream length cast to
                    // int.
                    projectFileWriter.Write(projectFileReader.ReadBytes((int)projectAssemblyStream.Length));
                }
            }
        }
        private bool IsExistProjectItem(string nameItem, ProjectItems projectItems) {
            return GetProjectItem(nameItem, projectItems) != null;
        }
        /// <summary>
        /// Walks the directory segments from the outermost inward, reusing existing folders and
        /// adding missing ones under the previous segment. It returns the innermost folder item, or
        /// null when the path has no directory segments.
        /// </summary>
        private ProjectItem CreateDirectoryProjectItemByPath(string path, object curProjectObj) {
            Project project = curProjectObj as Project;
            string[] directories = GetDirectories(path);
            ProjectItem item = null;
            foreach (string directory in directories) {
                // Existence is checked against the entire project tree, but the lookup and
                // creation below are scoped to the previous segment's items.
                if (IsExistProjectItem(directory, project.ProjectItems)) {
                    item = GetProjectItem(directory, item != null ? item.ProjectItems : project.ProjectItems) as ProjectItem;
                }
                else {
                    item = item == null ? project.ProjectItems.AddFolder(directory, "") : item.ProjectItems.AddFolder(directory, "");
                }
            }
            return item;
        }
        /// <summary>
        /// Depth-first search that returns the first item with an exact name match at any nesting
        /// level, or null.
        /// </summary>
        private object GetProjectItem(string name, object projectItemsObj) {
            ProjectItems itemsColection = (ProjectItems)projectItemsObj;
            object resultItem = null;
            foreach (ProjectItem item in itemsColection) {
                if (item.Name == name) {
                    return item;
                }
                else {
                    if (item.ProjectItems.Count > 0) {
                        resultItem = GetProjectItem(name, item.ProjectItems);
                    }
                    if (resultItem != null) {
                        return resultItem;
                    }
                }
            }
            return resultItem;
        }
        /// <summary>
        /// Splits a path into its directory names, outermost first. Example:
        /// "\DevExpress\ASPxSchedulerForms\Appointment.ascx.cs" gives ["DevExpress",
        /// "ASPxSchedulerForms"].
        /// </summary>
        private string[] GetDirectories(string path) {
            List<string> directories = new List<string>();
            string resultPath = Path.GetDirectoryName(path);
            // Each pass strips the parent path from the current path to isolate the last segment.
            // The loop stops when the parent becomes empty or null, as it does after the root "\".
            for (;Path.GetDirectoryName(resultPath) != "" && Path.GetDirectoryName(resultPath) != null;) {
                string directory = resultPath.Replace(Path.GetDirectoryName(resultPath), "");
                directories.Add(directory.Replace("\\", ""));
                resultPath = Path.GetDirectoryName(resultPath);
            }
            directories.Reverse();
            return directories.ToArray();
        }
    }
}
