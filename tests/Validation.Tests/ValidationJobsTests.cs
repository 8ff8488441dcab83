/*
 * Tests what the validation module does to the example application. It covers what the module
 * registers at setup, the model schema it declares, the rule and context nodes it writes, how an
 * edited model becomes a new rule set, how old diffs are converted, which objects the Save and
 * Delete contexts pick, the Rules Info diagnostic and the edit-mode controller. Every test builds
 * its own application. The assembly attribute turns off parallel runs, since tests rebuild and
 * read the shared Validator.RuleSet.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DevExpress.ExpressApp;
using DevExpress.ExpressApp.Actions;
using DevExpress.ExpressApp.Editors;
using DevExpress.ExpressApp.Localization;
using DevExpress.ExpressApp.SystemModule;
using DevExpress.ExpressApp.Validation;
using DevExpress.ExpressApp.Validation.DiagnosticViews;
using DevExpress.ExpressApp.Win;
using DevExpress.Persistent.Validation;
using DevExpress.Xpo;
using WinApp.BusinessObjects;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Validation.Tests {
	// The validation module's jobs, in the example application as its Main starts it.
	public class ValidationJobsTests : IDisposable {
		readonly WinApplication application = WinApp.Program.CreateApplication();
		public ValidationJobsTests() {
			// Replaces the example's ShowMessage hook with an empty delegate for every test.
			WinApp.ValidationSupport.ShowMessage = delegate { };
		}
		public void Dispose() {
			application.Dispose();
		}
		ValidationModule Module {
			get { return (ValidationModule)application.Modules.FindModule(typeof(ValidationModule)); }
		}
		/// <summary>
		/// Finds a rule by its ID attribute under the Validation and Rules nodes of the application
		/// model.
		/// </summary>
		DictionaryNode RuleNode(string id) {
			return application.Info.FindChildNode("Validation").FindChildNode("Rules").FindChildNode("ID", id);
		}
		[Fact]
		public void ModuleSetupRegistersResultClassesAndLocalizer() {
			Assert.Contains(typeof(ValidationException), application.IgnoredExceptions);
			Assert.Contains(typeof(RuleSetValidationResult), Module.AdditionalBusinessClasses);
			Assert.Contains(typeof(RuleRangeProperties), Module.AdditionalBusinessClasses);
			Assert.IsType<ValidationExceptionResourceLocalizer>(ValidationExceptionLocalizer.Instance);
		}
		[Fact]
		public void SchemaPerRuleTypeTemplatesAndContexts() {
			Schema schema = Module.GetSchema();
			// RuleRange nodes may repeat and are keyed by ID, and the schema marks TargetType as
			// required.
			NodeSchema range = schema.FindNodeSchema("Application/Validation/Rules/RuleRange");
			Assert.True(range.IsMultiple);
			Assert.Equal("ID", range.KeyAttribute);
			Assert.Contains("MinimumValue", range.GetAttributeNames());
			Assert.Equal("True", range.FindAttributeSchema("TargetType").GetAttributeValue("Required"));
			Assert.NotNull(schema.FindNodeSchema("Application/Validation/Rules/RuleIsReferenced").FindAttributeSchema("LooksForClassName"));
			Assert.Contains("MessageTemplateMustNotBeEmpty", schema.FindNodeSchema("Application/Validation/ErrorMessageTemplates/RuleRequiredField").GetAttributeNames());
			Assert.Equal("ID", schema.FindNodeSchema("Application/Validation/Contexts/Context").KeyAttribute);
		}
		[Fact]
		public void UpdateModelWritesRulesTemplatesAndContexts() {
			DictionaryNode range = RuleNode("Project_Budget_Range");
			Assert.Equal("RuleRange", range.Name);
			Assert.Equal(typeof(Project).FullName, range.GetAttributeValue("TargetType"));
			Assert.Equal("Budget", range.GetAttributeValue("TargetPropertyName"));
			Assert.Equal("100000", range.GetAttributeValue("MaximumValue"));
			Assert.Equal(typeof(ProjectTask).FullName, RuleNode("Project_NotReferenced").GetAttributeValue("LooksForClassName"));
			DictionaryNode templates = application.Info.GetChildNodeByPath(@"Validation\ErrorMessageTemplates\RuleRequiredField");
			Assert.Equal(RuleRequiredField.DefaultMessageTemplateMustNotBeEmpty, templates.GetAttributeValue("MessageTemplateMustNotBeEmpty"));
			// Each context's caption is expected to equal its ID unless the model sets another
			// caption.
			DictionaryNode contexts = ValidationModule.GetContextsNode(application.Model);
			foreach(string id in new string[] { "Save", "Delete", "Approve" }) {
				Assert.Equal(id, contexts.FindChildNode("Context", "ID", id).GetAttributeValue("Caption"));
			}
		}
		[Fact]
		public void MessageSetBackToTheDefaultTemplateReadsTheDefault() {
			DictionaryNode required = RuleNode("Project_Code_Required");
			// The attribute is first set to a custom text. Writing the default back through the
			// adapter is then expected to remove the attribute, while reading it still returns the
			// default template.
			required.SetAttribute("MessageTemplateMustNotBeEmpty", "Custom");
			new DevExpress.ExpressApp.Validation.Serialization.RuleNodeAdapter(required).SetPropertyValue("MessageTemplateMustNotBeEmpty", RuleRequiredField.DefaultMessageTemplateMustNotBeEmpty);
			Assert.Null(required.FindAttribute("MessageTemplateMustNotBeEmpty"));
			Assert.Equal(RuleRequiredField.DefaultMessageTemplateMustNotBeEmpty, required.GetAttributeValue("MessageTemplateMustNotBeEmpty"));
		}
		[Fact]
		public void RuntimeRuleSetComesFromModelWithEvents() {
			List<string> raised = new List<string>();
			// The runtime event reports the size of the model's rule set. The expected 10 includes
			// the RuleRequiredField added below, and the event must fire before
			// RuleSetInitialized.
			Module.CustomizeApplicationRuntimeRules += delegate(object sender, CustomizeApplicationRuntimeRulesEventArgs e) {
				raised.Add("runtime " + e.ApplicationModelRuleSet.RegisteredRules.Count);
			};
			Module.RuleSetInitialized += delegate(object sender, RuleSetInitializedEventArgs e) { raised.Add("initialized"); };
			// The maximum is lowered to 10, so a budget of 50 breaks it, and the message then
			// reads "from 0 to 10".
			RuleNode("Project_Budget_Range").SetAttribute("MaximumValue", "10");
			DictionaryNode added = RuleNode("Project_Budget_Range").Parent.AddChildNode("RuleRequiredField");
			added.SetAttribute("ID", "Project_Title_Required");
			added.SetAttribute("TargetType", typeof(Project).FullName);
			added.SetAttribute("TargetPropertyName", "Title");
			added.SetAttribute("TargetContextIDs", "Save");
			Module.InitializeRuleSet();
			Assert.Equal(new string[] { "runtime 10", "initialized" }, raised.ToArray());
			ObjectSpace objectSpace = application.CreateObjectSpace();
			Project project = ProjectsTests.CreateValidProject(objectSpace, "AB-1");
			project.Budget = 50;
			project.Title = null;
			RuleSetValidationResult result = Validator.RuleSet.ValidateTarget(project, (ContextIdentifiers)"Save");
			Assert.Equal(new string[] { "Project_Budget_Range", "Project_Title_Required" }, ProjectsTests.Broken(result));
			Assert.Equal("\"Budget\" must be from 0 to 10.", result.Results.Find(delegate(RuleSetValidationResultItem item) { return item.State == ValidationState.Invalid; }).ErrorMessage);
		}
		[Fact]
		public void OldDiffsAreConvertedAndContextCaptionsComeFromModel() {
			// An old RuleRangeOld node, converted as from version 7.0. The node should become
			// RuleRange, with the old ObjectType, PropertyName, ContextIDs and both flags carried
			// into the attributes read below.
			Dictionary diffs = new Dictionary(new DictionaryXmlReader().ReadFromString(
				"<Application><Validation><Rules><RuleRangeOld ID=\"Project_Budget_Range\" ObjectType=\"WinApp.BusinessObjects.Project\" PropertyName=\"Budget\" ContextIDs=\"Save\" IsRestricted=\"True\" EmptyUsedPropertyBehaviour=\"NotOnTarget\" /></Rules></Validation></Application>"));
			((DevExpress.ExpressApp.Updating.ISchemaUpdater)Module).ConvertDiffs(application.Model, diffs, new Version(7, 0));
			DictionaryNode node = diffs.RootNode.GetChildNodeByPath(@"Validation\Rules").ChildNodes[0];
			Assert.Equal("RuleRange", node.Name);
			Assert.Equal("WinApp.BusinessObjects.Project|Budget|Save|True|True", string.Join("|", new string[] {
				node.GetAttributeValue("TargetType"), node.GetAttributeValue("TargetPropertyName"), node.GetAttributeValue("TargetContextIDs"),
				node.GetAttributeValue("InvertResult"), node.GetAttributeValue("SkipNullOrEmptyValues") }));
			// A caption set in the model replaces the ID. Delete has no custom caption and falls
			// back to its ID.
			ValidationModule.GetContextsNode(application.Model).FindChildNode("Context", "ID", "Save").SetAttribute("Caption", "Saving");
			Assert.Equal("Saving", ValidationModule.GetContextCaption("Save", application.Model));
			Assert.Equal("Delete", ValidationModule.GetContextCaption("Delete", application.Model));
		}
		[Fact]
		public void SaveAndDeleteContextsSelectTheirObjects() {
			ObjectSpace objectSpace = application.CreateObjectSpace();
			Project stored = ProjectsTests.CreateValidProject(objectSpace, "AB-1");
			objectSpace.CommitChanges();
			Project added = ProjectsTests.CreateValidProject(objectSpace, "AB-2");
			objectSpace.Delete(stored);
			// Save picks the new, unsaved object passed in. Delete, with no target, picks the
			// stored object marked for deletion.
			Assert.Equal(new object[] { added }, new SaveContextTargetObjectSelector().GetObjectsToValidate(objectSpace.Session, added).ToArray());
			Assert.Equal(new object[] { stored }, new DeleteContextTargetObjectSelector().GetObjectsToValidate(objectSpace.Session, null).ToArray());
			// In a nested unit of work with a second, unrelated Invoice, only the target and its
			// aggregated address are picked.
			NestedUnitOfWork nested = new NestedUnitOfWork(objectSpace.Session);
			Invoice first = new Invoice(nested);
			first.Address = new InvoiceAddress(nested);
			new Invoice(nested);
			Assert.Equal(new object[] { first, first.Address }, new SaveContextTargetObjectSelector().GetObjectsToValidate(nested, first).ToArray());
			// the items of an aggregated collection are validated with their owner
			Order order = new Order(nested);
			OrderLine line = new OrderLine(nested);
			order.Lines.Add(line);
			new OrderLine(nested);
			Assert.Equal(new object[] { order, line }, new SaveContextTargetObjectSelector().GetObjectsToValidate(nested, order).ToArray());
		}
		/// <summary>
		/// Persistent classes declared only to give the selectors an aggregated reference
		/// (Invoice.Address) and an aggregated collection (Order.Lines).
		/// </summary>
		public class Order : XPObject {
			public Order(Session session) : base(session) { }
			[Association("Order-Lines"), Aggregated]
			public XPCollection<OrderLine> Lines {
				get { return GetCollection<OrderLine>("Lines"); }
			}
		}
		public class OrderLine : XPObject {
			private Order order;
			public OrderLine(Session session) : base(session) { }
			[Association("Order-Lines")]
			public Order Order {
				get { return order; }
				set { SetPropertyValue("Order", ref order, value); }
			}
		}
		public class InvoiceAddress : XPObject {
			public InvoiceAddress(Session session) : base(session) { }
		}
		public class Invoice : XPObject {
			private InvoiceAddress address;
			public Invoice(Session session) : base(session) { }
			[Aggregated]
			public InvoiceAddress Address {
				get { return address; }
				set { SetPropertyValue("Address", ref address, value); }
			}
		}
		[Fact]
		public void RulesInfoGivesTheXmlOfAllRules() {
			// The main window is closed in finally, so a failed assert cannot leave it open.
			Window main = application.ShowMainWindow();
			try {
				SingleChoiceAction action = main.GetController<DiagnosticInfoController>().DiagnosticInfoAction;
				ChoiceActionItem rulesInfo = null;
				foreach(ChoiceActionItem item in action.Items) {
					if(item.Caption == "Rules Info")
						rulesInfo = item;
				}
				Assert.Same(main.GetController<ShowRulesController>(), rulesInfo.Data);
				Frame shown = null;
				application.ViewShown += delegate(object sender, ViewShownEventArgs e) { shown = e.TargetFrame; };
				// Executing the Rules Info item shows a view whose current object carries the XML.
				// The ViewShown handler captures that view's frame so it can be closed.
				action.DoExecute(rulesInfo);
				string xml = ((DiagnosticInfoBase)shown.View.CurrentObject).DiagnosticInfo;
				((Window)shown).Close();
				Assert.Contains("<RuleRange MinimumValue=\"0\" MaximumValue=\"100000\" TargetPropertyName=\"Budget\" ID=\"Project_Budget_Range\"", xml);
				// Counts the occurrences of " ID=". One per rule gives 9 for the example's model.
				Assert.Equal(9, xml.Split(new string[] { " ID=" }, StringSplitOptions.None).Length - 1);
			}
			finally {
				main.Close();
			}
		}
		[Fact]
		public void EditModeControllerPutsEditorsIntoEditMode() {
			ObjectSpace objectSpace = application.CreateObjectSpace();
			DetailView view = application.CreateDetailView(objectSpace, ProjectsTests.CreateValidProject(objectSpace, "AB-1"), true);
			view.ViewEditMode = ViewEditMode.View;
			// The controller type is fetched by name from the module's assembly and built with
			// non-public constructors allowed.
			ViewController controller = (ViewController)Activator.CreateInstance(typeof(ValidationModule).Assembly.GetType("DevExpress.ExpressApp.Validation.AllContextsView.EditModeController"), true);
			// The window carries only this controller. The view starts in View mode, and SetView
			// is expected to switch every property editor to Edit.
			Window window = application.CreateWindow(DevExpress.ExpressApp.TemplateContext.View, new Controller[] { controller }, false);
			window.SetView(view);
			Assert.NotEmpty(view.GetItems<PropertyEditor>());
			Assert.All(view.GetItems<PropertyEditor>(), delegate(PropertyEditor editor) { Assert.Equal(ViewEditMode.Edit, editor.ViewEditMode); });
		}
	}
}
