using Microsoft.Win32;
using System;
using System.Collections.Generic;
using DevExpress.ExpressApp.Design;
using EnvDTE;
using System.Reflection;
using System.ComponentModel.Design;
using System.ComponentModel;
using System.Resources;
namespace DevExpress.ExpressApp.HtmlPropertyEditor.Web.Design {
 [ToolboxItem(false)]
    class HtmlPropertyEditorAspNetModuleDesigner : ComponentDesigner {
        DevExpress.ExpressApp.Design.WebDesignerHelper webDesignerHelper;
        /// <summary>
        /// Copying happens when the designer is initialized: skin files first, then the editor
        /// dialog forms.
        /// </summary>
        public override void Initialize(IComponent component) {
            base.Initialize(component);
            webDesignerHelper = new WebDesignerHelper(this);
            List<string> addedFiles = new List<string>();
            Project project = webDesignerHelper.GetCurrentProject();
            webDesignerHelper.GetAddedFiles(this.GetType().Assembly, project, "App_Themes.XafDefault", addedFiles, "DevExpress.ExpressApp.HtmlPropertyEditor.Web.Design.Skin");
            webDesignerHelper.PatchDxControlVersionAndToken(addedFiles, project);
            // The same list is reused for the editor forms, so it is emptied once the skin files are
            // patched; otherwise skin files would count toward the conversion check below.
            addedFiles.Clear();
            CopyResourceToWebSite(project, addedFiles, component);
        }
        void CopyResourceToWebSite(Project project, List<string> addedFiles, IComponent component) {
            string dxAspxHtmlEditorForms = "DevExpress.ASPxHtmlEditorForms.";
            string formsFolder = "Forms." + webDesignerHelper.GetCurrentLanguage(project) + ".";
            string designersResourceName = "Forms." + webDesignerHelper.GetCurrentLanguage(project) + ".Designers.";
            string testPath = webDesignerHelper.GetModuleAssemblyName("DevExpress.Web.ASPxHtmlEditor.v", component);
            // The editor assembly name is resolved from the component, and Load throws if it
            // cannot be found.
            Assembly designAssembly = System.Reflection.Assembly.Load(testPath);
            webDesignerHelper.GetAddedFiles(designAssembly, project, dxAspxHtmlEditorForms, addedFiles, formsFolder, designersResourceName);
            webDesignerHelper.PatchDxControlVersionAndToken(addedFiles, project);
            // Conversion runs only for web application projects and only when at least one form
            // file was added.
            if (!webDesignerHelper.IsWebSite(project) && addedFiles.Count > 0) {
                // The resource prefix becomes a folder path, for example
                // "DevExpress.ASPxHtmlEditorForms." gives "DevExpress\ASPxHtmlEditorForms\", which
                // is passed to the conversion as the folder to convert.
                string ignoreFolder = dxAspxHtmlEditorForms.Replace('.', '\\');
                webDesignerHelper.ConvertUserControlsToWebApplication(project, ignoreFolder);
            }
        }
    }
}
