/*
 * Copies embedded resources into the current Visual Studio project when the designer is attached
 * to a component, in two passes. The first pass takes theme files from this assembly and the
 * second takes scheduler form files from the versioned ASPxScheduler assembly, picked by project
 * language. Each batch has its control version and token patched. Both passes share one file list,
 * which is cleared between them.
 */
using System;
using DevExpress.ExpressApp.Utils;
using System.Collections.Generic;
using System.Windows.Forms;
using System.ComponentModel.Design;
using System.Reflection;
using EnvDTE;
using System.ComponentModel;

namespace DevExpress.ExpressApp.Scheduler.Web.Design {
    [ToolboxItem(false)]
    class SchedulerWebDesigner : ComponentDesigner {
        private DevExpress.ExpressApp.Design.WebDesignerHelper webDesignerHelper;
        public override void Initialize(IComponent component) {
            base.Initialize(component);
            webDesignerHelper = new DevExpress.ExpressApp.Design.WebDesignerHelper(this);
            List<string> addedFiles = new List<string>();
            Project project = webDesignerHelper.GetCurrentProject();
            webDesignerHelper.GetAddedFiles(GetType().Assembly, project, "App_Themes.XafDefault", addedFiles, "DevExpress.ExpressApp.Scheduler.Web.Design.Resources.XafDefault");
            webDesignerHelper.PatchDxControlVersionAndToken(addedFiles, project);
            // The list is reused for the forms step, so clearing it after the theme files are patched
            // keeps them out of the forms patch and out of the "any forms added" check below.
            addedFiles.Clear();
            CopyResourceToWebSite(project, addedFiles, component);
        }
        private void CopyResourceToWebSite(Project project, List<string> addedFiles, IComponent component) {
            string webFormsBaseNamespace = "DevExpress.ASPxSchedulerForms.";
            string currentLanguage = "Forms." + webDesignerHelper.GetCurrentLanguage(project) + ".";
            string moduleAssemblyName = webDesignerHelper.GetModuleAssemblyName("DevExpress.Web.ASPxScheduler.v", component);
            // Assembly.Load throws if no assembly matches the resolved name, so Initialize fails
            // before any form files are added.
            Assembly webAssembly = Assembly.Load(moduleAssemblyName);
            webDesignerHelper.GetAddedFiles(webAssembly, project, webFormsBaseNamespace, addedFiles, currentLanguage);
            webDesignerHelper.PatchDxControlVersionAndToken(addedFiles, project);
            if (!webDesignerHelper.IsWebSite(project) && addedFiles.Count > 0) {
                // The namespace becomes a folder path, for example
                // "DevExpress\ASPxSchedulerForms\", for converting the copied forms.
                webDesignerHelper.ConvertUserControlsToWebApplication(project, webFormsBaseNamespace.Replace('.', '\\'));
            }
        }
    }
}
