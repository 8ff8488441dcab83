/*
 * Replaces the default Windows Forms main-window and view templates with ribbon forms. Each form
 * is built from the matching Template node in the application model.
 */
using DevExpress.ExpressApp.NodeWrappers;
using DevExpress.ExpressApp.Templates;
using DevExpress.ExpressApp.Win;

namespace DevExpress.ExpressApp.RibbonUI.Win {
	public class RibbonFrameTemplateFactory : DefaultFrameTemplateFactory {
		private WinApplication application;
		protected TemplateInfoNodeWrapper GetTemplateInfo(TemplateContext templateContext) {
			// For a context whose Name is X, the path is RibbonTemplates/Template[@ID='X']. It
			// selects the Template child whose ID equals the context name.
			string templatePath = string.Format(@"{0}/{1}[@ID='{2}']", RibbonTemplatesInfoNodeWrapper.NodeName, TemplateInfoNodeWrapper.NodeName, templateContext.Name);
			return new TemplateInfoNodeWrapper(((XafApplication)application).Model.RootNode.GetChildNodeByPath(templatePath));
		}
		protected override IFrameTemplate CreateApplicationWindowTemplate() {
			return new Templates.RibbonMainForm(GetTemplateInfo(TemplateContext.ApplicationWindow));
		}
		protected override IFrameTemplate CreateViewTemplate() {
			return new Templates.RibbonDetailViewForm(GetTemplateInfo(TemplateContext.View));
		}
		public RibbonFrameTemplateFactory(WinApplication application) {
			Utils.Guard.ArgumentNotNull(application, "application");
			this.application = application;
		}
	}
}
