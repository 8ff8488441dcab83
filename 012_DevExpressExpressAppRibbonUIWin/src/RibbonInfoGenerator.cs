/*
 * Builds the ribbon layout in the application model and fills it with actions. Generate parses a
 * built-in XML string into a RibbonTemplates node, attaches it to the model root, and then runs
 * two passes over each template. The first pass adds every action whose Category appears in a page
 * group's semicolon-separated RestCategories, skipping actions the template already has. The
 * second pass runs only while GenerateRestActionItems is true. It puts leftover actions from the
 * template's category list on a trailing Miscellaneous page and drops that page if nothing was
 * added. Instance is a replaceable static shared by callers.
 */
using System;
using System.Collections.Generic;
using System.IO;
using DevExpress.XtraBars.Ribbon;
using DevExpress.ExpressApp.Templates.InfoWrappers;
using DevExpress.ExpressApp.Core.DictionaryHelpers;
using DevExpress.ExpressApp.NodeWrappers;
using DevExpress.ExpressApp.Templates;

namespace DevExpress.ExpressApp.RibbonUI.Win
{
    public class RibbonInfoGenerator
    {
        /// <summary>
        /// Generation looks up this ID to find the page category that receives the Miscellaneous
        /// page; it matches the PageCategory ID in the default XML.
        /// </summary>
        public const string DefaultPageCategoryId = "Default";
        public const string DefaultPageId = "Default";

        /// <summary>
        /// Created eagerly; the setter lets a derived generator take its place for every caller
        /// that reads Instance.
        /// </summary>
        private static RibbonInfoGenerator instance = new RibbonInfoGenerator();
        /// <summary>
        /// Defaults to true. When false, GenerateTemplateRestActionItems runs only the page-group
        /// pass, so actions that match no RestCategories get no item.
        /// </summary>
        private bool generateRestActionItems = true;
        public RibbonInfoGenerator() { }
        public static RibbonInfoGenerator Instance {
            get { return instance; }
            set { instance = value; }
        }
        public bool GenerateRestActionItems {
            get { return generateRestActionItems; }
            set { generateRestActionItems = value; }
        }
        /// <summary>
        /// Walks category, page and group, then the group's categories, then the full action list.
        /// Every pair of category and action is compared, so the cost grows with groups ×
        /// categories × actions.
        /// </summary>
        private void GenerateTemplateRestActionItemsByPageGroupRestCategories(TemplateInfoNodeWrapper template) {
            // The action list comes from the dictionary that owns the template node, not from a
            // parameter.
            ApplicationNodeWrapper application = new ApplicationNodeWrapper(((DictionaryElement)template.Node).Dictionary);
            foreach(PageCategoryInfoNodeWrapper pageCategory in template.PageCategories) {
                foreach(PageInfoNodeWrapper page in pageCategory.Pages) {
                    foreach(PageGroupInfoNodeWrapper pageGroup in page.PageGroups) {
                        // For example, "RecordEdit;ObjectsCreation" becomes two categories, and
                        // each one is matched exactly against ActionNodeWrapper.Category.
                        string[] restCategories = pageGroup.RestCategories.Split(new char[]{';'});
                        foreach(string restCategory in restCategories) {
                            foreach(ActionNodeWrapper actionNodeWrapper in application.ActionDesign.Actions.List) {
                                // Actions that already have an item anywhere in the template, such
                                // as New or Save in the Objects group, are skipped.
                                if(actionNodeWrapper.Category == restCategory && !template.HasAction(actionNodeWrapper.Id)) {
                                    AddActionItemToPageGroup(pageGroup, actionNodeWrapper);
                                }
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Assumes the template has a page category with DefaultPageCategoryId; the default XML
        /// defines one in both templates.
        /// </summary>
        private void GenerateTemplateRestActionItemsIfTheyExist(TemplateInfoNodeWrapper template) {
            PageCategoryInfoNodeWrapper pageCategory = template.FindPageCategory(DefaultPageCategoryId);
            PageInfoNodeWrapper page = pageCategory.AddPage("Miscellaneous");
            // int.MaxValue sorts this page after every page with a smaller Index, such as Default
            // 0 or Help 3.
            page.Index = int.MaxValue;
            PageGroupInfoNodeWrapper restPageGroup = page.AddPageGroup("Miscellaneous");
            restPageGroup.Index = 0;
            AddRestActions(template, restPageGroup);
            // The page is created before its contents are known, so an empty Miscellaneous page is
            // removed again rather than shown.
            if (restPageGroup.Items.Count == 0) {
                pageCategory.Node.RemoveChildNode(page.Node);
            }
        }
        /// <summary>
        /// Template IDs other than the two in the default XML get an empty collection, so
        /// AddRestActions adds nothing and the Miscellaneous page is removed.
        /// </summary>
        private ICollection<string> GetTemplateCategories(string templateName) {
            switch(templateName) {
                case "ApplicationWindowContext": return GetApplicationWindowTemplateCategories();
                case "ViewContext": return GetViewTemplateCategories();
            }
            return new string[] { };
        }
        /// <summary>
        /// Every generated item uses the default ribbon style and the action's Id; the callers
        /// ignore the returned item.
        /// </summary>
        private ItemInfoNodeWrapper AddActionItemToPageGroup(PageGroupInfoNodeWrapper pageGroup, ActionNodeWrapper actionNodeWrapper) {
            ItemInfoNodeWrapper item = pageGroup.AddItem();
            item.ActionId = actionNodeWrapper.Id;
            item.RibbonStyle = RibbonItemStyles.Default;
            return item;
        }
        /// <summary>
        /// This pass runs after the page-group pass and also skips actions for which HasAction is
        /// true. An action needs both to be absent from the template and to have a category in the
        /// template's list.
        /// </summary>
        private void AddRestActions(TemplateInfoNodeWrapper template, PageGroupInfoNodeWrapper restPageGroup) {
            ApplicationNodeWrapper application = new ApplicationNodeWrapper(((DictionaryElement)template.Node).Dictionary);
            ICollection<string> templateCategories = GetTemplateCategories(template.Id);
            foreach(ActionNodeWrapper actionNodeWrapper in application.ActionDesign.Actions.List) {
                if(!template.HasAction(actionNodeWrapper.Id) && templateCategories.Contains(actionNodeWrapper.Category)) {
                    AddActionItemToPageGroup(restPageGroup, actionNodeWrapper);
                }
            }
        }
        /// <summary>
        /// Overridable source of the whole initial layout. The nesting runs RibbonTemplates,
        /// Template, PageCategory, Page, PageGroup, Item. RestCategories feeds the page-group pass,
        /// and ItemBuilderTypeName names the IRibbonItemBuilder type that CustomRibbonActionItem
        /// creates for that item.
        /// </summary>
        protected virtual string GetDefaultInfoString() {
            string result = @"
		<RibbonTemplates>
			<Template ID=""ApplicationWindowContext"">
				<QuickAccessToolbar />
				<PageCategory ID=""Default"" Index=""0"" Caption=""Default"">
					<Page ID=""Default"" Index=""0"" Caption=""Default"">
						<PageGroup ID=""NavigationHistory"" Index=""0"" Caption=""Navigation History"" RestCategories=""ViewsHistoryNavigation"">
							<Item ID=""Item1"" ActionID=""NavigateBack"" Index=""1"" />
							<Item ID=""Item2"" ActionID=""NavigateForward"" Index=""2"" />
						</PageGroup>
						<PageGroup ID=""Objects"" Index=""1"" Caption=""Objects"" RestCategories=""RecordEdit;ObjectsCreation"">
							<Item ID=""Item1"" ActionID=""New"" Index=""1""/>
							<Item ID=""Item2"" ActionID=""Save"" Index=""2"" RibbonStyle=""Default"" BeginGroup=""True""/>
							<Item ID=""Item3"" ActionID=""SaveAndClose"" Index=""3"" RibbonStyle=""Default""/>
							<Item ID=""Item4"" ActionID=""SaveAndNew"" Index=""4"" RibbonStyle=""Default""/>
							<Item ID=""Item5"" ActionID=""Cancel"" Index=""5"" BeginGroup=""True""/>
							<Item ID=""Item6"" ActionID=""Delete"" Index=""6"" BeginGroup=""True""/>
							<Item ID=""Item7"" ActionID=""Refresh"" Index=""7"" BeginGroup=""True""/>
						</PageGroup>
						<PageGroup ID=""Validation"" Index=""2"" Caption=""Validation"">
							<Item ID=""Item1"" ActionID=""ShowAllContexts"" Index=""1"" />
						</PageGroup>
						<PageGroup ID=""RecordsNavigation"" Index=""3"" Caption=""Records Navigation"" RestCategories=""RecordsNavigation"">
							<Item ID=""Item1"" ActionID=""PreviousObject"" Index=""1"" />
							<Item ID=""Item2"" ActionID=""NextObject"" Index=""2"" />
						</PageGroup>
						<PageGroup ID=""Filter"" Index=""4"" Caption=""Filter"" RestCategories=""Filter"">
							<Item ID=""Item1"" ActionID=""FullTextSearch"" Index=""1"" />
							<Item ID=""Item2"" ActionID=""SetFilter"" Index=""2"" />
						</PageGroup>
						<PageGroup ID=""Search"" Index=""5"" Caption=""Search"" RestCategories=""Search"">
						</PageGroup>
						<PageGroup ID=""View"" Index=""6"" Caption=""View"" RestCategories=""View"">
							<Item ID=""Item1"" ActionID=""ChangeVariant"" Index=""1"" />
						</PageGroup>
						<PageGroup ID=""Close"" Index=""7"" Caption=""Close"" RestCategories=""Close"">
							<Item ID=""Item1"" ActionID=""Close"" Index=""1"" />
						</PageGroup>
					</Page>
					<Page ID=""Tools"" Index=""1"" Caption=""Tools"">
						<PageGroup ID=""Print"" Index=""0"" Caption=""Print"" RestCategories=""Print"">
							<Item ID=""Item1"" ActionID=""Print"" Index=""1"" RibbonStyle=""Default"" />
							<Item ID=""Item2"" ActionID=""PrintSetup"" Index=""2"" RibbonStyle=""Default"" />
							<Item ID=""Item3"" ActionID=""PrintPreview"" Index=""3"" RibbonStyle=""Default"" />
						</PageGroup>
						<PageGroup ID=""Export"" Index=""1"" Caption=""Export"" RestCategories=""Export"">
							<Item ID=""Item1"" ActionID=""Export"" Index=""1"" />
						</PageGroup>
						<PageGroup ID=""Model"" Index=""2"" Caption=""Model"">
							<Item ID=""Item1"" ActionID=""EditModel"" Index=""1"" />
						</PageGroup>
						<PageGroup ID=""User"" Index=""3"" Caption=""User"">
							<Item ID=""Item1"" ActionID=""ChangePasswordByUser"" Index=""1"" />
						</PageGroup>
						<PageGroup ID=""Skin"" Index=""4"" Caption=""Skin"">
							<Item ID=""ChooseSkin"" ActionID=""ChooseSkin"" Index=""1"" ItemBuilderTypeName=""DevExpress.ExpressApp.RibbonUI.Win.Templates.ActionContainers.SkinGalleryBuilder"" />
						</PageGroup>
						<PageGroup ID=""OtherTools"" Index=""5"" Caption=""Other Tools"" RestCategories=""Tools"" />
						<PageGroup ID=""Settings"" Index=""6"" Caption=""Settings"" >
							<Item ID=""NavigationBar"" ActionID=""NavigationBar"" Index=""1"" ItemBuilderTypeName=""DevExpress.ExpressApp.RibbonUI.Win.Templates.ActionContainers.BarCheckItemBuilder"" RibbonStyle=""Large"" />
						</PageGroup>
						<PageGroup ID=""Exit"" Index=""7"" Caption=""Exit"" RestCategories=""Exit"">
							<Item ID=""Item1"" ActionID=""Exit"" Index=""1"" />
						</PageGroup>
					</Page>
					<Page ID=""Diagnostic"" Index=""2"" Caption=""Diagnostic"">
						<PageGroup ID=""Diagnostic"" Index=""0"" Caption=""Diagnostic"" RestCategories=""Diagnostic"" />
					</Page>
					<Page ID=""Help"" Index=""3"" Caption=""Help"">
						<PageGroup ID=""Help"" Index=""0"" Caption=""Help"" RestCategories=""Help"" >
							<Item ID=""About"" ActionID=""About Info"" Index=""1"" />
						</PageGroup>
					</Page>
				</PageCategory>
			</Template>
			<Template ID=""ViewContext"">
				<QuickAccessToolbar />
				<PageCategory ID=""Default"" Index=""0"" Caption=""Default"">
					<Page ID=""Default"" Index=""0"" Caption=""Default"">
						<PageGroup ID=""Objects"" Index=""0"" Caption=""Objects"" RestCategories=""RecordEdit;ObjectsCreation;View"">
							<Item ID=""Item1"" ActionID=""New"" Index=""1""/>
							<Item ID=""Item2"" ActionID=""Save"" Index=""2"" RibbonStyle=""Default"" BeginGroup=""True""/>
							<Item ID=""Item3"" ActionID=""SaveAndClose"" Index=""3"" RibbonStyle=""Default""/>
							<Item ID=""Item4"" ActionID=""SaveAndNew"" Index=""4"" RibbonStyle=""Default""/>
							<Item ID=""Item5"" ActionID=""Cancel"" Index=""6"" BeginGroup=""True""/>
							<Item ID=""Item6"" ActionID=""Delete"" Index=""7"" BeginGroup=""True""/>
							<Item ID=""Item7"" ActionID=""Refresh"" Index=""8"" BeginGroup=""True""/>
						</PageGroup>
						<PageGroup ID=""Print"" Index=""1"" Caption=""Print"" RestCategories=""Print""/>
						<PageGroup ID=""Export"" Index=""2"" Caption=""Export"" RestCategories=""Export""/>
						<PageGroup ID=""Validation"" Index=""3"" Caption=""Validation"">
							<Item ID=""Item1"" ActionID=""ShowAllContexts"" Index=""1"" />
						</PageGroup>
						<PageGroup ID=""RecordsNavigation"" Index=""4"" Caption=""Records Navigation"" RestCategories=""RecordsNavigation"">
							<Item ID=""Item1"" ActionID=""PreviousObject"" Index=""1"" />
							<Item ID=""Item2"" ActionID=""NextObject"" Index=""2"" />
						</PageGroup>
						<PageGroup ID=""Filter"" Index=""5"" Caption=""Filter"" RestCategories=""Filter"">
							<Item ID=""Item1"" ActionID=""FullTextSearch"" Index=""1"" />
						</PageGroup>
						<PageGroup ID=""Tools"" Index=""6"" Caption=""Tools"" RestCategories=""Tools""/>
						<PageGroup ID=""Close"" Index=""7"" Caption=""Close"" RestCategories=""Close"">
							<Item ID=""Item1"" ActionID=""Close"" Index=""1"" />
						</PageGroup>
					</Page>
					<Page ID=""Diagnostic"" Index=""2"" Caption=""Diagnostic"">
						<PageGroup ID=""Diagnostic"" Index=""0"" Caption=""Diagnostic"" RestCategories=""Diagnostic"" />
					</Page>
				</PageCategory>
			</Template>
		</RibbonTemplates>
		";
            return result;
        }
        /// <summary>
        /// Overridable hook called by Generate once the templates node is attached; the default
        /// handles each template in turn.
        /// </summary>
        protected virtual void GenerateRestActionItemsCore(RibbonTemplatesInfoNodeWrapper templates) {
            foreach(TemplateInfoNodeWrapper template in templates.Templates) {
                GenerateTemplateRestActionItems(template);
            }
        }
        /// <summary>
        /// Categories eligible for the Miscellaneous page of the ApplicationWindowContext template.
        /// Contains on the array uses exact, case-sensitive string equality.
        /// </summary>
        protected virtual ICollection<string> GetApplicationWindowTemplateCategories() {
            return new string[] {"RecordEdit", "About", "Tools", "File",
                "ObjectsCreation", "Print", "Export", "Exit",
                "RecordsNavigation",
                "ViewsHistoryNavigation",  
                "FiltersSearch", "Filters", "Search", "View", "Options",
                "Diagnostic","Unspecified"
            };
        }
        /// <summary>
        /// Narrower list for ViewContext. Tools, About, File, Search and ViewsHistoryNavigation are
        /// absent, so leftover actions of those categories get no Miscellaneous item there.
        /// </summary>
        protected virtual ICollection<string> GetViewTemplateCategories() {
            return new string[] { "RecordEdit", "ObjectsCreation", "Print", "Export", "Exit",
                "RecordsNavigation",
                "FiltersSearch", "Filters",
                "View", "Options", "Diagnostic","Unspecified"
           };
        }
        /// <summary>
        /// Public so a single template can be processed outside Generate. The page-group pass must
        /// come first so that grouped actions are already present when the Miscellaneous pass
        /// checks HasAction.
        /// </summary>
        public void GenerateTemplateRestActionItems(TemplateInfoNodeWrapper template) {
            GenerateTemplateRestActionItemsByPageGroupRestCategories(template);
            if(generateRestActionItems) {
                GenerateTemplateRestActionItemsIfTheyExist(template);
            }
        }
        /// <summary>
        /// The parsed templates node is added to model.RootNode before generation, and generation
        /// then reads actions through the template node's Dictionary.
        /// </summary>
        public virtual void Generate(Dictionary model) {
            RibbonTemplatesInfoNodeWrapper templates = new RibbonTemplatesInfoNodeWrapper(new DictionaryXmlReader().ReadFromString(GetDefaultInfoString()));
            model.RootNode.AddChildNode(templates.Node);
            GenerateRestActionItemsCore(templates);
        }
    }
}
